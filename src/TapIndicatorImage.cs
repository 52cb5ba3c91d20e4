/*
 * Drives a tap-feedback effect on a mesh. Each Show call writes random circle values into UV
 * channels 1 to 3 and restarts a coroutine that ramps the material's _MyTime from 0 toward 1 over
 * about a second. PlayAnim tints the material green for a hit or red for a miss before showing.
 * OnDestroy sets the colour and time back to white and 0. The material is the shared one, so these
 * values reach every renderer that uses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapIndicatorImage : MonoBehaviour
{
    [Range(0, 1)] public float radiusRangeMin = .5f;
    [Range(0, 1)] public float radiusRangeMax = .5f;
    [Range(0, 1)] public float offsetRange = .2f;

    private MeshFilter filter;
    private Mesh mesh;
    private Material mat;
    private int idMyTime;
    private int idColor;
    private Coroutine timeRoutine; // 코루틴
    
    List<Vector3> uv1 = new List<Vector3>();
    List<Vector3> uv2 = new List<Vector3>();
    List<Vector3> uv3 = new List<Vector3>();
    List<Vector3> uv4 = new List<Vector3>();
    List<Vector3> uv5 = new List<Vector3>();

    List<List<Vector3>> data = new List<List<Vector3>>();


    private static TapIndicatorImage instance;
    /// <summary>
    /// Finds the first active instance in the scene on first access and caches it; returns null
    /// while none exists.
    /// </summary>
    public static TapIndicatorImage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TapIndicatorImage>();
            }
            return instance;
        }
    }

    public void Awake()
    {
        idMyTime = Shader.PropertyToID("_MyTime");
        idColor = Shader.PropertyToID("_Color");
        
        filter = GetComponent<MeshFilter>();
        mesh = GetComponent<MeshFilter>().mesh;
        mat = GetComponent<MeshRenderer>().sharedMaterial;
        
        data.Add(uv1);
        data.Add(uv2);
        data.Add(uv3);
        data.Add(uv4);
        data.Add(uv5);
    }

    private void OnDestroy()
    {
        mat.SetColor(idColor, Color.white);
        mat.SetFloat(idMyTime, 0);
    }

    IEnumerator Test()
    {
        while (enabled)
        {
            Show();
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// 시간을 리셋하고 UV를 업데이트한 뒤 표시 실시
    /// </summary>
    public void Show()
    {
        // 진행 중인 코루틴이 있다면 중단
        if (timeRoutine != null)
        {
            StopCoroutine(timeRoutine);
        }

        mat.SetFloat(idMyTime, 0);

        // Each pass fills one of the first three lists. The centre offset falls within
        // ±offsetRange, so offsetRange 0.2 gives x and y in [-0.2, 0.2], and the radius lies
        // between radiusRangeMin and radiusRangeMax.
        for (var i = 0; i < 3; i++)
        {
            data[i].Clear();
            var midX = UnityEngine.Random.Range(-offsetRange, offsetRange);
            var midY = UnityEngine.Random.Range(-offsetRange, offsetRange);
            var radius = UnityEngine.Random.Range(radiusRangeMin, radiusRangeMax);
            // Four identical entries per channel, as SetUVs needs one entry per vertex of the
            // mesh. Each Vector4 converts to a Vector3 that keeps x, y and radius.
            for (var j = 0; j < 4; j++)
            {
                data[i].Add(new Vector4(midX, midY, radius, 0));
            }

            // Writes to channel i + 1, so this code leaves channel 0 as it was.
            mesh.SetUVs(i + 1, data[i]);
        }
        
        

        filter.mesh = mesh;

        // The handle is kept so the next Show can stop this run and restart the ramp from 0.
        timeRoutine = StartCoroutine(UpdateTime());
    }

    /// <summary>
    /// time 업데이트
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateTime()
    {
        // At 60 fps this runs about 60 frames. The check follows the increment, so the last value
        // written is just under 1.
        var t = 0f;
        while (t < 1)
        {
            mat.SetFloat(idMyTime, t);

            t += Time.deltaTime;

            yield return null;
        }
    }

    public void PlayAnim(bool hit)
    {
        if (hit)
        {
            mat.SetColor(idColor, Color.green);
        }
        else
        {
            mat.SetColor(idColor, Color.red);
        }
        Show();
    }
}
