/*
 * Drives the level editor's main GUI. Button handlers forward to the level, 2D, curve and
 * environment controllers, and file actions open name, file-list and confirmation popups whose
 * callbacks do the actual work. Start runs a frame-timed setup: it creates a level with a null
 * name, maps each active CameraWindow's module to its camera, subscribes to input and save/load
 * events, and disables the file-panel buttons until a level is saved or loaded. Saves and test
 * runs share an overwrite-confirmation handler attached only around the save call, plus three
 * flags that tell the confirmation what to run afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;
public class LevelEditorMainGuiController : MonoBehaviour 
{

	/// <summary>
	/// Buttons whose tooltips ShowTooltip shows or hides together.
	/// </summary>
	public  List<LevelEditorButton> editorBtns=new List<LevelEditorButton>();

    /// <summary>
    /// Template entry for CreateTile; it must be set before that button is used.
    /// </summary>
    public Prefab2DDatabase.TileDataEntry selected;

    public Transform root;

    /// <summary>
    /// Falls back to a scene search when no instance has been set yet.
    /// </summary>
    public static LevelEditorMainGuiController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelEditorMainGuiController>();
            }
            return instance;
        }
    }

    [HideInInspector]
    public float view3Dwidth = 16;
    [HideInInspector]
    public float view3Dheight = 9;

    private static LevelEditorMainGuiController instance = null;

    /// <summary>
    /// Whether tooltips are currently shown, so ShowTooltip alternates.
    /// </summary>
    private bool showing = false;

    private int pos=0;

    /// <summary>
    /// Looked up in Start after several frames and null until then, which ShowWarning checks for.
    /// </summary>
    private LevelEditorGUI panel;

    /// <summary>
    /// False before the first camera scan and while a scan is running. OnEditorActionActivated
    /// ignores actions while it is false.
    /// </summary>
    private bool initialized;

    public  Dictionary<SelectedModule, Camera> moduleCams;

    /// <summary>
    /// Maps each module to the camera of an active CameraWindow. The first window found for a
    /// module wins and later ones are skipped. It is called from Start and when the 3D editor
    /// reports it is initialized.
    /// </summary>
    public void FindCams()
    {
        initialized = false;
        moduleCams = new Dictionary<SelectedModule, Camera>();

        var cams = FindObjectsOfType<CameraWindow>();
        foreach (var c in cams)
        {
            if (c.gameObject.activeSelf)
            {
                if (!moduleCams.ContainsKey(c.module))
                {
                    moduleCams.Add(c.module,c.GetComponent<Camera>());
                }
            }
        }
        initialized = true;
    }


    public void SelectPlatform(int index)
    {

    }

    public void ShowWarning(string err)
    {
        if (panel == null)
        {
            return;
        }
        // The coroutine runs on the panel, not on this object, and the message is wrapped in red
        // rich-text color tags.
        panel.StartCoroutine(panel.DisplayWarning("<color=#ff0000>" + err + "</color>"));
    }

    // Use this for initialization
    private void Awake()
    {
        // Sets the singleton in Awake so Instance needs no scene search once this object has
        // awoken.
        instance = this;
    }

    void OnLevel3DEditorInitialized()
    {
        FindCams();

    }
    /// <summary>
    /// A coroutine so the steps can wait whole frames, and their order matters. The input module is
    /// cleared, then after one frame a level is created with a null name, cameras are collected and
    /// events subscribed. Only after three more frames is the LevelEditorGUI looked up.
    /// </summary>
    private IEnumerator Start()
    {
        LevelEditorInputManager.Instance.ChangeSelectedInputModule(SelectedModule.None);
        yield return null;
        CreatePopupCallback(null);

        FindCams();

        Debug.Log("main gui subscription");
        LevelEditorInputManager.Instance.onEditorActionActivated += this.OnEditorActionActivated;
        LevelEditorController.Instance.onLevelLoadedEvent += this.OnLevelLoadedEvent;
        LevelEditorController.Instance.onLevelSavedEvent += this.OnLevelSavedEvent;
        yield return null;
        yield return null;
        yield return null;
        panel = FindObjectOfType<LevelEditorGUI>();
        // These buttons stay disabled until a save or load event turns them back on.
        for (int i = 0; i < panel.filePanelDeactiveButtons.Count; i++)
        {
            panel.filePanelDeactiveButtons[i].interactable = false;
        }
    }

    private void OnLevelSavedEvent(string name)
    {
        StartCoroutine(FilePanelButtonsInteractableActive());
    }

    private void OnLevelLoadedEvent(Level level)
    {
        StartCoroutine(FilePanelButtonsInteractableActive());
    }

    /// <summary>
    /// Enables the file-panel buttons one second after a save or load.
    /// </summary>
    IEnumerator FilePanelButtonsInteractableActive() {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < panel.filePanelDeactiveButtons.Count; i++) {
            panel.filePanelDeactiveButtons[i].interactable = true;
        }
    }

    void OnEditorActionActivated(LevelEditorActionType action)
    {

        // Ignores actions while any popup is open or before the cameras are mapped.
        if (GuiPanelManager.Instance.GetTopPopup() != null ||!initialized)
        {
            return;
        }
        if (action==LevelEditorActionType.Select)
        {
            bool moduleFound = false;
            // The first camera whose screen rectangle holds the mouse decides the module. A camera
            // registered under None never wins, and the search goes on to the others.
            foreach (var item in moduleCams)
            {
                var mouse=(Vector2)Input.mousePosition;
                if (item.Value.pixelRect.Contains(mouse))
                {
                    if (item.Key != SelectedModule.None)
                    {
                        LevelEditorInputManager.Instance.ChangeSelectedInputModule(item.Key);
                        moduleFound = true;
                        break;
                    }


                }
            }
            // Clicks outside every module camera select the control panel.
            if (!moduleFound)
            LevelEditorInputManager.Instance.ChangeSelectedInputModule(SelectedModule.ControlPanel);
            Logger.Log("Selected module is: " +LevelEditorInputManager.Instance.SelectedModule);
        }
    }

    /// <summary>
    /// The first call shows every tooltip, the next hides them, and so on.
    /// </summary>
    public void ShowTooltip()
    {
        if (!showing)
        {
            for (int i = 0; i < editorBtns.Count; i++)
            {
                editorBtns[i].ShowTooltip();
            }
            showing = true;
        }
        else
        {
            for (int i = 0; i < editorBtns.Count; i++) 
            {
                editorBtns[i].HideTooltip();
            }
            showing = false;
        }

    }

    #region File Settings PopUp

    public void EditKeys()
    {
		GuiPanelManager.Instance.OpenPopup ("LevelEditor/EditKeysPopup", null);
    }
    #endregion
    #region Level savin and loadin
    public void CreateNewLevel()
    {
        // Existing level names plus the empty string become rejected names, so a new name must be
        // non-empty and unused.
        List<string> excludedNames = new List<string>(FileManager.GetFileNames(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave));
        excludedNames.Add("");
        var dict = new Dictionary<object, object>();
        dict[EnterNamePopup.OKAY_DELEGATE] = (Action<string>)CreatePopupCallback;
        dict[EnterNamePopup.BAD_NAMES] = excludedNames;
        GuiPanelManager.Instance.OpenPopup("LevelEditor/Enter Name Popup", dict);
    }

    private void CreatePopupCallback(string name)
    {
        LevelEditorController.Instance.CreateLevel(name);
    }

    public void OpenLevel()
    {
        var list = new List<string> ((FileManager.GetFileNames (FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave)));
        var dict = new Dictionary<object, object>();
        dict[OpenFilePopup.OKAY_DELEGATE] = (Action<string>)LoadPopupCallback;
        dict[OpenFilePopup.DELETE_DELEGATE] = (Action<string>)DeletePopupCallback;
        dict[OpenFilePopup.LIST_OF_OPTIONS] = list;
        GuiPanelManager.Instance.OpenPopup("LevelEditor/OpenFilePopup", dict);

    }

    private void LoadPopupCallback(string name)
    {
        StartCoroutine(LevelEditorController.Instance.LoadLevel(name));
    }

    private void DeletePopupCallback(string name)
    {
        LevelEditorController.Instance.RemoveLevel(name, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave);
    }

    public void SaveLevel()
    {
        // A level with no name has nothing to save to, so the user is asked for a name first.
        if (string.IsNullOrEmpty(LevelEditorController.Instance.LevelName))
        {
            SaveLevelAs();
        }
        else
        {
            // The overwrite handler is attached only for this call, so only saves started here can
            // open the confirmation. The cleared flags make a confirmed overwrite just save.
            FileManager.onExistsFileNotOverrideEvent += this.OnOverrideNeccessary;
            testFromStart = testFromSelection = testAsEndless = false;
            LevelEditorController.Instance.SaveLevel(false);
            FileManager.onExistsFileNotOverrideEvent -= this.OnOverrideNeccessary;
        }

    }

    /// <summary>
    /// Opens a confirmation popup; OverrideIt runs only if the user accepts.
    /// </summary>
    private void OnOverrideNeccessary(FileManager.ErrorData err)
    {
        var dict = new Dictionary<object, object>();
        dict[SurePopup.OKAY_DELEGATE] = (Action)OverrideIt;
        dict[SurePopup.MESSAGE] = "Do you really want to overwrite the existing level with this one?";
        GuiPanelManager.Instance.OpenPopup("LevelEditor/Sure Popup", dict);
    }

    /// <summary>
    /// Set by the test buttons just before saving so OverrideIt knows which test to start after a
    /// confirmed overwrite. A plain save clears all three.
    /// </summary>
    bool testFromStart=false;
    bool testFromSelection = false;
    bool testAsEndless = false;
    /// <summary>
    /// Saves with overwrite allowed. If that succeeds it starts the test the triggering button
    /// asked for: testFromStart comes first, and testFromSelection passes testAsEndless along.
    /// </summary>
    private void OverrideIt()
    {
        if (LevelEditorController.Instance.SaveLevel(true))
        {
            if (testFromStart)
            {
                LevelEditorController.Instance.TestLevel();
                return;
            }
            if (testFromSelection)
            {
                LevelEditorController.Instance.TestLevelToSelectedPosition(Level2DEditorController.Instance.LastSelectedPosition, testAsEndless);
            }
        }
    }

    public void SaveLevelAs()
    {
        var dict = new Dictionary<object, object>();

        var excludedNames = new List<string>(FileManager.GetFileNames(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave));
        excludedNames.Add("");
        dict.Add(EnterNamePopup.BAD_NAMES, excludedNames);
        dict.Add(EnterNamePopup.OKAY_DELEGATE, (Action<string>)SaveAsCallback);
        // The current name is the default text. When it matches an existing file name it is
        // rejected until changed.
        dict.Add(EnterNamePopup.DEFAULT_STRING, LevelEditorController.Instance.LevelName);
        GuiPanelManager.Instance.OpenPopup("LevelEditor/Enter Name Popup", dict);
    }

    private void SaveAsCallback(String name)
    {
        LevelEditorController.Instance.SaveAsLevel(name);
    }

    public void RenameLevel()
    {
        // Same rejected names as for a new level, so the renamed level cannot take an existing or
        // empty name.
        var excludedNames = new List<string>(FileManager.GetFileNames(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave));
        excludedNames.Add("");
        var dict = new Dictionary<object, object>();
        dict.Add(EnterNamePopup.OKAY_DELEGATE, (Action<string>)RenameCallback);
        dict.Add(EnterNamePopup.DEFAULT_STRING, LevelEditorController.Instance.LevelName);
        dict.Add(EnterNamePopup.BAD_NAMES, excludedNames);
		GuiPanelManager.Instance.OpenPopup("LevelEditor/Enter Name Popup", dict);
    }

    private void RenameCallback(String newName)
    {
        LevelEditorController.Instance.RenameLevel(newName);
    }

    public void RecoverFromBackup()
    {
        // Backups are listed from the game directory, not the resources directory used for levels.
        var list = new List<string>(FileManager.GetFileNames(FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelBackupSave));
        var dict = new Dictionary<object, object>();
        dict.Add(OpenFilePopup.OKAY_DELEGATE, (Action<string>)RecoverPopupOk);
        dict.Add(OpenFilePopup.DELETE_DELEGATE, (Action<string>)RecoverPopupDelete);
        dict.Add(OpenFilePopup.LIST_OF_OPTIONS, list);
        GuiPanelManager.Instance.OpenPopup("LevelEditor/RecoverPopup", dict);

    }

    private void RecoverPopupOk(String name)
    {
        StartCoroutine(LevelEditorController.Instance.LoadBackupLevel(name));
    }

    private void RecoverPopupDelete(String name)
    {
        LevelEditorController.Instance.RemoveLevel(name, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelBackupSave);
    }
    #endregion

    #region Button Functions

    public void Undo()
    {
        LevelEditorController.Instance.Undo();
    }

    public void Redo()
    {
        LevelEditorController.Instance.Redo();
    }

    public void Copy()
    {
        Level2DEditorController.Instance.CopySelectedItems();
    }

    public void Paste()
    {
        Level2DEditorController.Instance.PasteCutawayItems();

    }

    public void Cut()
    {
        Level2DEditorController.Instance.CutSelectedItems();
    }

    /// <summary>
    /// Builds a tile of the selected entry's type and copies its growing, moving, pickup and
    /// checkpoint data. It then makes that tile the ghost tile and places it at every selected
    /// position.
    /// </summary>
    public void CreateTile()
    {
        TileData tileData = new TileData(1, 1, 0,selected.type);

        tileData.growingTileData = selected.growingTileData;
        tileData.movingTileData =  selected.movingTileData;
        tileData.pickupData = selected.pickupData;
        tileData.checkpointData = selected.checkpointData;

        Level2DEditorController.Instance.GhostTileType = tileData;
        Level2DEditorController.Instance.CreateTileToSelectedPositions();

    }

    public void DeleteTile()
    {
        Level2DEditorController.Instance.RemoveTileSelectedItems(false);
    }

    public void Move(int x)
    {
        Level2DEditorController.Instance.Insert(x);
    }

    /// <summary>
    /// A test needs a named level. An unnamed one is sent to Save As, and no test starts in that
    /// call. With a name, a save that succeeds at once starts the test directly; if the file needs
    /// overwriting, the flags let OverrideIt start it after confirmation.
    /// </summary>
    public void TestFromStart()
    {
        if (string.IsNullOrEmpty(LevelEditorController.Instance.LevelName))
        {
            SaveLevelAs();
        }
        else
        {
            FileManager.onExistsFileNotOverrideEvent += this.OnOverrideNeccessary;
            // Flags are cleared first so values from an earlier action don't leak into this one.
            testFromStart = testFromSelection = testAsEndless = false;
            testFromStart = true;
            if (LevelEditorController.Instance.SaveLevel(false))
            {
                LevelEditorController.Instance.TestLevel();
            }
            FileManager.onExistsFileNotOverrideEvent -= this.OnOverrideNeccessary;
        }
    }

    public void TestFromSelection()
    {
        if (string.IsNullOrEmpty(LevelEditorController.Instance.LevelName))
        {
            SaveLevelAs();
        }
        else
        {
            FileManager.onExistsFileNotOverrideEvent += this.OnOverrideNeccessary;
            testFromStart = testFromSelection = testAsEndless = false;
            testFromSelection = true;
            if (LevelEditorController.Instance.SaveLevel(false))
            {
                LevelEditorController.Instance.TestLevelToSelectedPosition(Level2DEditorController.Instance.LastSelectedPosition, false);
            }
            FileManager.onExistsFileNotOverrideEvent -= this.OnOverrideNeccessary;
        }
    }

    /// <summary>
    /// Same as TestFromSelection, but endless mode is set on both the direct path and the
    /// confirmed-overwrite path.
    /// </summary>
    public void TestFromSelectionAsEndless()
    {
        if (string.IsNullOrEmpty(LevelEditorController.Instance.LevelName))
        {
            SaveLevelAs();
        }
        else
        {
            FileManager.onExistsFileNotOverrideEvent += this.OnOverrideNeccessary;
            testFromStart = testFromSelection = testAsEndless = false;
            testFromSelection = true;
            testAsEndless = true;
            if (LevelEditorController.Instance.SaveLevel(false))
            {
                LevelEditorController.Instance.TestLevelToSelectedPosition(Level2DEditorController.Instance.LastSelectedPosition, true);
            }
            FileManager.onExistsFileNotOverrideEvent -= this.OnOverrideNeccessary;
        }
    }

    public void ClearCurve()
    {
        Debug.Log("Q Select");
    }

    /// <summary>
    /// Unlike the level and environment lists, this list gets no delete callback.
    /// </summary>
    public void OpenCurve()
    {
        List<string> list = new List<string>(FileManager.GetFileNames(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.CurvyPrefab));
        var dict = new Dictionary<object, object>();
        dict[OpenFilePopup.OKAY_DELEGATE] = (Action<string>)LoadCurvyPopupCallback;
        dict[OpenFilePopup.LIST_OF_OPTIONS] = list;
        GuiPanelManager.Instance.OpenPopup("LevelEditor/OpenFilePopup", dict);
    }

    private void LoadCurvyPopupCallback(string name)
    {
        LevelEditorCurvyController.Instance.LoadGameSplinePrefab(name, LevelEditorCurvyController.SplineType.Main);
    }

    public void SaveCurve()
    {
    }

    public void PreviousLayer()
    {
        LevelEditorController.Instance.PreviousLayer();
    }

    public void NextLayer()
    {
        LevelEditorController.Instance.NextLayer();
    }

    public void OpenEnvironment()
    {
        List<string> list = new List<string>(FileManager.GetFileNames(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.EnvironmentSave));
        var dict = new Dictionary<object, object>();
        dict[OpenFilePopup.OKAY_DELEGATE] = (Action<string>)LoadEnvironmentPopupCallback;
        dict[OpenFilePopup.DELETE_DELEGATE] = (Action<string>)DeleteEnvironmentPopupCallback;
        dict[OpenFilePopup.LIST_OF_OPTIONS] = list;
        GuiPanelManager.Instance.OpenPopup("LevelEditor/OpenFilePopup", dict);
    }

    private void LoadEnvironmentPopupCallback(string name)
    {
        StartCoroutine(LevelEditorEnvironmentController.Instance.LoadEnvironment(name));
    }

    private void DeleteEnvironmentPopupCallback(string name)
    {
        LevelEditorEnvironmentController.Instance.RemoveEnvironmentSaveFile(name);
    }

}
#endregion
