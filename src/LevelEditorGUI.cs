/*
 * Drives the level editor's main panel: on opening it fills the theme and camera aspect dropdowns,
 * binds two environment offset toggles to LevelEditorEnvironmentConfig, and builds one clickable
 * tile button per editor prefab entry. It subscribes to input, level data, selection and
 * level-load events in OnOpened and removes those handlers in OnWillClosed. Level data arriving
 * through OnPropertiesChanged is cached in editorData and rendered as info text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorGUI : GiuPanel {


    [SerializeField]
    private MyToggleGroup parentForPlatforms;

    [SerializeField]
    private Text infoText, layerText;
    [SerializeField]
    private GameObject selection;
    [SerializeField]
    private Text indexTextPrefab;
    [SerializeField]
    private Dropdown themeDrop;

    [SerializeField]
    private Dropdown cameraResolutionList;
    [SerializeField]
    private Toggle inverseSplineOffsetToggle;

    [SerializeField]
    private Toggle xOffsetToggle;

    /// <summary>
    /// Same order as Prefab2DDatabase.entriesForEditor, so SelectXTile can index it directly.
    /// </summary>
    List<Button> platformButtons;

    [SerializeField]
    private Text warningText;

      public List<Button> filePanelDeactiveButtons;

    /// <summary>
    /// Keyed by ToString, e.g. "16:9"; the dropdown lists the keys in enumeration order and
    /// OnChangerResolution maps an index back the same way.
    /// </summary>
    private Dictionary<string, ScreenResolution> resolutions;

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
        warningText.text = "";
        platformButtons = new List<Button>();


        themeDrop.ClearOptions();

        List<string> themeList = new List<string>(System.Enum.GetNames(typeof(ThemeId)));

        themeDrop.AddOptions(themeList);

        themeDrop.onValueChanged.RemoveAllListeners();
        themeDrop.onValueChanged.AddListener(OnThemeChange);


        resolutions = new Dictionary<string, ScreenResolution>();
        resolutions.Add(new ScreenResolution(16, 9).ToString(), new ScreenResolution(16, 9));
        resolutions.Add(new ScreenResolution(4, 3).ToString(), new ScreenResolution(4, 3));

        cameraResolutionList.ClearOptions();
        cameraResolutionList.AddOptions(new List<string>(resolutions.Keys));
        cameraResolutionList.onValueChanged.RemoveAllListeners();
        cameraResolutionList.onValueChanged.AddListener(OnChangerResolution);
        inverseSplineOffsetToggle.isOn = LevelEditorEnvironmentConfig.Instance.inverseSplineOffset;
        inverseSplineOffsetToggle.onValueChanged.AddListener(InverseSplineOffsetValueChange);
        xOffsetToggle.isOn = LevelEditorEnvironmentConfig.Instance.globalPrefabXOffset;
        xOffsetToggle.onValueChanged.AddListener(XOffsetToggleValueChange);

        LevelEditorInputManager.Instance.onEditorActionActivatedWithOtherdata += OnEditorActionActivated;
        LevelEditorController.Instance.onChangedLevelEditorData += OnPropertiesChanged;
        Level2DEditorController.Instance.onChangeSelectionEvent += OnChangeSelection;
        // Old tiles are destroyed and the toggle group cleared before rebuilding, so reopening
        // does not stack duplicate buttons.
        foreach (Transform platform in parentForPlatforms.transform)
        {
            Destroy(platform.gameObject);
        }
        parentForPlatforms.Clear();
        for (int i = 0; i < Prefab2DDatabase.Instance.entriesForEditor.Count; i++)
        {
            var tile = Instantiate(Prefab2DDatabase.Instance.GetTilePrefab(Prefab2DDatabase.Instance.entriesForEditor[i].type), parentForPlatforms.transform, false);
            // Labels each tile with its 1-based index.
            Instantiate(indexTextPrefab, tile.transform, false).text = (i + 1).ToString();

           
            // Only the first Text among the tile's editor-only objects receives the entry's text.
            for (int j = 0; j < tile.onlyInEditor.Length; j++)
            {
                Text text = tile.onlyInEditor[j].GetComponent<Text>();
                if (text != null)
                {
                    text.text = Prefab2DDatabase.Instance.entriesForEditor[i].editorOnlyText;
                    break;
                }
            }


            tile.transform.localScale = Vector3.one * 1.5f;
            tile.transform.rotation = Quaternion.identity;
            var button = tile.gameObject.AddComponent<Button>();
            var prefabToggle = tile.gameObject.AddComponent<MyToggle>();
            // Copies i so each click handler keeps its own index instead of the loop variable's
            // final value.
            int index = i;
            button.onClick.AddListener(() =>
            {
                // Moves the selection marker under the clicked button and sets the editor's
                // selected entry.
                selection.transform.SetParent(button.transform, false);
                LevelEditorMainGuiController.Instance.selected = Prefab2DDatabase.Instance.entriesForEditor[index];
            });
            platformButtons.Add(button);
            parentForPlatforms.Add(prefabToggle);

            // Clicking the first tile makes it the default selection.
            if (i == 0)
            {
                button.onClick.Invoke();
            }
        }

        LevelEditorController.Instance.onLevelLoadedEvent += OnLevelLoadedEvent;
    }

    private void XOffsetToggleValueChange(bool value)
    {
        LevelEditorEnvironmentConfig.Instance.globalPrefabXOffset = value;
    }

    private void InverseSplineOffsetValueChange(bool value)
    {
        LevelEditorEnvironmentConfig.Instance.inverseSplineOffset = value;
    }

    private void OnLevelLoadedEvent(Level level)
    {
        // Sets the dropdown to the theme's enum value; a changed value fires OnThemeChange.
        themeDrop.value = (int)level.LevelData.themeId;
    }

    private void OnChangerResolution(int resolutionIndex)
    {
        // Rebuilds the key list to turn the dropdown index back into a key.
        var resolution = resolutions[new List<string>(resolutions.Keys)[resolutionIndex]];
        LevelEditorMainGuiController.Instance.view3Dwidth = resolution.width;
        LevelEditorMainGuiController.Instance.view3Dheight = resolution.heigth;
    }

    public struct ScreenResolution
    {
        public int width, heigth;

        public ScreenResolution(int width, int heigth)
        {
            this.width = width;
            this.heigth = heigth;
        }

        /// <summary>
        /// Example: 16:9 hashes to 1609; the dictionary here is keyed by the string, not by this
        /// struct.
        /// </summary>
        public override int GetHashCode()
        {
            return heigth + width * 100;
        }

        public override string ToString()
        {
            return width + ":" + heigth;
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine; shows the message for two seconds, then clears it.
    /// </summary>
    public IEnumerator DisplayWarning(string err)
    {
        warningText.text = err;
        yield return new WaitForSeconds(2f);
        warningText.text = "";
    }

    private void OnChangeSelection(Tile obj)
    {
        RefreshText();
    }

    /// <summary>
    /// Reads the cached editorData; before the first OnPropertiesChanged it is null, the exception
    /// is caught and both texts stay as they were. The spline name shows "null" when layer 0 has no
    /// spline.
    /// </summary>
    private void RefreshText()
    {
        try
        {
            string text = string.Format("Name: {0}\nSpline Name: {1}\nEnvironment name: {2}\nLayer: {3}\nLength: {4}\nSelection: {5}\nPickups: {6}\n",
            editorData.levelName,
            editorData.levelData.splinesForLayer.ContainsKey(0) ? editorData.levelData.splinesForLayer[0].prefabName : "null",
            editorData.levelData.environmentName,
            editorData.actualLayer,
            editorData.GetLevelMaxIndex(),
            Level2DEditorController.Instance.LastSelectedPosition,
            editorData.GetPickUpNumber());

            infoText.text = text;
            layerText.text = LevelEditorController.Instance.ActualLayer.ToString();
        }
        catch (System.Exception)
        {
        }
    }

    private void OnEditorActionActivated(LevelEditorActionType action, string otherData)
    {
        if (action == LevelEditorActionType.SelectXTile)
        {
            // otherData carries the zero-based tile index as text.
            int index = int.Parse(otherData);
            platformButtons[index].onClick.Invoke();
        }
    }

    private void OnThemeChange(int val)
    {

        // Turns the index into a name and parses it back, following the GetNames order used to
        // fill the dropdown.
        LevelEditorController.Instance.SetTheme((ThemeId)System.Enum.Parse(typeof(ThemeId), System.Enum.GetNames(typeof(ThemeId))[val]));
    }

    private LevelEditorController.LevelEditorData editorData;
    private void OnPropertiesChanged(LevelEditorController.LevelEditorData editorData)
    {
        this.editorData = editorData;

        // Refreshes each tile's editor indicator, skipping empty entries.
        foreach (var item in editorData.level2D.Tiles)
        {
            if (item.Value != null)
            {
                item.Value.UpdateEditorIndicator();
            }
        }
        RefreshText();
    }

    /// <summary>
    /// Removes the event handlers added in OnOpened, so none run while the panel is closed.
    /// </summary>
    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);
        LevelEditorInputManager.Instance.onEditorActionActivatedWithOtherdata -= OnEditorActionActivated;
        LevelEditorController.Instance.onChangedLevelEditorData -= OnPropertiesChanged;
        Level2DEditorController.Instance.onChangeSelectionEvent -= OnChangeSelection;
        LevelEditorController.Instance.onLevelLoadedEvent -= OnLevelLoadedEvent;
    }

}
