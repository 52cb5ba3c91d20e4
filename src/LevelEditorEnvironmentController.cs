/*
 * Builds, saves and reloads the decorative environment placed along the level's splines in the
 * level editor. Editor actions drive a pipeline whose steps must run in order:
 * LevelEditorCurvyController creates the main assistant splines, then one layer of assistant
 * splines is derived per main spline from the theme's spline data, then GenerateEnvironment walks
 * each assistant spline in small parameter steps. At each step it draws weighted random prefabs
 * and places them where ValidPosition finds room. Spawned items live in EnvironmentManager, and
 * UpdateEnvironmentData copies them back into data.levelEnvironmentData after each placement, so
 * spacing checks and saves read the current list. Loading a level replays a saved file and
 * re-creates its splines by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main class for generete/save/load enviroments for game spline
/// </summary>
public class LevelEditorEnvironmentController : MonoBehaviour
{
    /// <summary>
    /// Returns the cached instance, falling back to a scene search when Awake has not set it yet,
    /// for example when another component's Awake asks first.
    /// </summary>
    public static LevelEditorEnvironmentController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelEditorEnvironmentController>();
            }

            return instance;
        }
    }
    private static LevelEditorEnvironmentController instance;

    /// <summary>
    /// Shared state for every coroutine here: the main splines, their assistant-spline layers, the
    /// current environment name and the environment data that saves serialize.
    /// </summary>
    public EnvironmentControllerData data;

    /// <summary>
    /// Prefab of the last pick from GetRandomPrefabData, used to refuse the same prefab twice in a
    /// row; ValidPosition clears it while nothing has been placed on the current spline.
    /// </summary>
    private string lastGeneratedPrefabDataType;
    /// <summary>
    /// Random scale rolled by the latest ValidPosition call; CreateEvironmentItem reuses it, so the
    /// two must run back to back for the same candidate.
    /// </summary>
    private float scaleMultiplier;

    /// <summary>
    /// Clears current items and assistant splines first; only a non-null name loads a file and
    /// rebuilds splines, while a null name leaves the scene cleared.
    /// </summary>
    public IEnumerator LoadEnvironment(string name)
    {
        yield return StartCoroutine(RemoveAllEnvironmentItem());

        LevelEditorCurvyController.Instance.DeleteAllAssistantGameSpline();
        if (name != null)
        {
            data.levelEnvironmentName = name;
            LevelEditorController.Instance.EnvironmentName = data.levelEnvironmentName;
            // The out parameter replaces data.levelEnvironmentData with what was loaded, which the
            // spline rebuild below reads.
            EnvironmentManager.Instance.LoadEnvironment(name, LevelEditorController.Instance.ThemeID, LevelEditorController.Instance.GetLevelMinHeight(), LevelEditorCurvyController.Instance.ActualSpline().CurvySpline, out data.levelEnvironmentData);


            // Generate/load spline
            data.mainAssistantSplines = new List<GameSpline>();
            // A file without main spline clones leaves the main list empty, which makes all
            // assistant names fall into one layer below.
            if (data.levelEnvironmentData.mainSplineClones != null)
            {
                foreach (string splineName in data.levelEnvironmentData.mainSplineClones)
                {
                    data.mainAssistantSplines.Add(LevelEditorCurvyController.Instance.LoadGameSplinePrefab(splineName, LevelEditorCurvyController.SplineType.MainClone));
                }
            }

            List<GameSpline> splines = new List<GameSpline>();

            data.assistantSplinesLayers = new List<Splines>();
            if (data.levelEnvironmentData.assistantSplines != null)
            {
                // The saved assistant splines run main clone by main clone, as generated: one layer each.
                int splinesPerLayer = data.levelEnvironmentData.assistantSplines.Count / Math.Max(1, data.mainAssistantSplines.Count);
                // Example: 6 saved names and 2 clones give 3 per layer, so a layer is closed
                // before the 4th name; 7 names would give layers of 3, 3 and 1. Math.Max keeps
                // zero clones from dividing by zero.
                foreach (string splineName in data.levelEnvironmentData.assistantSplines)
                {
                    if (splines.Count == splinesPerLayer)
                    {
                        data.assistantSplinesLayers.Add(new Splines(splines));
                        splines = new List<GameSpline>();
                    }
                    splines.Add(LevelEditorCurvyController.Instance.LoadGameSplinePrefab(splineName, LevelEditorCurvyController.SplineType.Assitanat));
                }
            }

            // Closes the last layer; it runs even when no assistant names were saved, so a named
            // load always leaves at least one layer.
            data.assistantSplinesLayers.Add(new Splines(splines));
        }

        // Runs after both the named load and the clear-only path so editor data matches the scene.
        LevelEditorController.Instance.RefreshData();
    }

    public void RemoveEnvironmentSaveFile(string fileName)
    {
        FileManager.Remove(fileName, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.EnvironmentSave);
    }

    /// <summary>
    /// Replaces the main splines without touching the assistant layers, so
    /// GenerateAssistantGameSplines must run next to give one layer per main spline.
    /// </summary>
    IEnumerator GenerateMainAssistantSplines()
    {
        data.mainAssistantSplines = LevelEditorCurvyController.Instance.CreateMainAssistantSplines();
        yield return null;
    }

    /// <summary>
    /// Rebuilds assistant splines from scratch: for each main spline j, one assistant spline per
    /// entry in the theme's spline data, offset by that entry's distance and control point offsets
    /// along Vector3.right. Spline i of a layer therefore belongs to splineDataList[i], which
    /// GenerateEnvironment relies on.
    /// </summary>
    IEnumerator GenerateAssistantGameSplines()
    {
        LevelEditorCurvyController.Instance.DeleteAllAssistantGameSpline();

        // Generate splines
        data.assistantSplinesLayers = new List<Splines>();
        for (int j = 0; j < data.mainAssistantSplines.Count; j++)
        {

            // The loop has no yield, so every layer is built from the same theme's spline data
            // list.
            LevelEditorEnvironmentConfig.ThemeData themeData = LevelEditorEnvironmentConfig.Instance.GetThemeData(LevelEditorController.Instance.ThemeID);
            List<GameSpline> assistantSplines = new List<GameSpline>();
            List<LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData> splineDataList = themeData.splineDataList;
            for (int i = 0; i < splineDataList.Count; i++)
            {
                assistantSplines.Add(LevelEditorCurvyController.Instance.CreateAssistantGameSpline(LevelEditorEnvironmentConfig.Instance.inverseSplineOffset,
                    splineDataList[i].mainSplineAndThisDistance,
                    splineDataList[i].firstControlPointOffset,
                    splineDataList[i].lastControlPointOffset,
                    Vector3.right,
                    data.mainAssistantSplines[j]));
            }

            data.assistantSplinesLayers.Add(new Splines(assistantSplines));
        }
        yield return null;
    }

    /// <summary>
    /// Requires mainAssistantSplines and assistantSplinesLayers from the two generate steps. Clears
    /// spawned items, starts a fresh LevelEnvironmentData for the theme, then places items along
    /// every assistant spline of every layer.
    /// </summary>
    IEnumerator GenerateEnvironment()
    {
        // Step along the spline parameter: 0.01 gives about 100 candidate positions per spline,
        // each tested by ValidPosition.
        float splineStep = 0.01f;

        yield return StartCoroutine(RemoveAllEnvironmentItem());

        data.levelEnvironmentData = new LevelEnvironmentData(LevelEditorController.Instance.ThemeID);

        for (int layer = 0; layer < data.mainAssistantSplines.Count; layer++)
        {


            LevelEditorEnvironmentConfig.ThemeData themeData = LevelEditorEnvironmentConfig.Instance.GetThemeData(LevelEditorController.Instance.ThemeID);
            List<LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData> splineDataList = themeData.splineDataList;

            // Waits for only the layer's first spline to initialize, then half a second more,
            // before any interpolation on that layer.
            while (!data.assistantSplinesLayers[layer].assistantSplines[0].CurvySpline.IsInitialized)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < splineDataList.Count; i++)
            {
                // Stays true until the first item is placed on this spline, making ValidPosition
                // skip the distance-to-last-item test.
                bool newSpline = true;

                LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData.EnvironmentPrefabData prefabData = null;
                float splineT = 0f;

                float randomDistanceForNextEvironment = 0f;

                // A missing assistant spline skips its data entry but keeps the indices of the
                // others aligned.
                if (data.assistantSplinesLayers[layer].assistantSplines[i] == null)
                    continue;

                // splineT is advanced before sampling, so the first sample is at 0.01, not at 0.
                while (splineT <= 1f)
                {
                    splineT += splineStep;
                    Vector3 worldPosition = data.assistantSplinesLayers[layer].assistantSplines[i].CurvySpline.Interpolate(splineT);

                    // A new prefab and spacing are drawn only for the first sample or after a
                    // placement; otherwise the same candidate is retried at each further step
                    // until it fits.
                    if (createdSelected || prefabData == null)
                    {
                        prefabData = GetRandomPrefabData(splineDataList[i].environmentPrefabDataList);
                        // Spacing comes from the spline's own range when its override is set,
                        // otherwise from the theme's default range.
                        randomDistanceForNextEvironment = splineDataList[i].overrideEnvironmentDistance ?
                            GetRandNumber(splineDataList[i].environmentDistanceMinMax) :
                            GetRandNumber(themeData.defaultEnvironmentDistanceMinMax);
                        createdSelected = false;
                    }


                    // Besides accepting the point, this call rolls the scaleMultiplier that
                    // CreateEvironmentItem uses.
                    if (ValidPosition(newSpline, splineDataList[i], prefabData, worldPosition, randomDistanceForNextEvironment, layer))
                    {
                        newSpline = false;

                        CreateEvironmentItem(
                            splineDataList[i],
                            prefabData,
                            worldPosition,
                            data.assistantSplinesLayers[layer].assistantSplines[i].CurvySpline.GetTangent(splineT));
                    }
                }

            }
        }
    }

    /// <summary>
    /// Rolls a fresh scale for the candidate and accepts the point only if it passes up to three
    /// tests: spacing from the last item in the list, overlap with any placed item, and overlap
    /// with platform tiles on this layer. Sizes are radius times scale, e.g. radius 1 at scale 1.5
    /// gives 1.5.
    /// </summary>
    private bool ValidPosition(bool newSpline, LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData splineData, LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData.EnvironmentPrefabData prefabData, Vector3 worldPosition, float distance, int layer)
    {
        scaleMultiplier = GetRandNumber(prefabData.environmentPrefabMinMaxScaleMultiplier);
        float itemMinSize = EnvironmentManager.Instance.GetEnvironmentPrefabData(prefabData.environmentPrefab).radius * scaleMultiplier;
        // Distance checker :
        if (newSpline == false)
        {
            // Example: a last item of radius 1 at scale 1, a new size of 1.5 and spacing 2 need at
            // least 4.5 units between positions.
            EnvironmentItemData lastElement = data.levelEnvironmentData.environmentItemDataList.Last.Value;
            float lastItemMinSize = EnvironmentManager.Instance.GetEnvironmentPrefabData(lastElement.environmentType).radius *
                 lastElement.scaleMultiplier;
            if (Vector3.Distance(lastElement.position, worldPosition) < lastItemMinSize + itemMinSize + distance)
            {
                return false;
            }
        }
        else
        {
            // Clears the repeat guard read by GetRandomPrefabData while no item has been placed on
            // this spline yet.
            lastGeneratedPrefabDataType = null;
        }

        // Conflict with environment
        if (prefabData.checkConflictWithExistsEnvironmentElements && splineData.checkConflictWithExistsEnvironmentElements)
        {
            foreach (EnvironmentItemData item in data.levelEnvironmentData.environmentItemDataList)
            {
                float itemMinSize2 = EnvironmentManager.Instance.GetEnvironmentPrefabData(item.environmentType).radius * item.scaleMultiplier;
                if (Vector3.Distance(item.position, worldPosition) < itemMinSize2 + itemMinSize)
                {
                    return false;
                }
            }
        }

        // Conflict with game platforms
        if (prefabData.checkConflictWithGamePlatforms && splineData.checkConflictWithGamePlatforms)
        {
            // Scans every cell from column 0 to the level length and from row 0 to that column's
            // max height on this layer; any occupied tile within 1 unit plus the item size rejects
            // the candidate. Cost grows with length times height for each candidate.
            int levelLength = LevelEditorController.Instance.GetLevelLength(layer);
            float checkSize = 1f;

            for (int i = 0; i <= levelLength; i++)
            {
                int levelMaxHeigth = LevelEditorController.Instance.GetLevelMaxHeight(i);

                for (int j = 0; j <= levelMaxHeigth; j++)
                {
                    Position pos = new Position(i, j, layer);

                    if (LevelEditorController.Instance.GetTileWithPosition(pos) != null &&
                        Vector3.Distance(worldPosition, LevelEditorController.Instance.GetWorldCoordsForPosition(pos).position) < checkSize + itemMinSize)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Builds item data at the spline point facing along the tangent, has EnvironmentManager spawn
    /// it, then offsets and rotates the spawned transform. Uses the scaleMultiplier from the
    /// ValidPosition call that just accepted this point.
    /// </summary>
    private void CreateEvironmentItem(
        LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData splineData,
        LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData.EnvironmentPrefabData prefabData,
        Vector3 worldPosition,
        Vector3 tangent)
    {
        bool overrideEnvironmentRotationOffsetMinMaxYaxisIncrease = prefabData.overrideEnvironmentRotationOffsetMinMaxYaxisIncrease;
        Vector2 defaultEnvironmentRotationOffsetMinMaxYaxisIncrease = splineData.defaultEnvironmentRotationOffsetMinMaxYaxisIncrease;
        Vector2 rotationOffsetMinMaxYaxisIncrease = prefabData.rotationOffsetMinMaxYaxisIncrease;

        bool overrideEnvironmentPositionOffsetMinMaxXaxis = prefabData.overrideEnvironmentPositionOffsetMinMaxXaxis;
        Vector2 defaultEnvironmentPositionOffsetMinMaxXaxis = splineData.defaultEnvironmentPositionOffsetMinMaxXaxis;
        Vector2 positionOffsetMinMaxXaxis = prefabData.positionOffsetMinMaxXaxis;

        bool overrideEnvironmentPositionOffsetMinMaxYaxis = prefabData.overrideEnvironmentPositionOffsetMinMaxYaxis;
        Vector2 defaultEnvironmentPositionOffsetMinMaxYaxis = splineData.defaultEnvironmentPositionOffsetMinMaxYaxis;
        Vector2 positionOffsetMinMaxYaxis = prefabData.positionOffsetMinMaxYaxis;

        // Each axis uses the prefab's offset range when its override flag is set, else the
        // spline's default range.
        float randXAxis = overrideEnvironmentPositionOffsetMinMaxXaxis ? GetRandNumber(positionOffsetMinMaxXaxis) : GetRandNumber(defaultEnvironmentPositionOffsetMinMaxXaxis);
        float randYAxis = overrideEnvironmentPositionOffsetMinMaxYaxis ? GetRandNumber(positionOffsetMinMaxYaxis) : GetRandNumber(defaultEnvironmentPositionOffsetMinMaxYaxis);
        // inverseSplineOffset flips X, e.g. a roll of 0.8 becomes -0.8; the same flag is passed
        // when assistant splines are created.
        Vector3 offset = new Vector3(LevelEditorEnvironmentConfig.Instance.inverseSplineOffset ? (-1 * randXAxis) : (randXAxis), randYAxis, 0);

        // With globalPrefabXOffset off only the Y offset is applied.
        if (!LevelEditorEnvironmentConfig.Instance.globalPrefabXOffset)
        {
            offset.x = 0;
        }

        Quaternion rotation = Quaternion.LookRotation(tangent);

        // Example: default multiplier 0.5 and rolled 1.2 scale the prefab by 0.6, and 0.6 is also
        // stored for later radius checks.
        Vector3 scale = EnvironmentManager.Instance.GetEnvironmentPrefabData(prefabData.environmentPrefab).defaultScale * scaleMultiplier * splineData.defaultEnvironmentScaleMultiplier;


        EnvironmentItemData environmentItemData = new EnvironmentItemData(
            prefabData.environmentPrefab,
            worldPosition,
            scale,
            scaleMultiplier * splineData.defaultEnvironmentScaleMultiplier,
            rotation);

        EnvironmentItem newItem = EnvironmentManager.Instance.CreateEnvironmentItem(environmentItemData);

        // Moves the item in its own local space as spawned, so X is relative to the item's facing
        // rather than the world axes.
        newItem.transform.Translate(offset, Space.Self);

        // rotateByAngle discards the tangent facing and keeps only a Y turn in steps of the
        // spline's angle; otherwise the spawn rotation is combined with the prefab's default
        // rotation and a random Y turn.
        if (splineData.rotateByAngle)
        {
            newItem.transform.rotation = Quaternion.identity * Quaternion.Euler(0, AngleRotation(splineData), 0);
        }
        else
        {
            newItem.transform.rotation = newItem.transform.rotation
                * Quaternion.Euler(EnvironmentManager.Instance.GetEnvironmentPrefabData(prefabData.environmentPrefab).defaultRotation.eulerAngles)
                * Quaternion.Euler(new Vector3(0, GetRandNumber(overrideEnvironmentRotationOffsetMinMaxYaxisIncrease ? rotationOffsetMinMaxYaxisIncrease : defaultEnvironmentRotationOffsetMinMaxYaxisIncrease), 0));
        }

        // Tells GenerateEnvironment to draw a new prefab, and refreshes the item list that
        // ValidPosition reads for the next candidate.
        createdSelected = true;
        UpdateEnvironmentData();
    }


    /// <summary>
    /// Example: angle 90 gives numFactor 4; the integer Random.Range excludes its upper bound,
    /// hence the +1, so the result is 0, 90, 180, 270 or 360 with a random sign.
    /// </summary>
    private float AngleRotation(LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData splineData)
    {
        int numFactor = (int)(360 / splineData.angle);
        float angle = UnityEngine.Random.Range(0, (numFactor + 1)) * splineData.angle * (UnityEngine.Random.Range(0, 2) > 0 ? 1 : -1);
        return angle;
    }

    /// <summary>
    /// Float Random.Range, so both ends are inclusive; x is the minimum and y the maximum.
    /// </summary>
    float GetRandNumber(Vector2 minMax)
    {
        return UnityEngine.Random.Range(minMax.x, minMax.y);
    }

    /// <summary>
    /// Also clears the level editor's environment name, while data.levelEnvironmentName is kept.
    /// </summary>
    IEnumerator RemoveAllEnvironmentItem()
    {
        LevelEditorController.Instance.EnvironmentName = null;
        EnvironmentManager.Instance.RemoveAllEnvironmentItem();
        yield return null;
    }

    /// <summary>
    /// Rejection sampling: draws a random entry and a number in [0,1] and keeps the entry when its
    /// weight is at least that number, so weight 0.3 passes about 30% of draws and 1 always passes.
    /// An entry repeating the last pick is accepted only when every other entry shares its prefab
    /// or has no positive weight.
    /// </summary>
    private LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData.EnvironmentPrefabData GetRandomPrefabData(List<LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData.EnvironmentPrefabData> prefabDataList)
    {
        LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData.EnvironmentPrefabData selectedData = null;
        while (selectedData == null)
        {
            float random = UnityEngine.Random.Range(0f, 1f);
            LevelEditorEnvironmentConfig.ThemeData.EnvironmentSplineData.EnvironmentPrefabData data = prefabDataList[UnityEngine.Random.Range(0, prefabDataList.Count)];

            if (data.weight >= random && (data.environmentPrefab != lastGeneratedPrefabDataType || prefabDataList.TrueForAll(p => p.environmentPrefab == data.environmentPrefab || p.weight <= 0)))
            {
                lastGeneratedPrefabDataType = data.environmentPrefab;
                selectedData = data;
            }
        }

        return selectedData;
    }

    /// <summary>
    /// Refreshes item data, names the file when saving as or when no name exists, records the
    /// current assistant spline and main clone names, then serializes and writes it; the result is
    /// FileManager's success flag. Save-as derives the name from the level name each time.
    /// </summary>
    bool SaveEnvironment(bool saveAs = false)
    {
        UpdateEnvironmentData();
        if (saveAs || this.data.levelEnvironmentName == null)
        {
            this.data.levelEnvironmentName = GenerateName();
        }

        LevelEditorController.Instance.EnvironmentName = data.levelEnvironmentName;

        data.levelEnvironmentData.assistantSplines = LevelEditorCurvyController.Instance.SaveAssistantGameSplines();
        data.levelEnvironmentData.mainSplineClones = LevelEditorCurvyController.Instance.SaveMainSplineClones();

        return FileManager.Save(data.levelEnvironmentName, GameSplineData.Serialize(data.levelEnvironmentData), FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.EnvironmentSave, true);
    }

    void UpdateEnvironmentData()
    {
        data.levelEnvironmentData = EnvironmentManager.Instance.UpdateEnvironmentData();
    }

    #region Base

    /// <summary>
    /// Subscribes here so a level load reloads its environment and editor actions reach this
    /// controller.
    /// </summary>
    private void Awake()
    {
        instance = this;
        LevelEditorController.Instance.onLevelLoadedEvent += OnLevelLoadedEvent;
        LevelEditorInputManager.Instance.onEditorActionActivated += OnEditorActionActivated;
    }


    /// <summary>
    /// A level without an environment name passes null, which only clears the scene.
    /// </summary>
    private void OnLevelLoadedEvent(Level level)
    {
        data.levelEnvironmentName = level.LevelData.environmentName;
        StartCoroutine(LoadEnvironment(level.LevelData.environmentName));
    }

    /// <summary>
    /// Each generate step starts its own coroutine; they must be triggered as main splines,
    /// assistant splines, then environment for GenerateEnvironment to find matching layers.
    /// </summary>
    private void OnEditorActionActivated(LevelEditorActionType levelEditorActionType)
    {
        if (levelEditorActionType == LevelEditorActionType.GenerateEnvironmentAlternativeMainSpline)
        {
            StartCoroutine(GenerateMainAssistantSplines());
        }
        if (levelEditorActionType == LevelEditorActionType.GenerateEnvironmentAssistantSpline)
        {
            StartCoroutine(GenerateAssistantGameSplines());
        }
        if (levelEditorActionType == LevelEditorActionType.GenerateEnvironment)
        {
            StartCoroutine(GenerateEnvironment());
        }
        if (levelEditorActionType == LevelEditorActionType.SaveEnvironment)
        {
            if (SaveEnvironment())
            {

                // Shown only when the file write reports success.
                LevelEditorMainGuiController.Instance.ShowWarning("Environment [" + data.levelEnvironmentName + "] saved!");
            }
        }

        if (levelEditorActionType == LevelEditorActionType.SaveAsEnvironment)
        {
            if (SaveEnvironment(true))
            {
                LevelEditorMainGuiController.Instance.ShowWarning("Environment [" + data.levelEnvironmentName + "] saved!");
            }
        }

        if (levelEditorActionType == LevelEditorActionType.ClearAllEnvironment)
        {
            StartCoroutine(RemoveAllEnvironmentItem());
        }
    }
    #endregion


    #region Help
    /// <summary>
    /// Example: level name Level3 gives Environment_Level3.
    /// </summary>
    private string GenerateName()
    {
        return "Environment_" + LevelEditorController.Instance.LevelName;
    }
    #endregion

    /// <summary>
    /// Starts true so the first sample of a run draws a prefab; CreateEvironmentItem sets it and
    /// GenerateEnvironment clears it after drawing.
    /// </summary>
    private bool createdSelected = true;

    #region Classes

    /// <summary>
    /// Serializable so Unity can serialize the public data field and show it in the inspector.
    /// </summary>
    [Serializable]
    public class EnvironmentControllerData
    {
        public int assistantLayer;
        public string levelEnvironmentName;
        public LevelEnvironmentData levelEnvironmentData;

        public List<GameSpline> mainAssistantSplines;
        public List<Splines> assistantSplinesLayers;
    }

    /// <summary>
    /// One layer's assistant splines, indexed like the theme's spline data list; the constructor
    /// stores the given list itself, not a copy.
    /// </summary>
    [Serializable]
    public class Splines
    {
        public List<GameSpline> assistantSplines;

        public Splines(List<GameSpline> assistantSplines)
        {
            this.assistantSplines = assistantSplines;
        }
    }
    #endregion

}
