/*
 * Applies a shader quality level as global shader keywords, in play mode and in the editor. Update
 * keeps a camera and its Bloom component found. Whenever quallityType differs from the last level
 * applied, it enables the matching keyword and disables the other three. Parse and the inspector
 * only change quallityType, and the keywords follow on the next Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShaderQuality : MonoBehaviour
{
    public TypeShaderQuallity quallityType;
    /// <summary>
    /// Nullable, so the first Update always sees a difference and applies the level.
    /// </summary>
    TypeShaderQuallity? currQuallityType;
    public Camera cam;
    public bool postEffect = false;
    
    Bloom bloom;

    void Update()
    {
        if(cam == null)
        {
            if(Camera.main)
            {
                cam = Camera.main;
            }
        }

        if (cam != null && bloom == null)
        {
            bloom = cam.GetComponent<Bloom>();
        }

        if (currQuallityType != quallityType)
        {
            currQuallityType = quallityType;
            SwitchQuallity();
        }
    }

    void SwitchQuallity()
    {
        switch (currQuallityType)
        {

            case TypeShaderQuallity.ultraHigh:
                Shader.EnableKeyword("QUALITY_ULTRAHIGH");
                Shader.DisableKeyword("QUALITY_HIGH");
                Shader.DisableKeyword("QUALITY_MID");
                Shader.DisableKeyword("QUALITY_LOW");
                break;

            case TypeShaderQuallity.high:
                Shader.DisableKeyword("QUALITY_ULTRAHIGH");
                Shader.EnableKeyword("QUALITY_HIGH");
                Shader.DisableKeyword("QUALITY_MID");
                Shader.DisableKeyword("QUALITY_LOW");
                break;

            case TypeShaderQuallity.medium:
                Shader.DisableKeyword("QUALITY_ULTRAHIGH");
                Shader.DisableKeyword("QUALITY_HIGH");
                Shader.EnableKeyword("QUALITY_MID");
                Shader.DisableKeyword("QUALITY_LOW");
                break;

            case TypeShaderQuallity.low:
                Shader.DisableKeyword("QUALITY_ULTRAHIGH");
                Shader.DisableKeyword("QUALITY_HIGH");
                Shader.DisableKeyword("QUALITY_MID");
                Shader.EnableKeyword("QUALITY_LOW");
                break;
        }
    }

    public void Parse(string myString)
    {
        try
        {
            // Enum.Parse compares names case-sensitively here. On failure the error is logged and
            // the level stays unchanged.
            TypeShaderQuallity myMode = (TypeShaderQuallity)System.Enum.Parse(typeof(TypeShaderQuallity), myString);
            quallityType = myMode;
        }
        catch (System.Exception)
        {
            Debug.LogErrorFormat("Parse: Can't convert {0} to enum, please check the spell.", myString);
        }
    }

    public void ToggleBloom(bool value)
    {
        // Relies on Update having already cached the camera's Bloom component.
        bloom.enableBloom = value;
    }
}
