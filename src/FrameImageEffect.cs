/*
 * Draws a camera's image through its own copy of a material. Its _FrameColor shows whether this
 * view's module is the active one. Initialize copies the material, caches the property id and
 * finds the CameraWindow. The input manager's module-change event then picks the active or
 * inactive colour. OnRenderImage blits every frame through the copy.
 */
using UnityEngine;

[RequireComponent(typeof(CameraWindow))]
public class FrameImageEffect : MonoBehaviour
{

    public Material material;
    public Color activeColor;
    public Color inactiveColor;

    CameraWindow cameraWindow;

    Material m_material;
    int idFrameColor;
    public void Initialize()
    {
        // A copy, so colour changes affect only this camera and not the shared material or other
        // views.
        if (material != null) m_material = Instantiate(material);
        // The cached id spares a string lookup on each SetColor call.
        idFrameColor = Shader.PropertyToID("_FrameColor");


        if (cameraWindow == null)
            cameraWindow = GetComponent<CameraWindow>();
    }

    private void Awake()
    {
        Initialize();
        LevelEditorInputManager.Instance.onChangedSelectedInputModule += SelectionChange;
    }

    private void SelectionChange(SelectedModule old, SelectedModule actual)
    {
        if (cameraWindow == null) return;
        // Only the new module counts; the old one is not used.
        if (actual == cameraWindow.module)
        {
            m_material.SetColor(idFrameColor, activeColor);
        }
        else
        {
            m_material.SetColor(idFrameColor, inactiveColor);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, m_material);
    }
}
