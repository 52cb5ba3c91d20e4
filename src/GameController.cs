/*
 * Runs one in-game session: it reads a scene-data Hashtable to pick a mode (normal stage, daily
 * challenge, tutorial, endless or editor test), then builds music, level, ball, camera, stats and
 * start machine in that order and moves GameState forward as input and gameplay calls arrive. Each
 * transition is broadcast through the public Action fields so other components can react. A
 * restart stays in the same scene: FastRestart tears down listeners and the ball, feeds a new
 * table through OnLevelDataSet, reverts the level and reruns Initialize with isRestarted true.
 * Leaving the session goes through SceneLoader with a Hashtable telling the next scene what to
 * open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using ALLETOR.GuiManager;
using UnityEngine;

public class GameController : MonoBehaviour, IInputListener, IBeatListener {
    /// <summary>
    /// Keys of the scene-data Hashtable; OnLevelDataSet looks each one up, and RestartGame,
    /// NextLevel and ReturnToEditor write them for the next load.
    /// </summary>
    public const string StageData = "stageData";
    public const string EndlessData = "endlessData";
    public const string DailyChallengeData = "dailyChallenge";
    public const string TutorialData = "tutorialData";
    public const string RestartedData = "restarted";
    public const string PersistentLevelData = "persistentLevel";
    public const string LevelEditorTestData = "LevelEditorTestData";
    public const string CheckpointData = "checkpointData";

    /// <summary>
    /// Tempo passed to the BeatTimeline in InitMusic, so every beat callback this class receives is
    /// paced by it.
    /// </summary>
    public static float BPM = 177;

    /// <summary>
    /// Prefabs; Awake and Initialize instantiate them as children of this object and keep the
    /// copies in the hidden fields below.
    /// </summary>
    public ConfigDatabase configDatabasePrefab;
    public SectionDatabase sectionDatabasePrefab;
    public AccesoriesDatabase accessoriesDatabasePrefab;
    public AudioEvents audioControllerPrefab;
    public QualityManager qualityManagerPrefab;
    public DailyEventController dailyEventControllerPrefab;
    public EndlessController endlessControllerPrefab;
    public TutorialController tutorialControllerPrefab;

    public BeatController beatController;
    public LevelController levelController;
    public BallController ballController;
    public GameInputController inputController;
    public CameraController cameraController;
    public PlayStatsController playStatsController;
    public StartMachineController startMachine;

    /// <summary>
    /// Runtime instances created from the prefabs above, so they are hidden from the inspector and
    /// are only valid after Awake or Initialize has made them.
    /// </summary>
    [HideInInspector]
    public SectionDatabase sectionDatabase;
    [HideInInspector]
    public AccesoriesDatabase accessoriesDatabase;
    [HideInInspector]
    public AudioEvents audioController;
    [HideInInspector]
    public QualityManager qualityManager;
    [HideInInspector]
    public DailyEventController dailyEventController;
    [HideInInspector]
    public EndlessController endlessController;
    [HideInInspector]
    public TutorialController tutorialController;

    /// <summary>
    /// Mode data: at most what OnLevelDataSet found in the table, and the Is… properties below are
    /// simply non-null checks on these fields.
    /// </summary>
    public StageData stageData;
    public DailyChallengeData dailyChallengeData;
    public TutorialData tutorialData;
    public LevelEditorTestData editorTestData;

    /// <summary>
    /// Set only from the presence of the restarted key; Initialize takes its own isRestarted
    /// parameter, which shadows this field.
    /// </summary>
    private bool isRestarted = false;
    /// <summary>
    /// Checkpoint stats carried over from RestartGame; when set, InitBall places the ball at its
    /// last checkpoint and InitStats resumes from it.
    /// </summary>
    private PlayStats checkpointData;
    /// <summary>
    /// Level object kept alive across a restart; when set, InitLevel reuses it instead of building
    /// a new one.
    /// </summary>
    private Level persistentLevel;

    public bool IsNormalStage {
        get {
            return stageData != null;
        }
    }

    public bool IsDailyChallenge {
        get {
            return dailyChallengeData != null;
        }
    }

    public bool IsTutorial {
        get {
            return tutorialData != null;
        }
    }

    public bool IsEditorTest {
        get {
            return editorTestData != null;
        }
    }

    public bool IsRestarted {
        get {
            return isRestarted;
        }
    }

    public PlayStats SavedCheckpointAfterRestart {
        get {
            return checkpointData;
        }
    }

    public PlayStats PlayStats {
        get {
            return playStatsController.playStats;
        }
    }

    public ThemeId overrideTheme;
    public string defaultLevelName;
    /// <summary>
    /// Unlike the other mode data this is private, and InitLevel checks it before the others, so
    /// endless wins if several keys are present.
    /// </summary>
    private EndlessData endlessData;
    public bool IsEndless {
        get {
            return endlessData != null;
        }
    }

    [HideInInspector]
    public GameState state = GameState.Uninitialized;
    [HideInInspector]
    public MusicSelectState musicSelectState = MusicSelectState.Hidden;

    /// <summary>
    /// Static so the environment survives scene loads (it is marked DontDestroyOnLoad); both exit
    /// paths destroy it and reset this to null so the next session loads it again.
    /// </summary>
    private static EnvironmentManager environmentManager = null;

    private static GameController instance = null;
    public static GameController Instance {
        get {
            // Falls back to a scene search when accessed before Awake has run.
            if (instance == null) {
                instance = FindObjectOfType<GameController>();
            }
            return instance;
        }
    }

    private void Awake() {
        // In Unity, -1 leaves the frame rate to the platform default.
        Application.targetFrameRate = -1;
        instance = this;

        // The config database copy is not stored; only its creation as a child matters here.
        Instantiate(configDatabasePrefab, this.transform);
        accessoriesDatabase = Instantiate(accessoriesDatabasePrefab, this.transform);
        audioController = Instantiate(audioControllerPrefab, this.transform);
        qualityManager = Instantiate(qualityManagerPrefab, this.transform);

        inputController.AddInputListener(this);

        cameraController.scene = Scenes.Ingame;

        // onInitialized starts as an empty lambda, so this subscription only adds logging.
        onInitialized += OnGameInitialized;
    }

    /// <summary>
    /// Every key absent from the table resets its field to null or false, so nothing from a
    /// previous session leaks into a restart; which fields end up non-null decides the mode for
    /// InitLevel and the rest of the class.
    /// </summary>
    private void OnLevelDataSet(Hashtable data) {
        if (data.ContainsKey(StageData)) {
            stageData = ((StageData)data[StageData]);
            // Remembers the stage as the last played one in the save.
            SaveManager.Instance.SetLastPlayedStage(stageData.levelPackNumber, stageData.levelNumber);
        } else {
            stageData = null;
        }

        if (data.ContainsKey(DailyChallengeData)) {
            dailyChallengeData = (DailyChallengeData)data[DailyChallengeData];
        } else {
            dailyChallengeData = null;
        }

        if (data.ContainsKey(TutorialData)) {
            tutorialData = (TutorialData)data[TutorialData];
        } else {
            tutorialData = null;
        }

        if (data.ContainsKey(LevelEditorTestData)) {
            editorTestData = (LevelEditorTestData)data[LevelEditorTestData];
        } else {
            editorTestData = null;
        }

        if (data.ContainsKey(RestartedData)) {
            isRestarted = true;
        } else {
            isRestarted = false;
        }

        if (data.ContainsKey(PersistentLevelData)) {
            persistentLevel = data[PersistentLevelData] as Level;
        } else {
            persistentLevel = null;
        }

        if (data.ContainsKey(CheckpointData)) {
            checkpointData = data[CheckpointData] as PlayStats;
        } else {
            checkpointData = null;
        }

        if (data.ContainsKey(EndlessData)) {
            endlessData = data[EndlessData] as EndlessData;
            // A test segment replaces the segment database's test list with a single path built
            // from it.
            if (endlessData.testSegment != null) {
                SegmentDatabase.Instance.test = new List<SegmentDatabase.SegmentPath>();
                SegmentDatabase.Instance.test.Add(new SegmentDatabase.SegmentPath(endlessData.testSegment));
            }
        } else {
            endlessData = null;
        }

        // Fires after all fields are set, so subscribers see the complete mode.
        onLevelDataSetEvent();
    }

    void Start() {
        StartCoroutine(Initialize());
    }

    /// <summary>
    /// Order matters: the level is awaited before InitBall because the ball reads its start
    /// position from the built level data, and state becomes Initialized only after all parts are
    /// set up, which is what DropDownBall, SkipIntroAnim and InputOccured check.
    /// </summary>
    IEnumerator Initialize(bool isRestarted = false) {

        yield return null;
        yield return null;

        // On a restart the controllers and LOD from the first run are reused, so they are created
        // only once per scene.
        if (!isRestarted) {
            PrefabDatabase.Instance.SetLodLevel(qualityManager.GetQuality().tileLOD);

            // Daily challenge and endless both need the daily and endless controllers, since both
            // generate levels through EndlessController.
            if (IsDailyChallenge || IsEndless) {
                dailyEventController = Instantiate(dailyEventControllerPrefab, this.transform);
                endlessController = Instantiate(endlessControllerPrefab, this.transform);
            }
            if (IsTutorial) {
                tutorialController = Instantiate(tutorialControllerPrefab, this.transform);
            }
        }

        InitMusic(isRestarted);
        yield return StartCoroutine(InitLevel(isRestarted));
        InitBall(isRestarted);
        InitCamera();
        InitStats(isRestarted);
        InitStartMachine(isRestarted);

        state = GameState.Initialized;
        onInitialized();

        // A restarted run skips the intro, which also drops the ball and moves state to
        // BallAppeared.
        if (isRestarted) {
            SkipIntroAnim();
        }

        // Start of the input grace period checked in InputOccured.
        startTimer = Time.time;
    }

    void InitStartMachine(bool isRestarted = false) {
        startMachine.Initialize(isRestarted);
    }

    /// <summary>
    /// A kept level from a restart is rebuilt in place and skips environment loading; otherwise the
    /// mode decides how the level is generated, endless first, then stage, daily challenge,
    /// tutorial, editor test and finally the default level name.
    /// </summary>
    IEnumerator InitLevel(bool isRestarted = false) {
        // This call to BuildLevel is not awaited, unlike the other branches.
        if (persistentLevel != null) {
            levelController.BuildLevel(persistentLevel, isRestarted);
            persistentLevel.LevelData.Prepare();
        } else {
            if (environmentManager == null) {
                environmentManager = Resources.Load<EnvironmentManager>("Environment Manager");
                environmentManager = Instantiate(environmentManager);
                DontDestroyOnLoad(environmentManager.gameObject);
				environmentManager.transform.position = Vector3.zero;
            }

            if (IsEndless) {

                EndlessController.Instance.Initialize(levelController, IsEndless, isRestarted);
                LevelData levelData = EndlessController.Instance.GenerateFirst(true);
                levelData.Prepare();
                Level.RuntimeSegment segment = new Level.RuntimeSegment();
                segment.start = levelData.tiles.GetLeftMost();
                segment.end = levelData.tiles.GetRightMost();
                yield return StartCoroutine(levelController.BuildLevel(levelData, ThemeId.Laboratory, isRestarted));
                segment.spline = levelController.level.Spline.CurvySpline;
                levelController.level.AddNewSegmentSpline(segment);
            } else if (IsNormalStage) {
                yield return StartCoroutine(levelController.BuildLevel(LevelData.CreateFromSave(stageData.levelResource), PrefabDatabase.Instance.levelPacks[stageData.levelPackNumber].theme, isRestarted));
            } else if (IsDailyChallenge) {

                bool success = true;

                // This serves as a default
                if (dailyChallengeData == null) {
                    dailyChallengeData = new DailyChallengeData(DateTime.Now, SegmentDatabase.Instance.weightEntries[6], 200, 10, DailyChallengeDifficulty.Hard);
                }

                // When the panel flag is set the stored seed is replaced by a random one, so each
                // run generates a different challenge.
                if (DailyChallengeControllerPanel.ignoreSeed) {
                    dailyChallengeData.seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
                }

                DailyChallengeSaveData saveData = null;

                EndlessController.Instance.Initialize(levelController, IsEndless, isRestarted);
                LevelData levelData = EndlessController.Instance.GenerateFirst(true);
                levelData.Prepare();
                Level.RuntimeSegment segment = new Level.RuntimeSegment();
                segment.start = levelData.tiles.GetLeftMost();
                segment.end = levelData.tiles.GetRightMost();
                yield return StartCoroutine(levelController.BuildLevel(levelData, ThemeId.Laboratory, isRestarted));
                segment.spline = levelController.level.Spline.CurvySpline;
                levelController.level.AddNewSegmentSpline(segment);

                // Any failure to load or parse the saved daily state is logged and the challenge
                // is built fresh instead; a null result from deserializing falls back the same
                // way.
                try {
                    string save = FileManager.Load(dailyChallengeData.GetDailyName(), FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.DailyLevelSave);
                    saveData = DailyChallengeSaveData.Deserialize(save);
                } catch (Exception e) {
                    Logger.LogException(e);
                    success = false;
                }

                if (success && saveData != null) {
                    yield return EndlessController.Instance.BuildDaily(dailyChallengeData, saveData);
                } else {
                    yield return EndlessController.Instance.BuildDaily(dailyChallengeData);
                }
            } else if (IsTutorial) {
                yield return StartCoroutine(levelController.BuildLevel(LevelData.CreateFromSave(tutorialData.levelResource), ThemeId.Laboratory, isRestarted));
            } else if (IsEditorTest) {
                yield return StartCoroutine(levelController.BuildLevel(LevelData.CreateFromSave(editorTestData.levelName), editorTestData.themeId, isRestarted));
            } else {
                yield return StartCoroutine(levelController.BuildLevel(LevelData.CreateFromSave(defaultLevelName), overrideTheme, isRestarted));
            }

            LevelData levelDat = levelController.level.LevelData;

            // The environment is swapped only when the level names a different one than the loaded
            // manager; the old items are cleared even if the new name is empty, leaving no
            // environment.
            if (levelDat != null || endlessData != null || dailyChallengeData != null) {
                if (levelDat != null && environmentManager != null && environmentManager.environmentName != levelDat.environmentName) {
                    environmentManager.RemoveAllEnvironmentItem();

                    if (levelDat.environmentName != null && levelDat.environmentName != "") {
                        environmentManager.LoadEnvironment(levelDat.environmentName, levelDat.themeId, levelDat.minHeight);
                    }
                }
            }

            // Only stage and tutorial levels get ground, and only when layer 0 has a spline.
            if (IsNormalStage || IsTutorial) {
                if (levelController.level.SplinesForLayer.ContainsKey(0)) {
                    EnvironmentManager.Instance.CreateGround(levelController.level.SplinesForLayer[0].CurvySpline);
                }
            }
        }
        // Both paths end here; FastRestart clears the beat listeners first, so a restart does not
        // register them twice.
        beatController.AddBeatListener(levelController);
        beatController.AddBeatListener(this);
    }

    void InitMusic(bool isRestarted = false) {
        beatController.Initialize(new BeatTimeline(BPM));
        audioController.InitializeGameAudio(SaveManager.Instance.GetSelectedMusic(), isRestarted);
    }

    /// <summary>
    /// Start position priority: an editor-test override, then the saved checkpoint, then the
    /// level's own start.
    /// </summary>
    void InitBall(bool isRestarted = false) {
        if (IsEditorTest && editorTestData.overrideStartPosition) {
            // The override keeps the chosen tile index and layer but takes its height from the
            // level data.
            Position pos = new Position(editorTestData.startPosition.index, levelController.level.LevelData.GetTargetHeightForTile(editorTestData.startPosition), editorTestData.startPosition.layer);
            ballController.Initialize(pos, isRestarted);
        } else if (checkpointData != null) {
            ballController.Initialize((Position)checkpointData.lastCheckpointPosition, isRestarted);
        } else {
            ballController.Initialize(levelController.level.LevelData.StartPosition, isRestarted);
        }
    }

    void InitCamera() {
        StartCoroutine(cameraController.Initialize());
    }

    void InitStats(bool isRestarted = false) {
        playStatsController.Init(checkpointData, isRestarted);
    }

    void OnGameInitialized() {
        Logger.Log("OnGameInitialized");
    }

    /// <summary>
    /// Only moves Initialized to BallAppeared; calls in any other state do nothing.
    /// </summary>
    public void DropDownBall() {
        if (state == GameState.Initialized) {
            ballController.ball.Appear();
            state = GameState.BallAppeared;
            onBallAppeared(SaveManager.Instance.GetUsedCharacter());
        }
    }

    /// <summary>
    /// The start machine is told to skip in every state, but the ball drop and event happen only
    /// from Initialized.
    /// </summary>
    public void SkipIntroAnim() {
        startMachine.SkipIntroAnim();
        if (state == GameState.Initialized) {
            ballController.ball.Appear();
            state = GameState.BallAppeared;
            onBallAppeared(SaveManager.Instance.GetUsedCharacter());
        }
    }

    public void StartGame() {
        // Blocked while music selection is open and for the 0.8 second delay set by SelectMusic.
        if (musicSelectState != MusicSelectState.Hidden)
            return;

        state = GameState.Playing;
        onGameStarted();
        // Beats start after onGameStarted has reached all subscribers.
        beatController.Play();
    }

    public void KillBall() {
        onBallKilled();
        EndGame(false);
    }

    public void FinishGame() {
        onBallFinished();
        EndGame(true);
    }

    /// <summary>
    /// State is set before onGameEnded fires, so subscribers can read the outcome from state too;
    /// the beat stops last.
    /// </summary>
    private void EndGame(bool success) {
        if (success)
            state = GameState.FinishedSuccess;
        else
            state = GameState.FinishedFailed;
        onGameEnded(success);
        beatController.Stop();
    }

    /// <summary>
    /// Each event starts as an empty lambda, so it can be invoked without a null check and
    /// subscribers add handlers with +=.
    /// </summary>
    public System.Action onInitialized = () => { };
    public System.Action<CharacterId> onBallAppeared = (a) => { };
    public System.Action onGameStarted = () => { };
    public System.Action<Boolean> onGameEnded = (a) => { };
    public System.Action onGameWillRestart = () => { };
    public System.Action onLevelDataSetEvent = () => { };

    public System.Action onBeginMusicSelect = () => { };
    public System.Action<MusicType> onMusicSelected = (a) => { };

    public System.Action<TileData> onPickup = (a) => { };
    public System.Action onBallKilled = () => { };
    public System.Action onBallFinished = () => { };
    public System.Action<TileData> onCheckpoint = (a) => { };
    public System.Action onGameWillExit = () => { };

    /// <summary>
    /// A coin already recorded in the save for this stage or daily tile is marked picked up first,
    /// so onPickup fires only for pickups not yet taken; a second call for the same tile also does
    /// nothing.
    /// </summary>
    public void PickUp(TileData tileData) {
        if (tileData.pickupData.type == PickupType.Coin) {
            if (IsNormalStage) {
                if (SaveManager.Instance.IsCoinCollected(stageData.levelPackNumber, stageData.levelNumber, tileData.position)) {
                    tileData.pickupData.isPickedUp = true;
                }
            } else if (IsDailyChallenge && SaveManager.Instance.IsDailyCoinCollected(tileData.position)) {
                tileData.pickupData.isPickedUp = true;
            }
        }
        if (!tileData.pickupData.isPickedUp) {
            tileData.pickupData.isPickedUp = true;
            onPickup(tileData);
        }
    }

    /// <summary>
    /// A tile at the position of the last saved checkpoint is ignored, so passing the same
    /// checkpoint twice saves and fires only once.
    /// </summary>
    public void SaveCheckpoint(TileData tileData) {
        bool isSideCheckpoint = (tileData.position == this.PlayStats.lastCheckpointPosition);
        if (isSideCheckpoint) {
            return;
        }
        playStatsController.SaveCheckpoint(tileData);
        onCheckpoint(tileData);
        // In the tutorial, each new checkpoint ends the run.
        if (IsTutorial && !isSideCheckpoint) {
            CheckpointIfTutorial();
        }
    }

    /// <summary>
    /// Fails only in tutorial section 0 when that section was not done perfectly; any other
    /// section, or a perfect section 0, ends as a success.
    /// </summary>
    private void CheckpointIfTutorial() {
        if (tutorialController.tutorialSection == 0 && tutorialController.isTutorialSectionPerfectDone == false) {
            EndGame(false);
        } else {
            EndGame(true);
        }
    }

    /// <summary>
    /// Editor tests return to the level editor with their data flagged as game data; every other
    /// mode goes to the main menu.
    /// </summary>
    public void ReturnToEditor() {
        onGameWillExit();
        if (environmentManager != null) {
            Destroy(environmentManager.gameObject);
            environmentManager = null;
        }

        if (IsEditorTest) {
            Hashtable data = new Hashtable();
            editorTestData.isGameData = true;
            data.Add(LevelEditorTestData, editorTestData);
            SceneLoader.LoadLevel((int)Scenes.LevelEditor, true, data);
        } else {
            ReturnToMainMenu();
        }
    }

    public void ReturnToMainMenu() {
        onGameWillExit();
        if (environmentManager != null) {
            Destroy(environmentManager.gameObject);
            environmentManager = null;
        }

        Hashtable data = new Hashtable();

        // Picks the menu panel to reopen: world map after stage or tutorial, the daily panel after
        // a daily challenge, otherwise the main menu panel.
        if (IsNormalStage || IsTutorial) {
            data[MainMenuGuiManager.FIRST_SCREEN_OF_MENU] = "WorldMapPanel";
        } else if (IsDailyChallenge) {
            data[MainMenuGuiManager.FIRST_SCREEN_OF_MENU] = "Daily Challenge Controller Panel";
        } else {
            data[MainMenuGuiManager.FIRST_SCREEN_OF_MENU] = "Main Menu Controller Panel";
        }

        SceneLoader.LoadLevel((int)Scenes.MainMenu, true, data);
    }

    /// <summary>
    /// Builds the table that OnLevelDataSet will read on the fast restart: optional checkpoint
    /// stats, the current mode's data, the restarted flag and, for modes that keep their level, the
    /// level itself.
    /// </summary>
    public void RestartGame(bool fromCheckpoint) {
        Hashtable sceneData = new Hashtable();

        if (fromCheckpoint && playStatsController.IsCheckpointAvaible()) {
            // A copy of the last checkpoint with the current beat count, so the count keeps rising
            // across a checkpoint restart instead of going back to the checkpoint's value.
            PlayStats checkpointData = new PlayStats(playStatsController.lastCheckpoint);
            checkpointData.numOfBeats = PlayStats.numOfBeats;
            sceneData[CheckpointData] = checkpointData;
        }

        if (IsNormalStage) {
            sceneData[StageData] = stageData;
        } else if (IsDailyChallenge) {
            sceneData[DailyChallengeData] = dailyChallengeData;
        } else if (IsTutorial) {
            sceneData[TutorialData] = tutorialData;
        } else if (IsEndless) {
            // Positions are collected first because removing tiles while iterating the same
            // collection would change it during the foreach; afterwards the endless level data
            // holds no tiles.
            List<Position> positions = new List<Position>();
            foreach (TileData tile in levelController.level.LevelData.tiles) {
                positions.Add(tile.position);
            }
            for (int i = 0; i < positions.Count; i++) {
                levelController.level.LevelData.RemoveTileAtPosition(positions[i]);
            }
            sceneData[EndlessData] = endlessData;
        } else if (IsEditorTest) {
            sceneData[LevelEditorTestData] = editorTestData;
        }
        sceneData.Add(RestartedData, true);

        Level level = levelController.level;
        // Detached first because DontDestroyOnLoad acts on root objects; endless and editor-test
        // levels are detached but not kept.
        level.transform.SetParent(null);
        if (IsNormalStage || IsTutorial || IsDailyChallenge) {
            DontDestroyOnLoad(level.gameObject);
            sceneData.Add(PersistentLevelData, level);
        }

        FastRestart(sceneData);
    }

    public void FastRestart(Hashtable sceneData) {
        Logger.Log("FAST RESTART", Color.red);

        // Set first so that input and ball calls during teardown find no Initialized or
        // BallAppeared state to act on.
        state = GameState.Uninitialized;

        onGameWillRestart();
        beatController.ClearBeatListener();
        inputController.RemoveInputListener(ballController);

        ballController.DestroyBall();

        startMachine.ReInitForRestart();

        // Must precede Initialize, since InitLevel reads the persistent level and InitBall the
        // checkpoint set here.
        OnLevelDataSet(sceneData);
        levelController.level.Revert();

        StartCoroutine(Initialize(true));
    }

    /// <summary>
    /// Advances within the pack or rolls over to the next one, e.g. in a pack with 10 level
    /// resources, level 9 gives 9 &gt;= 9, so pack+1 and level 0, while level 3 gives level 4; a
    /// negative pack never rolls over.
    /// </summary>
    public void NextLevel() {
        if (IsNormalStage) {
            int pack = stageData.levelPackNumber;
            int level = stageData.levelNumber;
            bool isMaxLevelPerPackReached = false;
            if (pack >= 0) {
                isMaxLevelPerPackReached = level >= PrefabDatabase.Instance.levelPacks[pack].levelResources.Length - 1;
            }
            if (isMaxLevelPerPackReached) { // Max levels per pack
                pack++;
                level = 0;
            } else {
                level++;
            }

            // A locked next level leaves the call with no effect.
            if (SaveManager.Instance.IsLevelUnlcokked(pack, level)) {
                try {
                    StageData data = new StageData(PrefabDatabase.Instance.levelPacks[pack].levelResources[level], pack, level);
                    Hashtable stageParam = new Hashtable();
                    stageParam.Add(StageData, data);
                    SceneLoader.LoadLevel((int)Scenes.Ingame, true, stageParam);
                } catch {
                    GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.New()
                        .Message(LanguageManager.Instance.GetTextValue("Popup.Generic.MoreComing"))
                        .Header(LanguageManager.Instance.GetTextValue("Popup.Generic.OutOfLevels").ToUpper())
                        .Closeable(() => { ReturnToMainMenu(); })
                        .Okay(() => { ReturnToMainMenu(); })
                        .ToDictionary());
                }
            }

        }
    }

    public void PauseGame() {
    }

    /// <summary>
    /// Opening skips the intro and returns true; a second call while selecting returns false and
    /// changes nothing.
    /// </summary>
    public bool BeginMusicSelect() {
        if (musicSelectState == MusicSelectState.Hidden) {
            SkipIntroAnim();
            musicSelectState = MusicSelectState.Selecting;
            onBeginMusicSelect();
            return true;
        }
        return false;
    }

    public void SelectMusic(MusicType music) {
        if (musicSelectState == MusicSelectState.Selecting) {
            SaveManager.Instance.SetSelectedMusic(music);
            onMusicSelected(music);
            // Selection stays blocked for 0.8 seconds after a choice, which also keeps StartGame
            // from running in that time.
            StartCoroutine(SetMusicStateAfter(MusicSelectState.Hidden, 0.8f));
        }
    }

    IEnumerator SetMusicStateAfter(MusicSelectState state, float seconds) {
        yield return new WaitForSeconds(seconds);
        musicSelectState = state;
    }

    /// <summary>
    /// Input within startDelay seconds of startTimer is ignored.
    /// </summary>
    public void InputOccured(InputEventType inputType) {
        if (startTimer + startDelay > Time.time) {
            return;
        }

        // Back leaves to the main menu in any state.
        if (inputType == InputEventType.Back) {
            ReturnToMainMenu();
        }

        // The checks run in this order, so one drag from Initialized only skips the intro (state
        // becomes BallAppeared) and a second drag starts the game.
        if (inputType == InputEventType.Drag) {
            if (state == GameState.BallAppeared) {
                StartGame();
            }
            if (state == GameState.Initialized) {
                SkipIntroAnim();
            }
        }
    }

    private float startDelay = 0.1f;
    private float startTimer;
    public void Play(float beatLength) {
    }

    public void Stop() {
    }

    /// <summary>
    /// Counts beats on the current stats; RestartGame copies this count into the checkpoint it
    /// carries over.
    /// </summary>
    public void Beat(int beatIndex, float beatTime) {
        PlayStats.numOfBeats++;
    }

    public void EnteringBeat(int beatIndex, float beatTime) {
    }

    public void LeavingBeat(int beatIndex, float beatTime) {
    }
}
