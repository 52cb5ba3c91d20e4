/*
 * Owns one combined mesh on its own GameObject and fills it from the Batchable geometry listed in
 * data. RebuildFullyRoutine concatenates every enabled vertex channel in list order.
 * RebuildDirtyRoutine then writes the submesh 0 triangles, shifting each source's indices by the
 * vertices before it. It leaves out invisible sources but still counts their vertices, so the
 * offsets match the vertex layout. Both routines run as coroutines one frame after being
 * requested, and this batcher has no children because its lower-level hooks return null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BatchFinal : AbstractBatcher
{
    [System.Serializable]
    public class PresentMeshChannels
    {
        public bool vertex = true;
        public bool normal = true;
        public bool uv = true;
        public bool tangent;
        public bool color;
        public bool uv2;
        public bool uv3;
        public bool uv4;
    }
    public MeshFilter myFilter;
    public MeshRenderer myRenderer;
    public Dictionary<MeshFilter, MeshRenderer> meshToRenderer = new Dictionary<MeshFilter, MeshRenderer>();
    public PresentMeshChannels channels = new PresentMeshChannels();
    private Mesh combinedMesh;
    private int vertexCount = -1;
    /// <summary>
    /// Reused index buffer. 111 is a multiple of three, and so is every regrown length (a sum of
    /// whole triangle lists plus 111), so it always holds whole triangles.
    /// </summary>
    private int[] indecies = new int[111];

    private void Awake()
    {
        // The components are added at runtime, and the mesh created here is the one every rebuild
        // writes into.
        myFilter = gameObject.AddComponent<MeshFilter>();
        myRenderer = gameObject.AddComponent<MeshRenderer>();
        combinedMesh = new Mesh();
        myFilter.sharedMesh = combinedMesh;
    }

    protected override bool CareAboutSubMeshes()
    {
        return false;
    }


    /// <summary>
    /// Sums the per-source vertex counts and caches the total in vertexCount, which sizes the
    /// channel arrays.
    /// </summary>
    public int CalculateVertexCount()
    {
        vertexCount = 0;

        for (int j = 0; j < data.filterWithSubmeshIndecies.Count; j++)
        {
            vertexCount += data.filterWithSubmeshIndecies[j].batchable.vertexCount;
        }

        return vertexCount;
    }

    /// <summary>
    /// Ignores its arguments; each source's own visible flag is read during the next dirty rebuild.
    /// </summary>
    public override void SetVisible(bool visible, MeshFilter filter, MeshRenderer renderer)
    {
        isDirty = true;
    }

    public override void RebuildDirty()
    {
        StartCoroutine(RebuildDirtyRoutine());
    }








    public IEnumerator RebuildDirtyRoutine()
    {
        yield return null;

        // Skipped until a full rebuild has given the mesh vertices, since triangles cannot point
        // at vertices that are not there.
        if (myFilter.sharedMesh.vertexCount <= 0)
        {
            yield break;
        }


        // The first pass counts every listed index, visible or not, so the buffer fits the largest
        // possible case.
        int sum = 0;
        AbstractBatcher.FilterWithSubMeshIndecies fswmi;

        for (int i = 0; i < data.filterWithSubmeshIndecies.Count; i++)
        {
            fswmi = data.filterWithSubmeshIndecies[i];

            for (int j = 0; j < fswmi.subMeshIndecies.Length; j++)
            {
                sum += fswmi.batchable.indecies[fswmi.subMeshIndecies[j]].Length;
            }
        }
        // Example: 300 indices overflow the 111-slot buffer, so it is replaced by one 411 long.
        if (sum > indecies.Length)
        {
            indecies = new int[sum + 111];
        }


        int indiciSoFar = 0;
        int vertecieSoFar = 0;

        for (int i = 0; i < data.filterWithSubmeshIndecies.Count; i++)
        {
            fswmi = data.filterWithSubmeshIndecies[i];

            if (fswmi.batchable.visible)
            {

                for (int j = 0; j < fswmi.subMeshIndecies.Length; j++)
                {
                    fswmi.batchable.indecies[fswmi.subMeshIndecies[j]].CopyTo(indecies, indiciSoFar);
                    // Offsets the indices into the combined vertex range: if the first source has
                    // 24 vertices, the second source's index 0 becomes 24.
                    for (int k = indiciSoFar; k < indiciSoFar + fswmi.batchable.indecies[fswmi.subMeshIndecies[j]].Length; k++)
                    {
                        indecies[k] += vertecieSoFar;
                    }
                    indiciSoFar += fswmi.batchable.indecies[fswmi.subMeshIndecies[j]].Length;
                }
            }

            // Advanced for hidden sources too, because their vertices stay in the combined mesh.
            vertecieSoFar += fswmi.batchable.vertexCount;
        }

        // Leftover slots become (0,0,0) triangles, which cover no area and draw nothing; with 150
        // indices copied into a 411-slot buffer, slots 150 to 410 are zeroed.
        for (int i = indiciSoFar; i < indecies.Length; i++)
        {
            indecies[i] = 0;
        }

        // The whole buffer, degenerate tail included, becomes submesh 0.
        myFilter.sharedMesh.SetTriangles(indecies, 0);

        isDirty = false;
    }






    public override void RebuildFully()
    {
        StartCoroutine(RebuildFullyRoutine());
    }






    public IEnumerator RebuildFullyRoutine()
    {
        yield return null;

        // Sets vertexCount, which sizes every collector below.
        CalculateVertexCount();

        Vector3[] verticeCollector = null;
        Vector3[] normalCollector = null;
        Vector4[] tangentCollector = null;
        Color[] colorCollector = null;
        Vector2[] uvCollector = null;
        Vector2[] uv2Collector = null;
        Vector2[] uv3Collector = null;
        Vector2[] uv4Collector = null;

        if (channels.vertex)
        {
            verticeCollector = new Vector3[vertexCount];
        }
        if (channels.normal)
        {
            normalCollector = new Vector3[vertexCount];
        }
        if (channels.tangent)
        {
            tangentCollector = new Vector4[vertexCount];
        }
        if (channels.color)
        {
            colorCollector = new Color[vertexCount];
        }
        if (channels.uv)
        {
            uvCollector = new Vector2[vertexCount];
        }
        if (channels.uv2)
        {
            uv2Collector = new Vector2[vertexCount];
        }
        if (channels.uv3)
        {
            uv3Collector = new Vector2[vertexCount];
        }
        if (channels.uv4)
        {
            uv4Collector = new Vector2[vertexCount];
        }

        int index = 0;

        // Clears the triangles as well, so the mesh shows nothing until the next dirty rebuild
        // writes indices again.
        combinedMesh.Clear(true);

        

        AbstractBatcher.FilterWithSubMeshIndecies fsi;

        for (int i = 0; i < data.filterWithSubmeshIndecies.Count; i++)
        {
            fsi = data.filterWithSubmeshIndecies[i];
            // Sources whose filter is no longer registered are skipped and add no vertices.
            if (meshToRenderer.ContainsKey(fsi.filter))
            {
                Vector3[] verticesInWorldSpace = null;
                Vector3[] normals = null;
                Vector4[] tangents = null;
                Color[] colors = null;
                Vector2[] uv = null;
                Vector2[] uv2 = null;
                Vector2[] uv3 = null;
                Vector2[] uv4 = null;

                if (channels.vertex)
                {
                    // These vertices are already in world space.
                    verticesInWorldSpace = fsi.batchable.GetWorldSpaceVertices();
                }

                if (channels.normal)
                {
                    normals = fsi.batchable.normals;
                }

                if (channels.tangent)
                {
                    tangents = fsi.batchable.tangents;
                }

                if (channels.color)
                {
                    colors = fsi.batchable.colors;
                }

                if (channels.uv)
                {
                    uv = fsi.batchable.uv;
                }

                if (channels.uv2)
                {
                    uv2 = fsi.batchable.uv2;
                }

                if (channels.uv3)
                {
                    uv3 = fsi.batchable.uv3;
                }

                if (channels.uv4)
                {
                    uv4 = fsi.batchable.uv4;
                }

                for (int vertexI = 0; vertexI < fsi.batchable.vertexCount; vertexI++)
                {
                    if (channels.vertex)
                    {
                        verticeCollector[index] = verticesInWorldSpace[vertexI];
                    }

                    if (channels.normal)
                    {
                        normalCollector[index] = normals[vertexI];
                    }

                    if (channels.tangent)
                    {
                        tangentCollector[index] = tangents[vertexI];
                    }

                    if (channels.color)
                    {
                        colorCollector[index] = colors[vertexI];
                    }

                    // A mesh without uv yields an empty array; the length check leaves those slots
                    // at zero instead of indexing past the end.
                    if (channels.uv && vertexI < uv.Length)
                    {
                        uvCollector[index] = uv[vertexI];
                    }

                    if (channels.uv2)
                    {
                        uv2Collector[index] = uv2[vertexI];
                    }

                    if (channels.uv3)
                    {
                        uv3Collector[index] = uv3[vertexI];
                    }

                    if (channels.uv4)
                    {
                        uv4Collector[index] = uv4[vertexI];
                    }



                    index++;
                }

            }
        }

        // Vertices are assigned first because Unity checks the other channels' lengths against the
        // vertex count.
        combinedMesh.vertices = verticeCollector;
        combinedMesh.normals = normalCollector;
        combinedMesh.tangents = tangentCollector;
        combinedMesh.colors = colorCollector;
        combinedMesh.uv = uvCollector;
        combinedMesh.uv2 = uv2Collector;
        combinedMesh.uv3 = uv3Collector;
        combinedMesh.uv4 = uv4Collector;

        isFullyDirty = false;
    }



    /// <summary>
    /// Does not call the base. As a leaf it only records the renderer and moves the combined object
    /// onto the source's layer.
    /// </summary>
    public override void Register(MeshFilter filter, MeshRenderer renderer)
    {
        gameObject.layer = filter.gameObject.layer;
        isFullyDirty = true;
        isDirty = true;
        meshToRenderer[filter] = renderer;
    }

    /// <summary>
    /// If no entry matches, Find yields null and the list is left unchanged.
    /// </summary>
    public override void UnRegister(MeshFilter filter, MeshRenderer renderer)
    {
        isDirty = true;
        isFullyDirty = true;
        meshToRenderer.Remove(filter);
        data.filterWithSubmeshIndecies.Remove(
            data.filterWithSubmeshIndecies.Find(
                fs =>
                {
                    return fs.filter == filter;
                })
        );
    }

    protected override AbstractBatcher CreateLowerLevel(UnityEngine.MeshFilter filter, UnityEngine.MeshRenderer renderer, int subMeshIndex)
    {
        return null;
    }

    protected override AbstractBatcher GetLowerLevelBatcher(UnityEngine.MeshFilter filter, UnityEngine.MeshRenderer renderer, int subMeshIndex)
    {
        return null;
    }
}
