/*
 * Sets up cameras for the 3D level editor from one hidden template camera. Awake caches the
 * template's CameraWindow and FrameImageEffect and disables the template.
 * AddEditorGameObjectsAndInitializeCamera copies those settings, along with the culling mask,
 * depth and clear flags, onto another camera. Initialize runs the camera controller's own setup
 * and then waits three frames before raising onInitialized; it starts when the editor opens and
 * when the theme changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level3DEditorController : MonoBehaviour
{
    #region Fields

    public GameObject levelRoot;
    public CameraController cameraController;
    
    public Camera masterCamera;
    private CameraWindow masterCameraWindow;
    private FrameImageEffect masterFrameImageEffect;
    
    private static Level3DEditorController instance;
    #endregion

    #region Propeties

    public static Level3DEditorController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Level3DEditorController>();
            }
            
            return instance;
        }
    }
    #endregion

    #region MonoBehaviour

    // Use this for initialization
    void Awake()
    {
        cameraController.scene = Scenes.LevelEditor;
        masterCameraWindow = masterCamera.GetComponent<CameraWindow>();
        masterFrameImageEffect = masterCamera.GetComponent<FrameImageEffect>();
        // The template camera only supplies settings and never renders.
        masterCamera.gameObject.SetActive(false);
        LevelEditorController.Instance.onLevelEditorOpenedEvent += OnLevelEditorOpenedEvent;
        LevelEditorController.Instance.onChangedThemeEvent += OnChangedThemeEvent;
        
        
    }

    private void OnDestroy()
    {
        LevelEditorController.Instance.onLevelEditorOpenedEvent -= OnLevelEditorOpenedEvent;
        LevelEditorController.Instance.onChangedThemeEvent -= OnChangedThemeEvent;
    }
    #endregion

    #region PublicMethods

    public void AddEditorGameObjectsAndInitializeCamera(Camera gCamera)
    {
        // Adds new components to the given camera, so calling this twice on the same camera adds a
        // second pair.
        var cameraWindow = gCamera.gameObject.AddComponent<CameraWindow>();
        var frameImageEffect = gCamera.gameObject.AddComponent<FrameImageEffect>();
        cameraWindow.layer = masterCameraWindow.layer;
        cameraWindow.module = masterCameraWindow.module;
        
        frameImageEffect.material = masterFrameImageEffect.material;
        frameImageEffect.activeColor = masterFrameImageEffect.activeColor;
        frameImageEffect.inactiveColor = masterFrameImageEffect.inactiveColor;
        // Initialize runs after the material and colours have been copied.
        frameImageEffect.Initialize();
        
        gCamera.cullingMask = masterCamera.cullingMask;
        gCamera.depth = masterCamera.depth;
        gCamera.clearFlags = masterCamera.clearFlags;
    }

    public IEnumerator Initialize()
    {
        // Waits for the camera controller's coroutine to finish before the three extra frames.
        yield return StartCoroutine(cameraController.Initialize());
        yield return null;
        yield return null;
        yield return null;

        onInitialized();
    }
    #endregion

    #region Eventhandlers

    private void OnChangedThemeEvent(ThemeId id)
    {
        StartCoroutine(Initialize());
    }
    
    private void OnLevelEditorOpenedEvent()
    {
        StartCoroutine(Initialize());
    }

    #endregion
    
    /// <summary>
    /// Empty default, so it can be invoked even when nothing has subscribed.
    /// </summary>
    public System.Action onInitialized = () => { };
}
