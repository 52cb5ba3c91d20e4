using UnityEngine;
using System.Collections.Generic;
using System.Linq;


#if UNITY_EDITOR
[UnityEditor.CustomEditor (typeof(Batchable))]
[UnityEditor.CanEditMultipleObjects]
public class BatchableEditor : UnityEditor.Editor
{
    public override void OnInspectorGUI ()
    {
        DrawDefaultInspector ();

        foreach (var target in targets) {

            if (((Batchable)target).GetComponent<MeshFilter>() == null) {
                ((Batchable)target).gameObject.AddComponent<MeshFilter> ();
            }

            if (((Batchable)target).GetComponent<MeshRenderer>() == null) {
                ((Batchable)target).gameObject.AddComponent<MeshRenderer> ();
            }
        }

    }
}
#endif

public static class Extension
{
    public static List<T> RemoveRange<T>(this List<T> list, List<int> indecies)
    {
        for (int i = 0; i < indecies.Count; i++)
        {
            if (list.Count > indecies[i])
            {
                list.RemoveAt(indecies[i]);
            }
        }
        return list;
    }
}

[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class Batchable : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    MeshFilter filter;
    [SerializeField]
    [HideInInspector]
    MeshRenderer renderer;

    private bool batchable;

    public bool batchOnStart;

    public string batchingTag;

    private Vector3[] verticesInWorldSpace;

    [System.NonSerialized]
    public Vector3[] normals;

    [System.NonSerialized]
    public Vector4[] tangents;

    [System.NonSerialized]
    public Color[] colors;

    [System.NonSerialized]
    public Vector2[] uv;

    [System.NonSerialized]
    public Vector2[] uv2;

    [System.NonSerialized]
    public Vector2[] uv3;

    [System.NonSerialized]
    public Vector2[] uv4;

    [System.NonSerialized]
    public Mesh sharedMesh;

    [System.NonSerialized]
    public int vertexCount;

    [System.NonSerialized]
    public int[][] indecies;

    [System.NonSerialized]
    public bool visible;




    public void OnObjectChanged ()
    {
        if (batchable) {
            BatchPosition.InstanceWithTag(batchingTag).UnRegister (filter, renderer);
            BatchPosition.InstanceWithTag(batchingTag).Register (filter, renderer);
        }
    }

    public Vector3[] GetWorldSpaceVertices ()
    {
        return verticesInWorldSpace;
    }


    private void Awake ()
    {
        filter = GetComponent<MeshFilter> ();
        renderer = GetComponent<MeshRenderer> ();

    }

    private void Start ()
    {
        if (batchOnStart) {
            StartBatching (false);
        }
    }

    public void StartBatching (bool useCameraCulling)
    {
        if (batchable)
            return;

        if (CheckNull ())
            return;

        PreCalculate (useCameraCulling);
        batchable = true;
        renderer.enabled = false;
        BatchPosition.InstanceWithTag(batchingTag).Register (filter, renderer);
    }

    private void PreCalculate (bool useCameraCulling)
    {
        sharedMesh = filter.sharedMesh;

        vertexCount = sharedMesh.vertexCount;

        verticesInWorldSpace = filter.sharedMesh.vertices;

        Matrix4x4 localToWorldMatrix = renderer.localToWorldMatrix;
        for (int i = 0; i < verticesInWorldSpace.Length; i++)
        {
            verticesInWorldSpace[i] = localToWorldMatrix.MultiplyPoint3x4(verticesInWorldSpace[i]);
        }

        normals = sharedMesh.normals;
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = localToWorldMatrix.MultiplyVector(normals[i]);
        }

        colors = sharedMesh.colors;

        tangents = sharedMesh.tangents;

        uv = sharedMesh.uv;

        uv2 = sharedMesh.uv2;

        uv3 = sharedMesh.uv3;

        uv4 = sharedMesh.uv4;

        indecies = new int[sharedMesh.subMeshCount][];

        for (int i = 0; i < sharedMesh.subMeshCount; i++)
        {
            indecies[i] = sharedMesh.GetTriangles(i);
        }

        if (useCameraCulling)
        {

            Vector3 camera = new Vector3(0.6f, -0.5f, 0.6f);
            camera.Normalize();

            for (int k = 0; k < indecies.GetLength(0); k++)
            {
                tempList.Clear();
                for (int i = 0; i < indecies[k].Length - 2; i += 3)
                {
                    Vector3 a = verticesInWorldSpace[indecies[k][i]];
                    Vector3 b = verticesInWorldSpace[indecies[k][i + 1]];
                    Vector3 c = verticesInWorldSpace[indecies[k][i + 2]];

                    Vector3 normal = Vector3.Cross(a - b, a - c).normalized;

                    if (Vector3.Dot(normal, camera) < 0.2)
                    {
                        tempList.Add(indecies[k][i]);
                        tempList.Add(indecies[k][i + 1]);
                        tempList.Add(indecies[k][i + 2]);
                    }
                }

                indecies[k] = tempList.ToArray();
            }


            int counter = 0;

            indexRemapping.Clear();

            badVerts.Clear();
            indexSet.Clear();
            for (int i = 0; i < indecies.Length; i++)
            {
                for (int j = 0; j < indecies[i].Length; j++)
                {
                    indexSet.Add(indecies[i][j]);
                }
            }

            for (int i = 0; i < verticesInWorldSpace.Length; i++)
            {
                if (!indexSet.Contains(i))
                {
                    badVerts.Add(i);
                }
                else
                {
                    indexRemapping[i] = counter++;
                }
            }

            for (int i = 0; i < indecies.Length; i++)
            {
                for (int j = 0; j < indecies[i].Length; j++)
                {
                    indecies[i][j] = indexRemapping[indecies[i][j]];
                }
            }

            badVerts.Reverse();

            vector3Temp.Clear();
            vector3Temp.AddRange(verticesInWorldSpace);
            vector3Temp.RemoveRange(badVerts);
            verticesInWorldSpace = vector3Temp.ToArray();

            vector3Temp.Clear();
            vector3Temp.AddRange(normals);
            vector3Temp.RemoveRange(badVerts);
            normals = vector3Temp.ToArray();

            vector2Temp.Clear();
            vector2Temp.AddRange(uv);
            vector2Temp.RemoveRange(badVerts);
            uv = vector2Temp.ToArray();

            tangents = new List<Vector4>(tangents).RemoveRange(badVerts).ToArray();
            colors = new List<Color>(colors).RemoveRange(badVerts).ToArray();
            uv2 = new List<Vector2>(uv2).RemoveRange(badVerts).ToArray();
            uv3 = new List<Vector2>(uv3).RemoveRange(badVerts).ToArray();
            uv4 = new List<Vector2>(uv4).RemoveRange(badVerts).ToArray();

            vertexCount = verticesInWorldSpace.Length;

        }


        visible = (gameObject.activeInHierarchy && renderer.enabled);
    }

    static List<int> badVerts = new List<int>();
    static HashSet<int> indexSet = new HashSet<int>();
    static Dictionary<int, int> indexRemapping = new Dictionary<int, int>();
    static List<Vector3> vector3Temp = new List<Vector3>();
    static List<Vector2> vector2Temp = new List<Vector2>();
    static List<int> tempList = new List<int>();

    public void SetVisible (bool visible)
    {
        if (!batchable) {
            renderer.enabled = visible;
        }

        this.visible = visible;

        BatchPosition.InstanceWithTag(batchingTag).SetVisible(visible, filter, renderer);
    }

    private void OnDestroy ()
    {
        BatchPosition.InstanceWithTag(batchingTag).UnRegister(filter, renderer);
    }

    private bool CheckNull ()
    {


        if (filter == null) {
            Logger.Log ("MeshFilter is null on " + gameObject.name);
            return true;
        }


        if (filter.sharedMesh == null) {
            Logger.Log ("Mesh is null on " + gameObject.name);
            return true;
        }

        if (renderer == null) {
            Logger.Log ("MeshRenderer is null on " + gameObject.name);
            return true;
        }

        if (renderer.sharedMaterials.Length == 0) {
            Logger.Log ("SharedMaterials.Length is 0 on " + gameObject.name);
            return true;
        }

        for (int i = 0; i < renderer.sharedMaterials.Length; i++) {
            if (renderer.sharedMaterials [i] == null) {
                Logger.Log ("There is an empty material slot on [" + gameObject.name + "]");
                return true;
            }
        }

        return false;
    }
}
