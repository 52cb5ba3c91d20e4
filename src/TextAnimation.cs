/*
 * A UI Text that feeds a material effect. On every enable it sets _MyTime to 0, waits 0.3 seconds,
 * then ramps it toward 1. Each time the text mesh is rebuilt, it sends the lower-left and
 * upper-right corners of the glyph vertices to the material, so the shader gets the text's current
 * bounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextAnimation : Text
{
    private int lowerLeftID;
    private int upperRightID;
    private int idMyTime;

    protected override void Awake()
    {
        base.Awake();
        lowerLeftID = Shader.PropertyToID("_TextMeshLowerLeft");
        upperRightID = Shader.PropertyToID("_TextMeshUpperRight");
        idMyTime = Shader.PropertyToID("_MyTime");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        material.SetFloat(idMyTime, 0);
        yield return new WaitForSeconds(0.3f);
        var t = 0f;
        // With speed 1.5 the ramp takes about 0.67 seconds after the 0.3-second delay, ending just
        // under 1.
        while (t < 1)
        {
            const float speed = 1.5f;
            material.SetFloat(idMyTime, t);
            
            
            
            t += Time.deltaTime * speed;
                    
            yield return null;
        }            
    }

    protected override void OnDestroy()
    {
        // Clears the values written to the material so they don't outlive this component.
        material.SetFloat(idMyTime, 0);
        material.SetVector(lowerLeftID, Vector4.zero);
        material.SetVector(upperRightID, Vector4.zero);
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);
        List<UIVertex> verts = new List<UIVertex>();
        toFill.GetUIVertexStream(verts);
        
        
        // Starting from the extreme floats lets the first vertex set both corners. Only x and y
        // are updated. With no vertices, as for empty text, the corners stay at float.MaxValue and
        // float.MinValue.
        var min = Vector3.one * float.MaxValue;
        var max = Vector3.one * float.MinValue;

        foreach (var v in verts)
        {
            if (v.position.x < min.x)
            {
                min.x = v.position.x;
            }

            if (v.position.x > max.x)
            {
                max.x = v.position.x;
            }
            
            
            if (v.position.y < min.y)
            {
                min.y = v.position.y;
            }

            if (v.position.y > max.y)
            {
                max.y = v.position.y;
            }
        }

        material.SetVector(lowerLeftID, min);
        material.SetVector(upperRightID, max);
    }
}
