/*
 * Moves and zooms an editor camera in response to level editor input actions, but only while one
 * of its enabled modules is selected. Awake caches the camera's starting position as the reset
 * target, subscribes to the input events, and adds the module of an attached CameraWindow to the
 * enabled list. Zoom changes the orthographic size or the field of view within configured limits.
 * MovingCamera shifts the camera by a fixed step. A held CameraMove action drags the camera: the
 * first activation records the start point, later activations move by the pointer offset, and
 * deactivation ends the drag.
 */
using System;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;

/// <summary>
/// Handle camera movement in the level editor two dimensional mode
/// </summary>
public class LevelEditorCameraMover : MonoBehaviour
{
    #region InspectorConfiguration
    
    public Camera myCamera;
    public PublicLevelEditorCameraMoverData publicData;
    protected LevelEditorCameraMoverData data;
    private static LevelEditorCameraMover instance;
    #endregion

    #region Properties

    /// <summary>
    /// Set only in Awake, so it is null until some mover has run Awake; with several movers, the
    /// last one to run Awake wins.
    /// </summary>
    public static LevelEditorCameraMover Instance => instance;
    public float Speed
    {
        get => publicData.movingSpeed;
        set => publicData.movingSpeed = value;
    }
    #endregion

    #region PublicMethods
    
    /// <summary>
    /// dependene on given bool, decrease or increase camera value.
    /// </summary>
    public virtual void Zoom(bool zoomIn = true)
    {
        // Zooming in lowers the size or field of view, so the sign is negative.
        float mode = zoomIn ? -1 : 1; 
        
        if (myCamera.orthographic)
        {
            myCamera.orthographicSize += (mode) * publicData.cameraZoomOrthographicValue;
            // Only a lower limit applies to orthographic size: with a size of 60, a step of 30 and
            // a minimum of 50, zooming in gives 30, which is raised to 50.
            if (myCamera.orthographicSize < publicData.cameraOrthographicMinValue)
            {
                myCamera.orthographicSize = publicData.cameraOrthographicMinValue;
            }
        }
        else
        {
            myCamera.fieldOfView += (mode) * publicData.cameraZoomPerspectiveValue;
            // For example, a field of view of 11 with a step of 2 zooms in to 9, which is clamped
            // to 10.
            myCamera.fieldOfView = Mathf.Clamp(myCamera.fieldOfView, 
                publicData.cameraPerspectiveMinValue, publicData.cameraPerspectiveMaxValue);
        }
    }
    
    
    /// <summary>
    /// Moving camera on direction
    /// </summary>
    public virtual void MovingCamera(LevelEditorMovingType type)
    {
        switch (type)
        {
            case LevelEditorMovingType.Up:
                // Each call moves by movingSpeed world units, which defaults to 100.
                myCamera.transform.position += Vector3.up * publicData.movingSpeed;
                break;
            case LevelEditorMovingType.Down:
                myCamera.transform.position += Vector3.down * publicData.movingSpeed;
                break;
            case LevelEditorMovingType.Left:
                myCamera.transform.position += Vector3.left * publicData.movingSpeed;
                break;
            case LevelEditorMovingType.Right:
                myCamera.transform.position += Vector3.right * publicData.movingSpeed;
                break;
        }
    }
    
    /// <summary>
    /// Reset camera position
    /// </summary>
    public virtual void MoveToDefaultPosition()
    {
        myCamera.transform.position = data.defaultCameraPosition;
    }
    #endregion
    
    #region MonoBehaviourMethods

    protected virtual void Awake()
    {
        instance = this;
        
        data = new LevelEditorCameraMoverData();
        
        if (myCamera == null)
        {
            myCamera = GetComponent<Camera>();
        }

        // Records where the camera starts; MoveToDefaultPosition returns to this point.
        data.defaultCameraPosition = myCamera.transform.position;

        LevelEditorInputManager.Instance.onEditorActionActivated += this.OnEditorActionActivated;
        LevelEditorInputManager.Instance.onEditorActionDeactivated += this.OnEditorActionDeactivated;
        LevelEditorController.Instance.onLevelLoadedEvent += this.OnLevelLoadedEvent;

        CameraWindow cameraWindow = GetComponent<CameraWindow>();

        // The camera's own module is always enabled, and it is added only once.
        if (cameraWindow != null && !publicData.enableSelectedModules.Contains(cameraWindow.module))
        {
            publicData.enableSelectedModules.Add(cameraWindow.module);
        }

        //3D editor offset
        if (publicData.type == CameraType.Camera3D)
        {
            // 3D cameras use a finer step of 0.5 and a minimum size of 1, because the defaults of
            // 30 and 50 are sized for the 2D view.
            publicData.cameraZoomOrthographicValue = 0.5f;
            publicData.cameraOrthographicMinValue = 1;
        }
    }

    private void OnLevelLoadedEvent(Level level)
    {
    }

    private void OnDestroy()
    {
        LevelEditorInputManager.Instance.onEditorActionActivated -= this.OnEditorActionActivated;
        LevelEditorInputManager.Instance.onEditorActionDeactivated -= this.OnEditorActionDeactivated;
    }
    #endregion

    #region OtherMethods

    protected virtual void OnEditorActionActivated(LevelEditorActionType actionType)
    {
        bool moduleIsEnable = false;
        
        // Any action is ignored unless the selected module is in the enabled list.
        foreach (var module in this.publicData.enableSelectedModules)
        {
            if (LevelEditorInputManager.Instance.SelectedModule == module)
            {
                moduleIsEnable = true;
                break;
            }
        }
        
        if (!moduleIsEnable)
        {
            return;
        }

        //zoom camera
        if (actionType == LevelEditorActionType.ZoomIn)
        {
            this.Zoom();
        }
        else if (actionType == LevelEditorActionType.ZoomOut)
        {
            this.Zoom(false);
        }
        
        //camera movement
        if (actionType == LevelEditorActionType.CameraMoveDown)
        {
            this.MovingCamera(LevelEditorMovingType.Down);
        }
        else if(actionType == LevelEditorActionType.CameraMoveUp)
        {
            this.MovingCamera(LevelEditorMovingType.Up);
        }else if (actionType == LevelEditorActionType.CameraMoveLeft)
        {
            this.MovingCamera(LevelEditorMovingType.Left);
        }
        else if (actionType == LevelEditorActionType.CameraMoveRight)
        {
            this.MovingCamera(LevelEditorMovingType.Right);
        }
        
        //camera reset
        if (actionType == LevelEditorActionType.CameraDefaultPosition)
        {
            this.MoveToDefaultPosition();
        }


        if (actionType == LevelEditorActionType.CameraMove)
        {
            // The first CameraMove activation only records the start points; it does not move the
            // camera.
            if (!data.movingCamera)
            {
                data.movingCamera = true;
                data.moveStartCameraPosition = myCamera.transform.position;
                data.moveStartScreenPosition = LevelEditorInputManager.GetPointerPositionInScreen(publicData.root, this.myCamera);
            }
            else
            {
                // The offset is the start pointer position minus the current one, so the camera
                // moves opposite to the pointer; the start point is not updated during the drag,
                // so each activation adds the offset measured from where the drag began.
                var vector = data.moveStartScreenPosition -
                             LevelEditorInputManager.GetPointerPositionInScreen(publicData.root, this.myCamera);
                             
                if (publicData.isLockYAxis)
                {
                    // Locking Y keeps only the x and z parts of the offset.
                    vector = new Vector3(vector.x, 0, vector.z);    
                }
                             
                myCamera.transform.position += vector;   
            }
        }
    }
    
    private void OnEditorActionDeactivated(LevelEditorActionType actionType)
    {
        if (actionType == LevelEditorActionType.CameraMove)
        {
            // Ending the drag here means the next CameraMove activation starts a new drag from the
            // pointer's current position.
            data.movingCamera = false;
        }
    }
    #endregion

    [Serializable]
    public class PublicLevelEditorCameraMoverData
    {
        /// <summary>
        /// x+transform.x, y + transform.y
        /// </summary>
        public Transform root;

        /// <summary>
        /// These defaults are hidden from the Inspector; Awake overrides the orthographic zoom step
        /// and minimum for 3D cameras.
        /// </summary>
        [HideInInspector] public float movingSpeed = 100f;
        [HideInInspector] public float cameraZoomOrthographicValue = 30f;
        [HideInInspector] public float cameraOrthographicMinValue = 50f;
        [HideInInspector] public float cameraZoomPerspectiveValue = 2f;
        [HideInInspector] public float cameraPerspectiveMinValue = 10f;
        [HideInInspector] public float cameraPerspectiveMaxValue = 90f;
        public CameraType type;
        public List<SelectedModule> enableSelectedModules;

        /// <summary>
        /// Use this if you want to fix the y axis.
        /// </summary>
        public bool isLockYAxis;
    }

    public class LevelEditorCameraMoverData
    {
        public Vector3 defaultCameraPosition;
        public Vector3 moveStartScreenPosition;
        public Vector3 moveStartCameraPosition;
        /// <summary>
        /// True between the first CameraMove activation and its deactivation.
        /// </summary>
        public bool movingCamera;
    }

    public enum CameraType
    {
        Camera2D,
        Camera3D
    }
}
