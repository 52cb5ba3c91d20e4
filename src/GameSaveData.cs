/*
 * Keeps the player's saved state in the four parts the GameSaveDatabase indexer knows (main menu,
 * options, in-game, world map), each in its own file with a backup copy. SaveDatabase loads every
 * part in Awake, after GameSaveDatabase.SetupStoragePaths has set the static folder that
 * GetFilePath builds on. A part whose file and backup both fail to load is replaced by an empty
 * one and written out at once. Saving turns a part into compressed JSON through FullSerializer,
 * passes it through FixKeyEncryptor.Encrypt and writes it as UTF-8. The save classes fill absent
 * pieces lazily in their property getters, so callers should go through the properties rather than
 * the fields.
 */
using System.Collections.Generic;
using FullSerializer;
using ALLETOR;
using UnityEngine;
#region Options

[fsObject("1")]
public class GameSaveData
{
    /// <summary>
    /// Suffix added to a part's file name to form its backup file name in GetFilePath.
    /// </summary>
    public const string backupName = "_backup";
    /// <summary>
    /// Gives a fresh base save; the derived save classes use their own CreateEmpty instead.
    /// </summary>
    public static GameSaveData GetCreateEmpty()
    {
        return new GameSaveData();
    }

    [fsObject]
    public class SettingsSave
    {
        public float masterVolume;
        public float musicVolume;
        public float soundVolume;
        public string language;
        public bool tapIndicator;
        public QualityPreset qualityPreset;

        /// <summary>
        /// Defaults for a first launch: full volume on all three sliders, tap indicator on and the
        /// High quality preset.
        /// </summary>
        public SettingsSave()
        {
            masterVolume = 1;
            musicVolume = 1;
            soundVolume = 1;
            tapIndicator = true;
            language = string.Empty;
            qualityPreset = QualityPreset.High;
        }
    }

    [fsObject]
    public class SelectedMusicSave
    {
        public MusicType music;

        public SelectedMusicSave()
        {
            music = MusicType.Laboratory001;
        }
    }

    [fsObject]
    public class MusicSave
    {
        public MusicType type;
        public MusicSave(MusicType musicType)
        {
            type = musicType;
        }
    }

    [fsObject]
    public class Hat
    {
        public HatId hatId;

        /// <summary>
        /// Hat and Hand wrap a single id so that an owned item is stored as an object in the lists
        /// of MainMenuSaveData.
        /// </summary>
        public Hat(HatId hatId)
        {
            this.hatId = hatId;
        }
    }

    [fsObject]
    public class Hand
    {
        public HandId handId;

        public Hand(HandId handId)
        {
            this.handId = handId;
        }
    }

    [fsObject]
    public class CharacterSave
    {
        public CharacterId character;
        public Hat hatAccesory;
        public Hand handAccesory;

        /// <summary>
        /// Starts a character with no accessories: a Hat of HatId.None and a Hand of HandId.None,
        /// never null references.
        /// </summary>
        public CharacterSave(CharacterId characterId)
        {
            character = characterId;
            hatAccesory = new Hat(HatId.None);
            handAccesory = new Hand(HandId.None);
        }
        /// <summary>
        /// Chains to the one-argument constructor first, so the None accessories it sets are then
        /// overwritten by the given hat and hand, which may be null.
        /// </summary>
        public CharacterSave(CharacterId characterId,Hat hat,Hand hand):this(characterId)
        {
            hatAccesory = hat;
            handAccesory = hand;
        }
    }
    [fsObject]
    public class PlayerSave
    {
        public int coins;
        public bool tutorialCompleted;
        public CharacterId selectedCharacter;
        public int lastPlayedPack;
        public int lastPlayedLevel;
        public int tutorialSection;
        public int diamonds;

        public PlayerSave()
        {
            // Blob is also the character that OwnedCharacters grants by default, so the default
            // selection is one the player owns.
            selectedCharacter = CharacterId.Blob;
            coins = 0;
            tutorialCompleted = false;
            lastPlayedPack = 0;
            lastPlayedLevel = 0;
            tutorialSection = 0;
            diamonds = 0;

        }

    }

    [fsObject]
    public class VoiceMakerSave
    {
        public List<VoiceType> existsVoiceType;
        public VoiceMakerSave()
        {
            // A new object's list field is null when this runs, so the constructor always leaves
            // an empty list.
            if (existsVoiceType == null)
            {
                existsVoiceType = new List<VoiceType>();
            }
        }
    }
    /// <summary>
    /// A struct, so two values with the same index and height are equal by value; in the
    /// pickedUpCoins HashSet this makes one entry per tile, whichever instance was added.
    /// </summary>
    [fsObject]
    public struct PositionForSave
    {
        /// <summary>
        /// The short fsProperty names are the JSON keys; changing one means fields saved under the
        /// old key are no longer read back into it.
        /// </summary>
        [fsProperty("i")]
        public int index;
        [fsProperty("h")]
        public int height;

        public PositionForSave(Position position): this(position.index, position.height) { }

        public PositionForSave(int index, int height)
        {
            this.index = index;
            this.height = height;
        }

        /// <summary>
        /// Only index and height are stored, so the third Position argument is always rebuilt as 0.
        /// </summary>
        public Position ToPosition()
        {
            return new Position(index, height, 0);
        }
    }
    [fsObject]
    public class LevelProgressSave
    {
        [fsProperty("f")]
        public bool finished;
        [fsProperty("p")]
        public int pointsCollected;
        [fsProperty("t")]
        public int tries;
        [fsProperty("c")]
        public HashSet<PositionForSave> pickedUpCoins;
        [fsProperty("d")]
        public PositionForSave lastDeathPosition;
        [fsProperty("r")]
        public Dictionary<int, Position> recordsPerLane;
        [fsProperty("ac")]
        public bool allCoinsCollected;
        [fsProperty("percent")]
        public float percent;
        [fsProperty("re")]
        public int recordRunNumberOfBeats;
        [fsProperty("unl")]
        public bool unlockedAndNotShown;

        /// <summary>
        /// A level without progress starts unfinished, with 0 points and 0 tries.
        /// </summary>
        public LevelProgressSave() : this(false, 0, 0) { }

        public LevelProgressSave(bool finished, int pointsCollected, int tries)
        {
            this.finished = finished;
            this.pointsCollected = pointsCollected;
            this.tries = tries;
            allCoinsCollected = false;
            pickedUpCoins = new HashSet<PositionForSave>();
            // Starts at index and height -1 rather than 0, the value a real tile position would
            // also take.
            lastDeathPosition = new PositionForSave(-1, -1);
            recordsPerLane = new Dictionary<int, Position>();
            // int.MaxValue as the start leaves any real beat count of a run below it.
            recordRunNumberOfBeats = int.MaxValue;
            unlockedAndNotShown = false;
        }
    }
    /// <summary>
    /// Used as the key of InGameSaveData.Progress; being a struct it compares by pack and number,
    /// so a new LevelId(2, 5) finds the entry stored under an earlier LevelId(2, 5).
    /// </summary>
    [fsObject]
    public struct LevelId
    {
        [fsProperty("p")]
        public int levelPack;
        [fsProperty("n")]
        public int levelNumber;
        public LevelId(int levelPack, int levelNumber)
        {
            this.levelPack = levelPack;
            this.levelNumber = levelNumber;
        }

    }
    [fsObject]
    public class DailyChallengeSave
    {
        public long lastLaunchTime;
        public LevelProgressSave progress;
		public int totalTries;
		public int percent;
		public int winStreak;
		public long lastWinTime;
		public DailyChallengeDifficulty difficulty;
        public int numberOfEasyCompleted;
        public int numberOfMediumCompleted;
        public int numberOfHardCompleted;
        public bool isMediumDifficultyUnlocked;
        public bool needToShowMediumUnlockedNotification;

        public bool isHardDifficultyUnlocked;
        public bool needToShowHardUnlockedNotification;

        public bool isMediumDifficultyFreshlyUnlocked;
        public bool isHardDifficultyFreshlyUnlocked;

        public bool itsANewDay;
        public int collectedCoinsOnThisDay;


        /// <summary>
        /// A new daily challenge save has no difficulty chosen (Unselected), zero tries and
        /// completions, medium and hard locked, and marks the day as new.
        /// </summary>
        public DailyChallengeSave()
        {
            totalTries = 0;
            lastLaunchTime = 0;
            percent = 0;
            difficulty = DailyChallengeDifficulty.Unselected;
            progress = new LevelProgressSave();
            numberOfEasyCompleted = 0;
            numberOfMediumCompleted = 0;
            numberOfHardCompleted = 0;
            isMediumDifficultyUnlocked = false;
            isHardDifficultyUnlocked = false;
            itsANewDay = true;
            collectedCoinsOnThisDay = 0;

            isMediumDifficultyFreshlyUnlocked = false;
            isHardDifficultyFreshlyUnlocked = false;
        }

    }
    [fsObject]
    public class DailyChallengeRecord
    {
        public int totalScore;
        
        public DailyChallengeRecord()
        {
            totalScore = 0;
        }
    }

    [fsObject]
    public class TutorialProgressSave
    {
        [fsProperty("t")]
        public int tries;
        [fsProperty("f")]
        public bool finished;

        /// <summary>
        /// A tutorial section without progress starts with 0 tries and unfinished.
        /// </summary>
        public TutorialProgressSave() : this(0, false) { }

        public TutorialProgressSave(int tries, bool finished)
        {
            this.tries = tries;
            this.finished = finished;
        }
    }
    [fsObject]
    public class WatchAdSave
    {
        public long lastRareAdWatchTime;
        public int todayCount;
        public long lastLaunchTime;
        public int totalLaunchCount;
        public float forceAdTime;
        public MusicType unlockMusic;

        /// <summary>
        /// All timestamps and counters start at 0, with Menu001 as the music value.
        /// </summary>
        public WatchAdSave()
        {
            lastRareAdWatchTime = 0;
            todayCount = 0;
            lastLaunchTime = 0;
            totalLaunchCount = 0;
            forceAdTime = 0f;
            unlockMusic = MusicType.Menu001;
        }
    }
}
[fsObject("1")]
public class InGameSaveData : GameSaveData
{
    /// <summary>
    /// Each public field is what the serializer reads and fills; when it is null, as in a new save
    /// or one without that field set, its property creates the default on first read.
    /// </summary>
    public PlayerSave player;
    public PlayerSave Player
    {
        get
        {
            if (player == null)
            {
                player = new PlayerSave();
            };
            return player;
        }
    }
    public Dictionary<LevelId, LevelProgressSave> progress;
    public Dictionary<LevelId, LevelProgressSave> Progress
    {
        get
        {
            if (progress == null)
            {
                progress = new Dictionary<LevelId, LevelProgressSave>();
            }
            return progress;
        }
    }
    public DailyChallengeSave dailyChallenge;
    public DailyChallengeSave DailyChallenge
    {
        get
        {
            if (dailyChallenge == null)
            {
                dailyChallenge = new DailyChallengeSave();
            }
            return dailyChallenge;
        }
    }
    public Dictionary<DailyChallengeDifficulty, DailyChallengeRecord> dailyChallengeRecords;
    public Dictionary<DailyChallengeDifficulty, DailyChallengeRecord> DailyChallengeRecords
    {
        get
        {
            if (dailyChallengeRecords == null)
            {
                dailyChallengeRecords = new Dictionary<DailyChallengeDifficulty, DailyChallengeRecord>();
            }
            return dailyChallengeRecords;
        }
    }
    public Dictionary<int, TutorialProgressSave> tutorialProgress;
    public Dictionary<int, TutorialProgressSave> TutorialProgress
    {
        get
        {
            if (tutorialProgress == null)
            {
                tutorialProgress = new Dictionary<int, TutorialProgressSave>();
            }
            return tutorialProgress;
        }
    }

    public WatchAdSave watchAds;
    public WatchAdSave WatchAds
    {
        get
        {
            if (watchAds == null)
            {
                watchAds = new WatchAdSave();
            }
            return watchAds;
        }
    }


    /// <summary>
    /// Get-or-create: a level without an entry gets a new LevelProgressSave added to Progress, so
    /// it is written with the next save even if the caller changes nothing. Example:
    /// GetProgressForLevel(1, 3) on an empty dictionary adds LevelId(1, 3) with tries 0 and returns
    /// that same object on later calls.
    /// </summary>
    public LevelProgressSave GetProgressForLevel(int levelPackNumber, int levelNumber)
    {
        LevelProgressSave progressSave = null;
        if (!Progress.TryGetValue(new LevelId(levelPackNumber, levelNumber), out progressSave))
        {
            progressSave = new LevelProgressSave();
            Progress.Add(new LevelId(levelPackNumber, levelNumber), progressSave);
        }
        return progressSave;
    }

    /// <summary>
    /// Same get-or-create rule per tutorial section; the returned object lives in the dictionary,
    /// so changes to it are saved.
    /// </summary>
    public TutorialProgressSave GetTutorialProgress(int tutorialSection)
    {
        TutorialProgressSave progressSave = null;
        if (!TutorialProgress.TryGetValue(tutorialSection, out progressSave))
        {
            progressSave = new TutorialProgressSave();
            TutorialProgress.Add(tutorialSection, progressSave);
        }
        return progressSave;
    }

    /// <summary>
    /// Same get-or-create rule per difficulty, starting a missing record at a total score of 0.
    /// </summary>
    public DailyChallengeRecord GetDailyChallangeRecordForDifficulty(DailyChallengeDifficulty difficulty)
    {
        DailyChallengeRecord result = null;
        if (DailyChallengeRecords.TryGetValue(difficulty, out result))
        {
            return result;
        }
        result = new DailyChallengeRecord();
        DailyChallengeRecords.Add(difficulty, result);
        return result;
    }

    public static InGameSaveData CreateEmpty() {
        return new InGameSaveData();
    }
}
[fsObject("1")]
public class MainMenuSaveData : GameSaveData
{
    public VoiceMakerSave voiceMakerSettingsSave;
    public VoiceMakerSave VoiceMakerSettingsSave
    {
        get
        {
            if(voiceMakerSettingsSave == null)
            {
                voiceMakerSettingsSave = new VoiceMakerSave();
            }
            // Besides the null object, also repairs a loaded save whose voice list came back null,
            // so callers can always add to existsVoiceType.
            if(voiceMakerSettingsSave.existsVoiceType == null)
            {
                voiceMakerSettingsSave.existsVoiceType = new List<VoiceType>();
            }
            return voiceMakerSettingsSave;
        }
    }

    public SelectedMusicSave selectedMusic;
    public SelectedMusicSave SelectedMusic
    {
        get
        {
            if (selectedMusic == null)
            {
                selectedMusic = new SelectedMusicSave();
            }
            return selectedMusic;
        }
    }
    public List<MusicSave> ownedMusicList;
    public List<MusicSave> OwnedMusicList
    {
        get
        {
            if (ownedMusicList == null)
            {
                ownedMusicList = new List<MusicSave>();
            }
            return ownedMusicList;
        }
    }
    public bool newMusicAvailable;
    public List<Hat> ownedHats;
    public List<Hat> OwnedHats
    {
        get
        {
            // A new owned-hat list always holds the None hat, so having no hat counts as owned.
            if (ownedHats == null)
            {
                ownedHats = new List<Hat>();
                ownedHats.Add(new Hat(HatId.None));
            }
            return ownedHats;
        }
    }
    public List<Hand> ownedHands;
    public List<Hand> OwnedHands
    {
        get
        {
            if (ownedHands == null)
            {
                // Likewise, a new owned-hand list starts with the None hand.
                ownedHands = new List<Hand>();
                ownedHands.Add(new Hand(HandId.None));
            }
            return ownedHands;
        }
    }
    public List<CharacterSave> ownedCharacters;
    public List<CharacterSave> OwnedCharacters
    {
        get
        {
            // A new character list starts with Blob alone, matching the default selectedCharacter
            // of PlayerSave.
            if (ownedCharacters==null)
            {
                ownedCharacters = new List<CharacterSave>();
                ownedCharacters.Add(new CharacterSave(CharacterId.Blob));
            }
            return ownedCharacters;
        }
    }
   
    public static MainMenuSaveData CreateEmpty()
    {
        return new MainMenuSaveData();
    }
}
[fsObject("1")]
public class OptionsSaveData : GameSaveData
{
    public SettingsSave settings;
    public SettingsSave Settings
    {
        get
        {
            if (settings == null)
            {
                settings = new SettingsSave();
            }
            return settings;
        }
    }
    /// <summary>
    /// Settings here is a getter-only property, so the nested initializer runs the lazy getter,
    /// which creates the SettingsSave, and then sets its three volumes to 1.
    /// </summary>
    public static OptionsSaveData CreateEmpty() {
        return new OptionsSaveData
        {
            Settings = { masterVolume = 1, musicVolume = 1, soundVolume = 1 }
        };
    }
}
#endregion

/// <summary>
/// Scene-surviving owner of the loaded saves; the four properties cast the matching part out of
/// gameSaveDatabase, so they return null only if that part was never filled.
/// </summary>
public class SaveDatabase : MonoBehaviour {
    private GameSaveDatabase gameSaveDatabase;

    public MainMenuSaveData MainMenuSave
    {
        get
        {
            return (MainMenuSaveData)gameSaveDatabase[SaveDataType.MainMenuSaveData];
        }
    }
    public OptionsSaveData OptionsSave
    {
        get
        {
            return (OptionsSaveData)gameSaveDatabase[SaveDataType.OptionsSaveData];
        }
    }
    public InGameSaveData InGameSave
    {
        get
        {
            return (InGameSaveData)gameSaveDatabase[SaveDataType.InGameSaveData];
        }
    }
    public WorldMapSaveData WorldMapSave
    {
        get
        {
            return (WorldMapSaveData)gameSaveDatabase[SaveDataType.WorldMapSaveData];
        }
    }

    /// <summary>
    /// Order matters: the storage paths must be set before LoadAll, because every file path is
    /// built from the static internalStoragePath.
    /// </summary>
    void Awake()
    {
        Logger.Log("-- SaveDatabase Awake --");
        DontDestroyOnLoad(gameObject);
        GameSaveDatabase.SetupStoragePaths();
        LoadAll();
    }

    /// <summary>
    /// Replaces every part in memory with its empty default and writes each to both its file and
    /// its backup.
    /// </summary>
    public void CreateEmptySaveOnDisk()
    {
        gameSaveDatabase = new GameSaveDatabase();
        gameSaveDatabase.CreateEmpty();
        SaveAll(true);
    }


    #region Save
    /// <summary>
    /// Walks every SaveDataType value; a value the indexer does not know serializes to null, and
    /// Save then skips its backup.
    /// </summary>
    public void SaveAll(bool doBackup)
    {
        foreach (SaveDataType saveDataType in System.Enum.GetValues(typeof(SaveDataType)))
        {
            Save(saveDataType, doBackup);
        }
    }
    /// <summary>
    /// Writes only the backup files, from what is in memory, leaving the main files untouched.
    /// </summary>
    public void SaveAllBackup()
    {
        foreach (SaveDataType saveDataType in System.Enum.GetValues(typeof(SaveDataType)))
            Save(saveDataType, true, false);
    }

    /// <summary>
    /// With doSave, the part is serialized and written to its main file; content stays empty when
    /// serializing throws, and then the backup is skipped as well. A failed write after a good
    /// serialization still leaves content filled, so the backup is attempted.
    /// </summary>
    public void Save(SaveDataType saveDataType, bool doBackup, bool doSave = true)
    {
        string content = string.Empty;

        string filePath = null;
        string backupFilePath = null;
        GameSaveDatabase.GetFilePath(saveDataType, out filePath, out backupFilePath);


        if (doSave)
        {
            try
            {
                content = GameSaveDatabase.Serialize(saveDataType, gameSaveDatabase[saveDataType]);
                SaveContentToFile(filePath, content);
            }
            catch (System.Exception e)
            {
                Logger.LogError("Error during save");
                Logger.LogException(e);
            }
            if (content == string.Empty)
            {
                Logger.LogError("No valid save, backup aborted!");
                return;
            }
        }
        if (doBackup)
        {
            try
            {
                // Without doSave, nothing was serialized above, so the text for the backup is made
                // here.
                if (!doSave)
                    content = GameSaveDatabase.Serialize(saveDataType, gameSaveDatabase[saveDataType]);
                // Parses the text back before writing it; FullSerializer's Assert calls throw on a
                // failed result, so text that cannot be read back never overwrites the backup.
                GameSaveDatabase.Deserialize(saveDataType, content);
                SaveContentToFile(backupFilePath, content);
            }
            catch (System.Exception e)
            {
                Logger.LogError("Error during backup save");
                Logger.LogException(e);
            }
        }
    }
    private void SaveContentToFile(SaveDataType saveDataType, string content, bool isBackup = false)
    {
        string filePath, backupFilePath;
        var encryptedContent = FixKeyEncryptor.Encrypt(content);

        GameSaveDatabase.GetFilePath(saveDataType, out filePath, out backupFilePath);

        System.IO.File.WriteAllText(isBackup ? backupFilePath : filePath, encryptedContent, System.Text.Encoding.UTF8);
        Logger.Log("SaveContentToFile");
    }
    /// <summary>
    /// Writes the given text, after FixKeyEncryptor.Encrypt, to the given path as UTF-8, replacing
    /// any existing file.
    /// </summary>
    private void SaveContentToFile(string saveFilePath, string content)
    {
        var encryptedContent = FixKeyEncryptor.Encrypt(content);

        System.IO.File.WriteAllText(saveFilePath, encryptedContent, System.Text.Encoding.UTF8);
        Logger.Log("SaveContentToFile");
    }
    #endregion

    #region Load
    /// <summary>
    /// Starts from a new, empty database and fills each part from disk; a part that comes back null
    /// is taken from a freshly built empty database and saved with a backup at once, so the next
    /// launch finds a file.
    /// </summary>
    private void LoadAll() {
        gameSaveDatabase = new GameSaveDatabase();

        foreach (SaveDataType saveDataType in System.Enum.GetValues(typeof(SaveDataType)))
        {
            gameSaveDatabase[saveDataType] = Load(saveDataType);

            if (gameSaveDatabase[saveDataType] == null)
            {
                var emptySaveDatabase = new GameSaveDatabase();
                emptySaveDatabase.CreateEmpty();
                gameSaveDatabase[saveDataType] = emptySaveDatabase[saveDataType];
                Save(saveDataType, true);
            }
        }

        Logger.Log("Break point");
    }

    /// <summary>
    /// Tries the main file, then the backup; a missing main file is turned into an exception so it
    /// takes the same fallback path as a broken one. Returns null when the backup is missing or
    /// also fails to deserialize.
    /// </summary>
    private GameSaveData Load(SaveDataType saveDataType)
    {
        GameSaveData saveData;

        string filePath = null;
        string backupFilePath = null;
        GameSaveDatabase.GetFilePath(saveDataType, out filePath, out backupFilePath);
        try
        {
            if (!System.IO.File.Exists(filePath))
            {
                throw new System.Exception("File not exists!");
            }
            var contentNew = LoadContentFromFile(filePath);
            saveData = GameSaveDatabase.Deserialize(saveDataType, contentNew);
        }
        catch (System.Exception e)
        {
            Logger.LogException(e);
            if (!System.IO.File.Exists(backupFilePath))
            {
                return null;
            }
            var content = LoadContentFromFile(backupFilePath);

            try
            {
                saveData = GameSaveDatabase.Deserialize(saveDataType, content);
            }
            catch (System.Exception backupException)
            {
                Logger.LogException(backupException);
                return null;
            }
        }
        return saveData;
    }

    /// <summary>
    /// Reads and decrypts a file; any exception here is logged and gives null instead of throwing.
    /// </summary>
    private string LoadContentFromFile(string saveFile)
    {

        string text = null;
        try
        {
            var content = System.IO.File.ReadAllText(saveFile, System.Text.Encoding.UTF8);
            text = FixKeyEncryptor.Decrypt(content);
        }
        catch (System.Exception e)
        {
            Logger.LogException(e);

        }
        return text;
    }

    #endregion
}

/// <summary>
/// Holds one object per save part and the FullSerializer state shared by all parts.
/// </summary>
[System.Serializable]
public class GameSaveDatabase
{
    public static string internalStoragePath;
    public static string externalStoragePath;
    public static string persistentDataPath;

    private MainMenuSaveData mainMenuSaveData;
    private OptionsSaveData optionsSaveData;
    private InGameSaveData inGameSaveData;
    private WorldMapSaveData worldMapSaveData;
    /// <summary>
    /// Static and shared by all instances; each new GameSaveDatabase replaces it with a new
    /// serializer.
    /// </summary>
    private static fsSerializer serializer;

    public GameSaveDatabase()
    {
        serializer = new fsSerializer();
    }


    public void CreateEmpty()
    {
        mainMenuSaveData = MainMenuSaveData.CreateEmpty();
        optionsSaveData = OptionsSaveData.CreateEmpty();
        inGameSaveData = InGameSaveData.CreateEmpty();
        worldMapSaveData = WorldMapSaveData.CreateEmpty();
    }

    /// <summary>
    /// Both paths sit in internalStoragePath. Example: for InGameSaveData the main file is
    /// InGameSaveData and the backup InGameSaveData_backup in that folder.
    /// </summary>
    public static void GetFilePath(SaveDataType saveDataType, out string saveFilePath, out string backupFilePath)
    {
        saveFilePath = System.IO.Path.Combine(internalStoragePath, saveDataType.ToString());
        backupFilePath = System.IO.Path.Combine(internalStoragePath, saveDataType.ToString() + GameSaveData.backupName);
    }

    /// <summary>
    /// Maps each known save type to its field. The setter uses as, so a value of the wrong class is
    /// stored as null; unknown types are ignored on set and give null on get.
    /// </summary>
    public GameSaveData this[SaveDataType saveDataType]
    {
        set
        {
            switch (saveDataType)
            {
                case SaveDataType.MainMenuSaveData: mainMenuSaveData = value as MainMenuSaveData; break;
                case SaveDataType.OptionsSaveData: optionsSaveData = value as OptionsSaveData; break;
                case SaveDataType.InGameSaveData: inGameSaveData = value as InGameSaveData; break;
                case SaveDataType.WorldMapSaveData: worldMapSaveData = value as WorldMapSaveData; break;
                default: return;
            }
        }
        get
        {

            switch (saveDataType)
            {
                case SaveDataType.MainMenuSaveData: return mainMenuSaveData;
                case SaveDataType.OptionsSaveData: return optionsSaveData;
                case SaveDataType.InGameSaveData: return inGameSaveData;
                case SaveDataType.WorldMapSaveData: return worldMapSaveData;
                default: return null;
            }
        }
    }

    /// <summary>
    /// Dispatches to the generic Deserialize with the class that matches the save type; unknown
    /// types give null.
    /// </summary>
    public static GameSaveData Deserialize(SaveDataType saveDataType, string content)
    {
        switch (saveDataType)
        {
            case SaveDataType.MainMenuSaveData: return Deserialize<MainMenuSaveData>(content);
            case SaveDataType.OptionsSaveData: return Deserialize<OptionsSaveData>(content);
            case SaveDataType.InGameSaveData: return Deserialize<InGameSaveData>(content);
            case SaveDataType.WorldMapSaveData: return Deserialize<WorldMapSaveData>(content);
            default: return null;
        }
    }
    /// <summary>
    /// Casts the part to the class of its type before serializing; a part of another class throws
    /// an InvalidCastException, which Save catches.
    /// </summary>
    public static string Serialize(SaveDataType saveDataType, GameSaveData saveData)
    {
        switch (saveDataType)
        {
            case SaveDataType.MainMenuSaveData: return Serialize((MainMenuSaveData)saveData);
            case SaveDataType.OptionsSaveData: return Serialize((OptionsSaveData)saveData);
            case SaveDataType.InGameSaveData: return Serialize((InGameSaveData)saveData);
            case SaveDataType.WorldMapSaveData: return Serialize((WorldMapSaveData)saveData);
            default: return null;
        }
    }

    /// <summary>
    /// Calls a static Java method through Unity's Android bridge, passing the current activity, and
    /// returns the storage path it gives; it works only on Android, which is the only platform that
    /// calls it.
    /// </summary>
    private static string GetSdPath()
    {
        AndroidJavaClass getSdcardNameClass = new AndroidJavaClass("com.sellelor.sdcardget.GetSdcardNameUtil");
        AndroidJavaObject unityPlayerActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        return getSdcardNameClass.CallStatic<string>("getStoragePath", unityPlayerActivity, true);
    }

    /// <summary>
    /// Must run before any save is read or written. Every platform takes internalStoragePath from
    /// AndroidStorage; only the external path differs on Android.
    /// </summary>
    public static void SetupStoragePaths()
    {
        switch (Application.platform) {
            case RuntimePlatform.Android:
                internalStoragePath = AndroidStorage.GetInternalStoragePath();
                externalStoragePath = GetSdPath();
                Logger.Log("Internal path:" + internalStoragePath);
                Logger.Log("External path:" + externalStoragePath);
                break;
            case RuntimePlatform.IPhonePlayer:
                internalStoragePath = AndroidStorage.GetInternalStoragePath();
                externalStoragePath = AndroidStorage.GetExternalStoragePath();
                break;
            default:
                internalStoragePath = AndroidStorage.GetInternalStoragePath();
                externalStoragePath = AndroidStorage.GetExternalStoragePath();
                break;
        }
        persistentDataPath = Application.persistentDataPath;
        Logger.Log("Unity path:" + persistentDataPath);
    }

    /// <summary>
    /// Parses the JSON, then fills a new object of the class; in debug builds warnings fail too,
    /// and any failed result throws, which the callers catch.
    /// </summary>
    private static Data Deserialize<Data>(string content) where Data : GameSaveData
    {
        fsData fsData;
        fsResult result = fsJsonParser.Parse(content, out fsData);
        if (DebugMode.IsDebug)
            result.AssertSuccessWithoutWarnings();
        result.AssertSuccess();

        Data save = default(Data);
        result = serializer.TryDeserialize<Data>(fsData, ref save);
        if (DebugMode.IsDebug)
            result.AssertSuccessWithoutWarnings();
        result.AssertSuccess();
        return save;
    }

    /// <summary>
    /// Serializes with the shared serializer and returns compressed JSON; a failed result throws,
    /// as in Deserialize.
    /// </summary>
    private static string Serialize<Data>(Data save) where Data : GameSaveData
    {
        Logger.Log("Serialize save");
        fsData fsData;
        fsResult result = serializer.TrySerialize<Data>(save, out fsData);
        if (DebugMode.IsDebug)
            result.AssertSuccessWithoutWarnings();
        result.AssertSuccess();
        return fsJsonPrinter.CompressedJson(fsData);
    }
}
