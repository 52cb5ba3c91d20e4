/*
 * Runs the level editor as a scene singleton that owns one LevelEditorData: the level name, its
 * LevelData, and a 2D and a 3D Level view built from that data. Edits change the LevelData, and
 * the views are then cleared and rebuilt by the private LoadLevel coroutine. Tile edits and
 * inserts record an undo snapshot in memory. Saves go through SerializedLevelDataManager to the
 * resources directory, to a game-directory backup, or to memory slots for undo, redo and refresh.
 * Start raises the opened event, which builds both views, and every LoadLevel(string) ends with
 * the loaded event, which resets the layer and records an undo point.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelEditorController : MonoBehaviour
{
    /// <summary>
    /// Each event starts with an empty delegate, so it can be invoked without a null check even
    /// when nothing has subscribed.
    /// </summary>
    public System.Action onLevelEditorOpenedEvent = delegate { };
    public System.Action onLevelEditorClosedEvent = delegate { };
    public System.Action<Level> onLevelLoadedEvent = delegate { };
    public System.Action<Level> onLevelRefreshedEvent = delegate { };
    public System.Action<string> onLevelSavedEvent = delegate { };
    public System.Action<int> onChangedLayerEvent = delegate { };
    public System.Action<ThemeId> onChangedThemeEvent = delegate { };
    public System.Action<LevelEditorData> onChangedLevelEditorData = delegate { };

    /// <summary>
    /// This is a struct, so every handler of onChangedLevelEditorData receives a copy, and changes
    /// a handler makes never reach the controller's own field.
    /// </summary>
    public struct LevelEditorData
    {
        public string levelName;
        public LevelData levelData;
        public Level level2D;
        public Level level3D;
        public bool beautify;
        public bool levelPrefabsInitialized;
        public int actualLayer;

        /// <summary>
        /// Sets the name and resets the editing state to layer 0 with beautify on. The overload
        /// below does the same but keeps the current name.
        /// </summary>
        public void Init(string levelName)
        {
            this.levelName = levelName;
            this.actualLayer = 0;
            this.beautify = true;
        }

        public void Init()
        {
            this.actualLayer = 0;
            this.beautify = true;
        }

        /// <summary>
        /// Called by the public SaveLevel before writing, so the stored minHeight matches the 2D
        /// view at save time.
        /// </summary>
        public void UpdateLevelData()
        {
            levelData.minHeight = GetLevelMinHeight();
        }

        public int GetLevelMinHeight()
        {
            return level2D.GetLevelMinHeight();
        }

        /// <summary>
        /// Counts every tile in the 2D view whose pickup type is anything other than Empty.
        /// </summary>
        public int GetPickUpNumber()
        {
            int counter = 0;

            foreach (KeyValuePair<Position, Tile> tile in level2D.Tiles)
            {
                if(tile.Value.data.pickupData.type != PickupType.Empty)
                {
                    counter++;
                }
            }

            return counter;
        }

        /// <summary>
        /// The running maximum starts at 0, so a layer with no tiles, or with only negative
        /// indices, yields 0. For indices 0, 3 and 7 on this layer, the result is 7.
        /// </summary>
        public int GetLevelMaxIndex(int layer)
        {
            int maxIndex=0;

            foreach (KeyValuePair<Position, Tile> tile in level2D.Tiles)
            {
                if (tile.Value.data.position.index > maxIndex && tile.Value.data.position.layer == layer)
                {
                    maxIndex = tile.Value.data.position.index;
                }
            }

            return maxIndex;
        }

        public int GetLevelMaxIndex()
        {
            return level2D.GetLevelMaxIndex();
        }

        /// <summary>
        /// Looks only at tiles in column index, across all layers. It has the same 0 floor as
        /// above.
        /// </summary>
        public int GetLevelMaxHeight(int index)
        {
            int maxHeight = 0;

            foreach (KeyValuePair<Position, Tile> tile in level2D.Tiles)
            {
                if (tile.Value.data.position.height > maxHeight && tile.Value.data.position.index == index)
                {
                    maxHeight = tile.Value.data.position.height;
                }
            }

            return maxHeight;
        }

        public int GetLevelMaxHeight()
        {
            int maxHeight = 0;

            foreach (KeyValuePair<Position, Tile> tile in level2D.Tiles)
            {
                if (tile.Value.data.position.height > maxHeight)
                {
                    maxHeight = tile.Value.data.position.height;
                }
            }

            return maxHeight;
        }

        public int GetLevelMaxLayer()
        {
            int maxLayer=0;

            foreach (KeyValuePair<Position, Tile> tile in level2D.Tiles)
            {
                if (tile.Value.data.position.layer > maxLayer)
                {
                    maxLayer = tile.Value.data.position.layer;
                }
            }

            return maxLayer;
        }
    }

    public Level levelPrefab;

    /// <summary>
    /// The field is set in Awake. Before Awake runs, the getter falls back to a scene search.
    /// </summary>
    private static LevelEditorController instance;
    public static LevelEditorController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelEditorController>();
            }

            return instance;
        }
    }

    /// <summary>
    /// This struct field is always changed in place through data.x; copying it to a local first
    /// would leave the controller's state unchanged.
    /// </summary>
    private LevelEditorData data;
    public int ActualLayer
    {
        get
        {
            return data.actualLayer;
        }
    }

    public string LevelName
    {
        get
        {
            return data.levelName;
        }
    }

    public ThemeId ThemeID
    {
        get
        {
            return data.levelData.themeId;
        }
    }

    public string EnvironmentName
    {
        get
        {
            return data.levelData.environmentName;
        }
        set
        {
            data.levelData.environmentName = value;
        }
    }

    /// <summary>
    /// Setting the flag also clears and rebuilds the 2D view.
    /// </summary>
    public bool IsBeautify
    {
        get {
            return data.beautify;
        }
        set {
            data.beautify = value;

            StartCoroutine(RefreshLevel(EditorType.Editor2D));
        }
    }

    /// <summary>
    /// Returns the highest index on the layer, not a tile count. Tiles at indices 0 to 5 give 5.
    /// </summary>
    public int GetLevelLength(int layer)
    {
        return data.GetLevelMaxIndex(layer);
    }

    public int GetLevelMinHeight()
    {
        return data.GetLevelMinHeight();
    }

    public int GetLevelMaxHeight(int index)
    {
        return data.GetLevelMaxHeight(index);
    }

    public int GetLevelMaxLayer()
    {
        return data.GetLevelMaxLayer();
    }

    /// <summary>
    /// If the 3D view still holds tiles, the current level is written under its current name before
    /// the views are cleared. The fresh LevelData is then handed to both views. Raising the loaded
    /// event resets the layer and records the first undo point.
    /// </summary>
    public void CreateLevel(string levelName)
    {
        if (data.level3D.TileCount > 0)
        {
            SaveLevel(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave);
        }

        this.ClearEditorView(EditorType.Editor2D);
        this.ClearEditorView(EditorType.Editor3D);

        data.levelData = new LevelData();
        data.level2D.SetLevelData(data.levelData);
        data.level3D.SetLevelData(data.levelData);
        data.levelName = levelName;

        this.onLevelLoadedEvent(data.level3D);
    }

    /// <summary>
    /// Writes a game-directory backup of the data as it is now, then saves to the resources
    /// directory. The event and the on-screen message happen only if that save succeeds.
    /// </summary>
    public bool SaveLevel(bool overrideFile = false)
    {
        data.UpdateLevelData();
        CreateLevelBackup();

        if (SaveLevel(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave, overrideFile))
        {
            onLevelSavedEvent(data.levelName);
            LevelEditorMainGuiController.Instance.ShowWarning("Level [" + data.levelName + "] saved!");

            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The name is switched before saving and stays switched even if the save fails, whereas
    /// RenameLevel restores the old name on failure.
    /// </summary>
    public bool SaveAsLevel(string newLevelName)
    {
        CreateLevelBackup();

        data.levelName = newLevelName;

        if (SaveLevel(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave))
        {
            onLevelSavedEvent(data.levelName);
            LevelEditorMainGuiController.Instance.ShowWarning("Level [" + data.levelName + "] saved!");

            return true;
        }

        return false;
    }

    /// <summary>
    /// Backs up the currently open level first, then deletes the named entry, which may be a
    /// different level.
    /// </summary>
    public bool RemoveLevel(string levelName, FileManager.DirectoryType directoryType, FileManager.FileType fileType)
    {
        CreateLevelBackup();

        return SerializedLevelDataManager.RemoveLevelData(levelName, directoryType, fileType);
    }

    /// <summary>
    /// Saves under the new name first and deletes the old entry only after that save succeeds. On
    /// failure the old name is restored, so the editor keeps pointing at the file that still
    /// exists.
    /// </summary>
    public bool RenameLevel(string newLevelName)
    {
        CreateLevelBackup();

        string oldLevelName = data.levelName;
        data.levelName = newLevelName;

        bool success = SaveLevel(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave);

        if (success)
        {
            RemoveLevel(oldLevelName, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave);

            return success;
        }

        data.levelName = oldLevelName;

        return success;
    }

    /// <summary>
    /// Packs the test settings into a Hashtable under the key "LevelEditorTestData" and loads the
    /// in-game scene. OnLevelDataSet reads that same key, so the two strings must stay identical.
    /// </summary>
    public void TestLevel()
    {
        Hashtable levelEditorLevelData = new Hashtable();

        LevelEditorTestData levelEditorTestData = new LevelEditorTestData();
        levelEditorTestData.levelName = data.levelName;
        levelEditorTestData.themeId = data.levelData.themeId;
        levelEditorTestData.overrideStartPosition = false;

        levelEditorLevelData.Add("LevelEditorTestData", levelEditorTestData);

        SceneLoader.LoadLevel((int)Scenes.Ingame, true, levelEditorLevelData);
    }

    /// <summary>
    /// Same as TestLevel, but tells the game to start at the given position, and optionally in
    /// endless mode.
    /// </summary>
    public void TestLevelToSelectedPosition(Position startPosition, bool endless=false)
    {
        Hashtable levelEditorLevelData = new Hashtable();

        LevelEditorTestData levelEditorTestData = new LevelEditorTestData();
        levelEditorTestData.levelName = data.levelName;
        levelEditorTestData.themeId = data.levelData.themeId;
        levelEditorTestData.overrideStartPosition = true;
        levelEditorTestData.startPosition = startPosition;
        levelEditorTestData.endless = endless;

        levelEditorLevelData.Add("LevelEditorTestData", levelEditorTestData);

        SceneLoader.LoadLevel((int)Scenes.Ingame, true, levelEditorLevelData);
    }

    /// <summary>
    /// Reloads both views from the in-memory undo slot stored under the current level name. It does
    /// not raise the loaded event, so the layer and undo point are left as they are.
    /// </summary>
    public void Undo()
    {
        if (ExistsUndoBackup())
        {
            StartCoroutine(LoadLevel(EditorType.All, FileManager.DirectoryType.Memory, FileManager.FileType.LevelMemoryUndoSave));
        }
    }

    public bool ExistsUndoBackup()
    {
        return FileManager.ExistsLavelSaveInMemory(data.levelName, FileManager.FileType.LevelMemoryUndoSave);
    }

    public void Redo()
    {
        if (ExistsRedoBackup())
        {
            StartCoroutine(LoadLevel(EditorType.All, FileManager.DirectoryType.Memory, FileManager.FileType.LevelMemoryRedoSave));
        }
    }

    public bool ExistsRedoBackup()
    {
        return FileManager.ExistsLavelSaveInMemory(data.levelName, FileManager.FileType.LevelMemoryRedoSave);
    }

    /// <summary>
    /// Inserts on the current layer only, then snapshots the result for undo.
    /// </summary>
    public void Insert(int fromIndex, int insertValue)
    {
        data.levelData.Insert(fromIndex, data.actualLayer, insertValue);
        CreateUndoPoint();
    }

    /// <summary>
    /// The name must be set before LoadLevel, because the EditorType.All branch reads the file
    /// through data.levelName. The loaded event is raised only after both views finish building.
    /// </summary>
    public IEnumerator LoadLevel(string levelName)
    {
        data.Init(levelName);

        yield return StartCoroutine(LoadLevel(EditorType.All, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave));

        this.onLevelLoadedEvent(data.level3D);
    }

    public IEnumerator LoadBackupLevel(string levelName)
    {
        data.Init(levelName);

        yield return StartCoroutine(LoadLevel(EditorType.All, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelBackupSave));

        this.onLevelLoadedEvent(data.level3D);
    }

    /// <summary>
    /// Notifies listeners, then overwrites the memory undo slot for this level name with the
    /// current data.
    /// </summary>
    public bool CreateUndoPoint()
    {
        onChangedLevelEditorData(data);

        return SaveLevel(FileManager.DirectoryType.Memory, FileManager.FileType.LevelMemoryUndoSave);
    }

    public bool CreateLevelBackup()
    {
        return SaveLevel(FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelBackupSave);
    }

    /// <summary>
    /// The file type's own name serves as the file name, and overwrite is on, so there is a single
    /// clipboard entry that each copy replaces.
    /// </summary>
    public bool SaveLevelDataToClipboard(LevelData clipboardLevelData)
    {
        return SerializedLevelDataManager.SaveLevelData(FileManager.FileType.LevelClipboardSave.ToString(), clipboardLevelData, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelClipboardSave, true);
    }

    public LevelData LoadLevelDataInClipboard()
    {
        return SerializedLevelDataManager.LoadLevelData(FileManager.FileType.LevelClipboardSave.ToString(), FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelClipboardSave);
    }

    /// <summary>
    /// For a single view, this rebuilds from the LevelData already held. Only EditorType.All reads
    /// a file, passes the result to both views, and then recurses once for each view.
    /// </summary>
    private IEnumerator LoadLevel(EditorType editorType, FileManager.DirectoryType directoryType, FileManager.FileType fileType, bool clearBeforeLoad = true)
    {
        if(clearBeforeLoad)
        {
            ClearEditorView(editorType);
        }

        // Waits one frame between clearing the old objects and building the new ones.
        yield return null;

        if (editorType == EditorType.Editor2D)
        {
            // The 2D view builds only the current layer. The 3D build below passes -1 and true in
            // place of a layer.
            yield return StartCoroutine(data.level2D.BuildLevel(data.actualLayer, false));
            this.Beautify();

            yield break;
        }

        if (editorType == EditorType.Editor3D)
        {
            yield return StartCoroutine(data.level3D.BuildLevel(-1, true));
            data.level3D.Beautify();

            yield break;
        }

        if (editorType == EditorType.All)
        {
            data.levelData  = SerializedLevelDataManager.LoadLevelData(data.levelName, directoryType, fileType);

            data.level2D.SetLevelData(data.levelData);
            data.level3D.SetLevelData(data.levelData);

            // The 2D build is started without waiting, so it runs alongside the 3D build. This
            // coroutine finishes when the 3D build finishes.
            StartCoroutine(LoadLevel(EditorType.Editor2D, directoryType, fileType, true));
            yield return StartCoroutine(LoadLevel(EditorType.Editor3D, directoryType, fileType, true));
        }
    }

    /// <summary>
    /// Every save variant goes through here under data.levelName. Only the directory and file type
    /// change where the data goes.
    /// </summary>
    private bool SaveLevel(FileManager.DirectoryType directoryType, FileManager.FileType fileType, bool overrideFile = false)
    {
        return SerializedLevelDataManager.SaveLevelData(data.levelName, data.levelData, directoryType, fileType, overrideFile);
    }

    /// <summary>
    /// Each selected position gets a copy of the ghost tile. Reusing one clone is fine because
    /// CreateTile clones again before storing it.
    /// </summary>
    public void CreateTiles(LinkedList<TileData> selectedTileDataList, TileData ghostTileData)
    {
        TileData tileData = ghostTileData.CreateClone();

        foreach (TileData selectedTileData in selectedTileDataList)
        {
            tileData.position = selectedTileData.position;
            CreateTile(tileData);
        }

        data.level3D.Beautify();
        CreateUndoPoint();
    }

    public void CreateTiles(LinkedList<TileData> tileDataList)
    {
        foreach (TileData tileData in tileDataList)
        {
            CreateTile(tileData);
        }

        data.level3D.Beautify();
        CreateUndoPoint();
    }

    /// <summary>
    /// With deleteColumn set, every height below each selected tile in the same column and layer is
    /// removed as well. A tile at height 3 clears heights 3, 2, 1 and 0.
    /// </summary>
    public void DeleteTiles(LinkedList<TileData> selectedTileDataList, bool deleteColumn = false)
    {
        foreach (TileData selectedTileData in selectedTileDataList)
        {
            DeleteTileAtPosition(selectedTileData.position);

            if(deleteColumn)
            {
                for(int h= selectedTileData.position.height - 1; h>=0;h--)
                {
                    DeleteTileAtPosition(new Position(selectedTileData.position.index,h,selectedTileData.position.layer));
                }
            }
        }

        data.level3D.Beautify();
        CreateUndoPoint();
    }

    public Level.WorldCoords GetWorldCoordsForPosition(Position position)
    {
        return data.level3D.GetWorldCoordsForPosition(position);
    }

    public Tile GetTileWithPosition(Position position)
    {
        return data.level2D.GetTile(position);
    }

    public TileData GetTileDataWithPosition(Position position)
    {
        return data.levelData.GetTile(position);
    }

    /// <summary>
    /// There is no upper bound, so moving to an empty layer rebuilds an empty 2D view.
    /// </summary>
    public void NextLayer()
    {
        data.actualLayer++;
        StartCoroutine(ChangedLayer());
    }

    /// <summary>
    /// Clamps at 0, but the 2D view is still refreshed and the event is still raised.
    /// </summary>
    public void PreviousLayer()
    {
        if (data.actualLayer > 0)
        {
            data.actualLayer--;
        }

        StartCoroutine(ChangedLayer());
    }

    public void DeleteMaxLayer()
    {
        DeleteAllTileWithLayer(data.GetLevelMaxLayer());
    }

    /// <summary>
    /// Scans the 3D view's tiles but removes entries from levelData. The views are not rebuilt
    /// here.
    /// </summary>
    public void DeleteAllTileWithLayer(int layerIndex)
    {
        foreach (KeyValuePair<Position, Tile> tile in data.level3D.Tiles)
        {
            if (tile.Value.data.position.layer == layerIndex)
            {
                DeleteTileAtPosition(tile.Value.data.position);
            }
        }

        CreateUndoPoint();
    }

    /// <summary>
    /// Stores the theme, rebuilds only the 3D view, and notifies listeners right away, before that
    /// rebuild completes.
    /// </summary>
    public void SetTheme(ThemeId theme)
    {
        data.levelData.themeId = theme;
        StartCoroutine(Refresh3DLevel());

        onChangedThemeEvent(theme);
    }

    /// <summary>
    /// Replaces or adds the spline for the layer. No undo point is recorded.
    /// </summary>
    public void SetSplineToLevel(int layer, string splineName)
    {
        if (data.levelData.splinesForLayer.ContainsKey(layer))
        {
            data.levelData.splinesForLayer[layer] = new SplineData(splineName);
        }
        else
        {
            data.levelData.splinesForLayer.Add(layer, new SplineData(splineName));
        }
    }

    public IEnumerator Refresh3DLevel()
    {
        yield return StartCoroutine(RefreshLevel(EditorType.Editor3D));
        onLevelRefreshedEvent(data.level3D);
    }

    public void Beautify()
    {
    }

    /// <summary>
    /// Pushes a copy of the current state to listeners without changing anything.
    /// </summary>
    public void RefreshData()
    {
        onChangedLevelEditorData(data);
    }

    /// <summary>
    /// Subscribes the internal handlers before Start raises the opened event, so level prefabs are
    /// created on that first call.
    /// </summary>
    private void Awake()
    {
        instance = this;

        onLevelLoadedEvent += OnLevelLoadedEvent;
        onLevelEditorOpenedEvent += OnLevelEditorOpenedEvent;

        data.levelPrefabsInitialized = false;
    }

    private void Start()
    {
        onLevelEditorOpenedEvent();
    }

    /// <summary>
    /// Raises the closed event before unsubscribing the internal handlers.
    /// </summary>
    private void OnDestroy()
    {
        onLevelEditorClosedEvent();

        onLevelLoadedEvent -= OnLevelLoadedEvent;
        onLevelEditorOpenedEvent -= OnLevelEditorOpenedEvent;
    }

    /// <summary>
    /// Returns without doing anything unless the Hashtable carries the test data written by
    /// TestLevel.
    /// </summary>
    private void OnLevelDataSet(Hashtable data)
    {
        LevelEditorTestData levelEditorTestData = null;

        if (data.ContainsKey("LevelEditorTestData"))
        {
            levelEditorTestData = (LevelEditorTestData)data["LevelEditorTestData"];
        }
        else
        {
            return;
        }

        StartCoroutine(LoadLevelData(levelEditorTestData));
    }

    /// <summary>
    /// Polls once per second until CreateLevelPrefab has run, because loading needs both views to
    /// exist.
    /// </summary>
    private IEnumerator LoadLevelData(LevelEditorTestData editorTestData)
    {
        while(!data.levelPrefabsInitialized)
        {
            yield return new WaitForSeconds(1f);
        }

        yield return StartCoroutine(LoadLevel(editorTestData.levelName));
        SetTheme(editorTestData.themeId);
    }

    /// <summary>
    /// Moves the copy onto the current layer, whatever layer the source tile had, so input from
    /// another layer lands on the visible one.
    /// </summary>
    private void CreateTile(TileData ghostTileData)
    {
        TileData tileData = ghostTileData.CreateClone();

        tileData.position = new Position(tileData.position.index, tileData.position.height, data.actualLayer);
        data.levelData.CreateTile(tileData);
    }

    private void DeleteTileAtPosition(Position position)
    {
        data.levelData.RemoveTileAtPosition(position);
    }

    /// <summary>
    /// The rebuild runs only if the memory refresh save succeeds. The change event is raised either
    /// way.
    /// </summary>
    private IEnumerator RefreshLevel(EditorType type)
    {
        if(SaveLevel(FileManager.DirectoryType.Memory, FileManager.FileType.LevelMemoryRefreshSave))
        {
            yield return StartCoroutine(
                LoadLevel(type, FileManager.DirectoryType.Memory, FileManager.FileType.LevelMemoryRefreshSave));
        }

        onChangedLevelEditorData(data);
    }

    /// <summary>
    /// The layer event is raised after the 2D view shows the new layer.
    /// </summary>
    private IEnumerator ChangedLayer()
    {
        yield return StartCoroutine(RefreshLevel(EditorType.Editor2D));

        onChangedLayerEvent(data.actualLayer);
    }

    /// <summary>
    /// Creates the 2D and 3D views from the same prefab. The 2D view uses Prefab2DDatabase tile
    /// sizes, and the 3D view uses the level config sizes and a theme-based provider.
    /// </summary>
    private void CreateLevelPrefab()
    {
        Level level2D = Instantiate(levelPrefab);
        data.levelData = new LevelData();

        // The 2D view's local transform is reset to zero, while the 3D view below is only
        // reparented.
        BetterSetParent.SetParentAndZero(level2D.gameObject.transform, Level2DEditorController.Instance.levelRoot.transform);
        level2D.gameObject.name = "Level 2D";
        data.level2D = level2D;

        level2D.transform.localScale = Vector3.one;
        level2D.Initialize(
            data.levelData.themeId, 
            new Tile2DPrefabProvider(), 
            Prefab2DDatabase.Instance.tileWidth, 
            Prefab2DDatabase.Instance.tileHeight, 
            Prefab2DDatabase.Instance.smallHeight,
            true);
        level2D.SetLevelData(data.levelData);

        Level level3D = Instantiate(levelPrefab);
        level3D.gameObject.transform.SetParent(Level3DEditorController.Instance.levelRoot.transform);
        level3D.gameObject.name = "Level 3D";

        data.level3D = level3D;

        level3D.transform.localScale = Vector3.one;
        level3D.Initialize(
            data.levelData.themeId, 
            new Tile3DPrefabProvider(data.levelData.themeId), 
            ConfigDatabase.Instance.levelConfig.tileWidth,
            ConfigDatabase.Instance.levelConfig.tileHeight,
            ConfigDatabase.Instance.levelConfig.smallHeight,
            true);
        level3D.SetLevelData(data.levelData);

        // LoadLevelData waits on this flag.
        data.levelPrefabsInitialized = true;

        // The environment is always started with the Laboratory theme, regardless of the level's
        // theme.
        EnvironmentManager.Instance.Initialize(true, ThemeId.Laboratory, 0, null);
    }

    private void OnLevelEditorOpenedEvent()
    {
        CreateLevelPrefab();
    }

    /// <summary>
    /// Runs after every LoadLevel(string) and CreateLevel. It keeps the name, resets to layer 0
    /// with beautify on, and saves the first undo snapshot.
    /// </summary>
    private void OnLevelLoadedEvent(Level level)
    {
        data.Init();
        CreateUndoPoint();
    }

    /// <summary>
    /// Each view is skipped if it was never created. EditorType.All clears both by recursing.
    /// </summary>
    private void ClearEditorView(EditorType editorType)
    {
        if (editorType == EditorType.Editor2D && data.level2D != null)
        {
            data.level2D.DestroyGameObjects();

            return;
        }

        if (editorType == EditorType.Editor3D && data.level3D != null)
        {
            data.level3D.DestroyGameObjects();

            return;
        }

        if (editorType == EditorType.All)
        {
            ClearEditorView(EditorType.Editor2D);
            ClearEditorView(EditorType.Editor3D);
            
            return;
        }
    }

    private enum EditorType
    {
        All,
        Editor2D,
        Editor3D
    }
}
