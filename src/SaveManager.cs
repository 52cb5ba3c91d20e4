/*
 * Wraps a SaveDatabase child object and offers typed reads and writes on its in-game, world-map,
 * main-menu and options sections. These cover level and tutorial progress, the daily challenge,
 * currencies, owned characters, accessories and music, and settings. Most methods change only
 * in-memory data; disk writes happen through Save, SaveAllBackup, the voice-maker setter,
 * initWatchAd and the reset methods. The singleton is found in the scene or created from a
 * Resources prefab. Every data method dereferences saveDatabase, which only Init creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    static SaveManager instance = null;
    public SaveDatabase saveDatabasePrefab;

    /// <summary>
    /// Both events start as empty lambdas, so they can be raised with no subscribers. The volume
    /// setters pass which channel changed.
    /// </summary>
    public Action<NativeAudioType> onChangeVolumeEvent = (a) => { };
    public static Action onCurrencyChanged = () => { };

    SaveDatabase saveDatabase;

    bool syncronizing = false;

    public static SaveManager Instance
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null check, so only a truly unassigned
            // field starts the search, not a destroyed object.
            if (ReferenceEquals(instance, null))
            {
                instance = GameObject.FindObjectOfType<SaveManager>();
            }
            if (ReferenceEquals(instance, null))
            {
                // With no manager in the scene, a prefab named "Save Manager" is loaded from
                // Resources, cloned, kept across scene loads and initialised. The clone's Awake
                // also assigns instance during Instantiate.
                instance = Resources.Load<SaveManager>("Save Manager");

                instance = Instantiate(instance);
                DontDestroyOnLoad(instance);
                instance.Init();
            }

            return instance;
        }
    }

    public bool Syncronizing
    {
        get
        {
            return syncronizing;
        }
    }

    void Awake ()
    {
        // A manager placed in the scene registers itself here, replacing any earlier reference.
        instance = this;
    }

    public void Init()
    {
        // The guard makes repeated calls create only one database, which is parented to this
        // object so it shares its lifetime.
        if (saveDatabase == null)
        {
            saveDatabase = Instantiate(saveDatabasePrefab, transform);
        }
    }

    #region LevelProgress

    /// <summary>
    /// Unlock-blocker flags live in the world-map section, while all other level progress lives in
    /// the in-game section.
    /// </summary>
    public bool IsUnlockBlockerConditionCompleted(int packNumber, int levelNumber)
    {
        return saveDatabase.WorldMapSave.GetProgressForLevel(packNumber, levelNumber).isUnlockedExtraConditionMet;
    }

    public void SetUnlockBlockerConditionCompleted(int packNumber, int levelNumber)
    {
        saveDatabase.WorldMapSave.GetProgressForLevel(packNumber, levelNumber).isUnlockedExtraConditionMet = true;
    }

    public GameSaveData.LevelProgressSave GetLevelProgress(int levelPack, int levelNumber)
    {
        return saveDatabase.InGameSave.GetProgressForLevel(levelPack, levelNumber);
    }

    public GameSaveData.LevelProgressSave GetDailyChallengeProgress()
    {
        return saveDatabase.InGameSave.DailyChallenge.progress;
    }

    public DailyChallengeDifficulty GetDailyChallengeDifficulty()
    {
        return saveDatabase.InGameSave.DailyChallenge.difficulty;
    }

    /// <summary>
    /// Each difficulty keeps its own record, and BallKilledOnDaily adds to that record's
    /// totalScore.
    /// </summary>
    public int GetDailyChallengeRecordForDifficutly(DailyChallengeDifficulty difficulty)
    {
        return saveDatabase.InGameSave.GetDailyChallangeRecordForDifficulty(difficulty).totalScore;
    }
    /// <summary>
    /// Counts at most one completion per daily period, because itsANewDay is consumed here and set
    /// again only by ClearDailyChallengeProgress. Reaching the configured count for Easy unlocks
    /// Medium, and for Medium unlocks Hard. For example, with noOfEasy at 3, the third counted Easy
    /// completion unlocks Medium.
    /// </summary>
    public void IncrementDailyChallengeCompletions(DailyChallengeDifficulty difficulty)
    {
        if (saveDatabase.InGameSave.dailyChallenge.itsANewDay)
        {
            Logger.Log("INCREMENT DAILY " + difficulty.ToString(), Color.yellow);
            switch (difficulty)
            {
                case DailyChallengeDifficulty.Easy:
                    saveDatabase.InGameSave.dailyChallenge.numberOfEasyCompleted++;
                    if(saveDatabase.InGameSave.dailyChallenge.numberOfEasyCompleted >= ConfigDatabase.Instance.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfEasy
                        && !IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Medium))
                    {
                        UnlockDailyChallengeDifficulty(DailyChallengeDifficulty.Medium);
                    }
                    break;
                case DailyChallengeDifficulty.Medium:
                    saveDatabase.InGameSave.dailyChallenge.numberOfMediumCompleted++;
                    if(saveDatabase.InGameSave.dailyChallenge.numberOfMediumCompleted >= ConfigDatabase.Instance.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfMedium
                        && !IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Hard))
                    {
                        UnlockDailyChallengeDifficulty(DailyChallengeDifficulty.Hard);
                    }
                    break;
                case DailyChallengeDifficulty.Hard:
                    saveDatabase.InGameSave.dailyChallenge.numberOfHardCompleted++;
                    break;
            }
            saveDatabase.InGameSave.dailyChallenge.itsANewDay = false;
        }
    }
    /// <summary>
    /// Returns -1 for any value other than Easy, Medium and Hard, such as Unselected.
    /// </summary>
    public int GetDailyChallengeCompletions(DailyChallengeDifficulty difficulty)
    {
        switch (difficulty)
        {
            case DailyChallengeDifficulty.Easy:
                return saveDatabase.InGameSave.dailyChallenge.numberOfEasyCompleted;
            case DailyChallengeDifficulty.Medium:
                return saveDatabase.InGameSave.dailyChallenge.numberOfMediumCompleted;
            case DailyChallengeDifficulty.Hard:
                return saveDatabase.InGameSave.dailyChallenge.numberOfHardCompleted;
            default:
                return -1;
        }

        
    }
    
    public void SetDailyChallengeDifficulty(DailyChallengeDifficulty difficulty)
    {
        saveDatabase.InGameSave.DailyChallenge.difficulty = difficulty;
    }

    public int GetDailyChallengePercentage()
    {
        return saveDatabase.InGameSave.DailyChallenge.percent;
    }

    public int GetDailyChallengeWinStreak()
    {
        return saveDatabase.InGameSave.DailyChallenge.winStreak;
    }




    /// <summary>
    /// Besides unlocking, this raises the notification and freshly-unlocked flags. Easy or any
    /// other value changes nothing but is still logged.
    /// </summary>
    public void UnlockDailyChallengeDifficulty(DailyChallengeDifficulty diff)
    {
        switch (diff)
        {
            case DailyChallengeDifficulty.Medium:
                saveDatabase.InGameSave.DailyChallenge.isMediumDifficultyUnlocked = true;
                saveDatabase.InGameSave.DailyChallenge.needToShowMediumUnlockedNotification = true;
                saveDatabase.InGameSave.DailyChallenge.isMediumDifficultyFreshlyUnlocked = true;
                break;
            case DailyChallengeDifficulty.Hard:
                saveDatabase.InGameSave.DailyChallenge.isHardDifficultyUnlocked = true;
                saveDatabase.InGameSave.DailyChallenge.needToShowHardUnlockedNotification = true;
                saveDatabase.InGameSave.DailyChallenge.isHardDifficultyFreshlyUnlocked = true;
                break;
        }
        Logger.Log(diff.ToString() + " DAILY UNLOCKED!", Color.magenta);
    }

    /// <summary>
    /// Easy is always available, and unknown values count as locked.
    /// </summary>
    public bool IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty diff)
    {
        switch (diff)
        {
            case DailyChallengeDifficulty.Easy:
                return true;
            case DailyChallengeDifficulty.Medium:
                return saveDatabase.InGameSave.DailyChallenge.isMediumDifficultyUnlocked;
            case DailyChallengeDifficulty.Hard:
                return saveDatabase.InGameSave.DailyChallenge.isHardDifficultyUnlocked;
            default:
                return false;
        }

    }

    /// <summary>
    /// Only Medium and Hard carry a notification flag; other values are ignored.
    /// </summary>
    public void SetDailyChallengeUnlockedNotification(DailyChallengeDifficulty diff, bool needToShow)
    {
        switch (diff)
        {
            case DailyChallengeDifficulty.Medium:
                saveDatabase.InGameSave.DailyChallenge.needToShowMediumUnlockedNotification = needToShow;
                break;
            case DailyChallengeDifficulty.Hard:
                saveDatabase.InGameSave.DailyChallenge.needToShowHardUnlockedNotification = needToShow;
                break;
        }
    }

    public bool GetDailyChallengeIsFreshlyUnlocked(DailyChallengeDifficulty diff)
    {
        switch (diff)
        {
            case DailyChallengeDifficulty.Medium:
                return saveDatabase.InGameSave.DailyChallenge.isMediumDifficultyFreshlyUnlocked;
            case DailyChallengeDifficulty.Hard:
                return saveDatabase.InGameSave.DailyChallenge.isHardDifficultyFreshlyUnlocked;
            default:
                return false;
        }
    }

    public bool GetDailyChallengeUnlockedNotificationIsNeededToShow(DailyChallengeDifficulty diff)
    {
        switch (diff)
        {
            case DailyChallengeDifficulty.Medium:
                return saveDatabase.InGameSave.DailyChallenge.needToShowMediumUnlockedNotification;
            case DailyChallengeDifficulty.Hard:
                return saveDatabase.InGameSave.DailyChallenge.needToShowHardUnlockedNotification;
            default:
                return false;
        }
    }

    /// <summary>
    /// Starts a new daily period by resetting progress, percent and difficulty. It also sets
    /// itsANewDay so one more completion can be counted, and clears the freshly-unlocked markers.
    /// </summary>
    public void ClearDailyChallengeProgress()
    {
        saveDatabase.InGameSave.DailyChallenge.progress = new GameSaveData.LevelProgressSave();
        saveDatabase.InGameSave.DailyChallenge.percent = 0;
        saveDatabase.InGameSave.DailyChallenge.difficulty = DailyChallengeDifficulty.Unselected;
        saveDatabase.InGameSave.DailyChallenge.itsANewDay = true;
        saveDatabase.InGameSave.DailyChallenge.collectedCoinsOnThisDay = 0;

        saveDatabase.InGameSave.DailyChallenge.isMediumDifficultyFreshlyUnlocked = false;
        saveDatabase.InGameSave.DailyChallenge.isHardDifficultyFreshlyUnlocked = false;


        // The win streak survives a gap of one day; it is zeroed only when DaysSincePreviousTime
        // reports more than one day since the last win.
        if (DailyEventController.DaysSincePreviousTime(saveDatabase.InGameSave.DailyChallenge.lastWinTime) > 1)//2 days
        {
            saveDatabase.InGameSave.DailyChallenge.winStreak = 0;
        }
    }

    public void IncrementDailyTries()
    {
        saveDatabase.InGameSave.DailyChallenge.progress.tries++;
        saveDatabase.InGameSave.DailyChallenge.totalTries++;
    }

    /// <summary>
    /// A success raises the streak only if at least one day has passed since the last recorded win,
    /// so several wins on the same day count once. lastWinTime is stored in DateTime binary form.
    /// </summary>
    public void DailyChallengeEnded(PlayStats playStats, bool success)
    {
        if (success && DailyEventController.DaysSincePreviousTime(saveDatabase.InGameSave.DailyChallenge.lastWinTime) > 0)
        {
            saveDatabase.InGameSave.DailyChallenge.lastWinTime = DateTime.Now.ToBinary();
            saveDatabase.InGameSave.DailyChallenge.winStreak++;
        }

        ClearOldDailyChallengeProgress();
    }

    /// <summary>
    /// Clears the daily state when the last registered launch is at least one day old. The
    /// comparison uses the time that RegisterGameLaunch stored.
    /// </summary>
    public void ClearOldDailyChallengeProgress()
    {
        int daysSincePreviousLaunch = DailyEventController.DaysSincePreviousTime(Instance.GetLastGameLaunchTime());
        Logger.Log("Days Since Previous Launch: " + daysSincePreviousLaunch);

        if (daysSincePreviousLaunch >= 1) //at least 1 day differ
        {
            Instance.ClearDailyChallengeProgress();
        }
    }

    /// <summary>
    /// A daily coin is stored in the daily progress, but it also adds to the player's permanent
    /// coin total and to the per-day count, then notifies currency listeners.
    /// </summary>
    public void DailyCoinCollected(Position position)
    {
        saveDatabase.InGameSave.DailyChallenge.progress.pickedUpCoins.Add(new GameSaveData.PositionForSave(position));
        saveDatabase.InGameSave.Player.coins++;

        saveDatabase.InGameSave.DailyChallenge.collectedCoinsOnThisDay++;

        onCurrencyChanged();
    }

    public bool IsDailyCoinCollected(Position position)
    {
        return saveDatabase.InGameSave.DailyChallenge.progress.pickedUpCoins.Contains(new GameSaveData.PositionForSave(position));
    }

    public int GetDailyChallengeCollectedCoinsThisDay()
    {
        return saveDatabase.InGameSave.DailyChallenge.collectedCoinsOnThisDay;
    }

    public void BallKilledOnDaily(DailyChallengeDifficulty difficulty, Position position, int percent)
    {
        // Only a death further along than the last recorded one counts, so replaying up to the
        // same point adds no score.
        if (saveDatabase.InGameSave.DailyChallenge.progress.lastDeathPosition.index < position.index)
        {
            // The score added is the gain over the stored percent. For example, with 30 stored and
            // a new 45, the record for this difficulty gains 15 and 45 becomes the stored value.
            int percentDifference = Mathf.Abs(percent - saveDatabase.InGameSave.DailyChallenge.percent);
            
            saveDatabase.InGameSave.GetDailyChallangeRecordForDifficulty(difficulty).totalScore += percentDifference;
            saveDatabase.InGameSave.DailyChallenge.percent = percent;

            saveDatabase.InGameSave.DailyChallenge.progress.lastDeathPosition = new GameSaveData.PositionForSave(position);

            // Only lane 0 is tracked, and only when the dictionary already has an entry for it.
            // That entry is replaced when the new position is further.
            int laneNumber = 0;
            var perLaneDict = GetDailyChallengeProgress().recordsPerLane;
            if (perLaneDict != null
                && perLaneDict.ContainsKey(laneNumber)
                && perLaneDict[laneNumber].index < position.index)
            {
                perLaneDict[laneNumber] = position;
            }

            // Reaching 100 percent counts a completion, which IncrementDailyChallengeCompletions
            // limits to one per daily period.
            if (percent >= 100)
                IncrementDailyChallengeCompletions(difficulty);

            Logger.Log("Daily Challenge score increment: " + percentDifference + " total: " + saveDatabase.InGameSave.GetDailyChallangeRecordForDifficulty(difficulty).totalScore, Color.yellow);
        }
    }

    /// <summary>
    /// Stores the launch time that ClearOldDailyChallengeProgress later compares against.
    /// </summary>
    public void RegisterGameLaunch(long time)
    {
        saveDatabase.InGameSave.DailyChallenge.lastLaunchTime = time;
    }

    public long GetLastGameLaunchTime()
    {
        return saveDatabase.InGameSave.DailyChallenge.lastLaunchTime;
    }

    #endregion

    #region Player

    public int GetTotalCollectedCoins()
    {
        return saveDatabase.InGameSave.Player.coins;
    }

    public int GetDiamonds()
    {
        return saveDatabase.InGameSave.Player.diamonds;
    }

    /// <summary>
    /// Each currency mutator below raises onCurrencyChanged after writing the new value.
    /// </summary>
    public void AddCoinsOutsideOfStage(int amount)
    {
        saveDatabase.InGameSave.Player.coins += amount;
        onCurrencyChanged();
    }

    public void SetCoinsToAmount(int amount)
    {
        saveDatabase.InGameSave.Player.coins = amount;
        onCurrencyChanged();
    }

    public void SetDiamonds(int amount)
    {
        saveDatabase.InGameSave.Player.diamonds = amount;
        onCurrencyChanged();
    }

    public void AddDiamonds(int amount)
    {
        saveDatabase.InGameSave.Player.diamonds += amount;
        onCurrencyChanged();
    }

    public void ReduceDiamonds(int amount)
    {
        saveDatabase.InGameSave.Player.diamonds -= amount;
        onCurrencyChanged();
    }

    public void ReduceCoins(int amount)
    {
        saveDatabase.InGameSave.Player.coins -= amount;
        onCurrencyChanged();
    }

    /// <summary>
    /// Negative pack or level numbers are ignored. Unlike DailyCoinCollected, this does not raise
    /// onCurrencyChanged.
    /// </summary>
    public void CoinCollected(int levelPackNumber, int levelNumber, Position position)
    {
        if (levelPackNumber < 0 || levelNumber < 0) { return; }

        saveDatabase.InGameSave.GetProgressForLevel(levelPackNumber, levelNumber).pickedUpCoins.Add(new GameSaveData.PositionForSave(position));
        saveDatabase.InGameSave.Player.coins++;

    }

    public bool IsCoinCollected(int levelPackNumber, int levelNumber, Position position)
    {
        return saveDatabase.InGameSave.GetProgressForLevel(levelPackNumber, levelNumber).pickedUpCoins.Contains(new GameSaveData.PositionForSave(position));
    }

    public bool IsLevelUnlcokked(int levelPack, int levelNumber)
    {
        return Is100Percent(levelPack, levelNumber);
    }

    /// <summary>
    /// Despite the name, this checks whether the preceding level is finished. Pack 0 level 0 is
    /// always open, level n needs level n-1 of the same pack, and level 0 of pack p needs the last
    /// level of pack p-1. For example, if pack p-1 has ten levels, that means index 9.
    /// </summary>
    public bool Is100Percent(int levelPack, int levelNumber)
    {
        if (levelPack == 0 && levelNumber == 0) { return true; }

        GameSaveData.LevelProgressSave requiredLevel;
        if (levelNumber > 0)
        {
            requiredLevel = GetLevelProgress(levelPack, levelNumber - 1);
        }
        else
        {
            int lastLevelOfPreviousPack = PrefabDatabase.Instance.levelPacks[levelPack - 1].levelResources.Length - 1;
            requiredLevel = GetLevelProgress(levelPack - 1, lastLevelOfPreviousPack);
        }

        return requiredLevel.finished;
    }

    public void GetLastPlayedStage(out int pack, out int level)
    {
        pack = saveDatabase.InGameSave.Player.lastPlayedPack;
        level = saveDatabase.InGameSave.Player.lastPlayedLevel;
    }

    /// <summary>
    /// GameEnded also writes these fields when a level is first finished, pointing them at the next
    /// level.
    /// </summary>
    public void SetLastPlayedStage(int pack, int level)
    {
        saveDatabase.InGameSave.Player.lastPlayedPack = pack;
        saveDatabase.InGameSave.Player.lastPlayedLevel = level;
    }

    public void IncrementNumberOfTries(int levelPackNumber, int levelNumber)
    {
        if (levelPackNumber < 0 || levelNumber < 0) { return; }

        saveDatabase.InGameSave.GetProgressForLevel(levelPackNumber, levelNumber).tries++;
    }

    public GameSaveData.TutorialProgressSave GetTutorialProgress(int tutorialSection)
    {
        return saveDatabase.InGameSave.GetTutorialProgress(tutorialSection);
    }

    public void IncrementTutorialTries(int tutorialSeciton)
    {
        saveDatabase.InGameSave.GetTutorialProgress(tutorialSeciton).tries++;
    }

    public void SetTutorialSection(int section)
    {
        saveDatabase.InGameSave.Player.tutorialSection = section;
    }

    public int GetTutorialSection()
    {
        return saveDatabase.InGameSave.Player.tutorialSection;
    }

    /// <summary>
    /// Records the result of a normal level run: best beat count, first finish and unlocking of the
    /// next level, coin completion, best points, pack-completion music and best progress. It sends
    /// analytics events for a first finish and for each new progress record.
    /// </summary>
    public void GameEnded(int levelPackNumber, int levelNumber, PlayStats playStats, bool success)
    {
        if (levelPackNumber < 0 || levelNumber < 0) { return; }

        // In a tutorial, a success counts only in tutorial section 3.
        if (GameController.Instance.IsTutorial)
        {
            success = (GameController.Instance.tutorialController.tutorialSection == 3 && success);
        }
        GameSaveData.LevelProgressSave levelProgress = saveDatabase.InGameSave.GetProgressForLevel(levelPackNumber, levelNumber);

        // A lower beat count is a better record, and wasRecordTime is flagged only when the level
        // was already finished before this run.
        if (levelProgress.recordRunNumberOfBeats > playStats.numOfBeats && success)
        {
            levelProgress.recordRunNumberOfBeats = playStats.numOfBeats;
            if (levelProgress.finished)
            {
                playStats.wasRecordTime = true;
            }
        }

        if (!levelProgress.finished)
        {
            levelProgress.finished = success;
            if (success)
            {
                GameSaveData.LevelProgressSave nextLevelProgress;
                int nextLevelPackNumber;
                int nextLevelNumber;
                // The next level is the following index in the same pack, or level 0 of the next
                // pack after a pack's last level. It becomes the last-played stage and is marked
                // as unlocked but not yet shown.
                if (levelNumber < PrefabDatabase.Instance.levelPacks[levelPackNumber].levelResources.Length - 1)
                {
                    nextLevelPackNumber = levelPackNumber;
                    nextLevelNumber = levelNumber + 1;
                    nextLevelProgress = GetLevelProgress(levelPackNumber, levelNumber + 1);
                }
                else
                {
                    nextLevelPackNumber = levelPackNumber + 1;
                    nextLevelNumber = 0;
                    nextLevelProgress = GetLevelProgress(levelPackNumber + 1, nextLevelNumber);
                }
                saveDatabase.InGameSave.Player.lastPlayedLevel = nextLevelNumber;
                saveDatabase.InGameSave.Player.lastPlayedPack = nextLevelPackNumber;
                nextLevelProgress.unlockedAndNotShown = true;
                LitJson.JsonData eventData = new LitJson.JsonData();
                // The analytics level id is the pack times 10 plus the level, so pack 2 level 3
                // reports 23.
                eventData["level"] = levelPackNumber * 10 + levelNumber;
                AnalysisManager.Instance.onEvent("FinishLevel", eventData);


            }
        }

        // Coins come from the level currently loaded in GameController, not from the pack and
        // level arguments. Each already picked-up position is subtracted, so a level with no coins
        // counts as all collected.
        LinkedList<TileData> tilesWithCoin = GameController.Instance.levelController.level.LevelData.ListPickups(PickupType.Coin);
        int totalNumberOfCoins = tilesWithCoin.Count;
        foreach (TileData tile in tilesWithCoin)
        {
            if (levelProgress.pickedUpCoins.Contains(new GameSaveData.PositionForSave(tile.position)))
            {
                totalNumberOfCoins--;
            }
        }
        if (totalNumberOfCoins <= 0)
        {
            levelProgress.allCoinsCollected = true;
        }
        else
        {
            levelProgress.allCoinsCollected = false;
        }
        if (success)
        {
            if (levelProgress.pointsCollected < playStats.NumberOfPointsCollected)
            {
                levelProgress.pointsCollected = playStats.NumberOfPointsCollected;
            }

            // Finishing a pack's last level grants every unowned track unlocked by that pack, and
            // the first track granted becomes the selected music.
            if (PrefabDatabase.Instance.IsLastLevelOfPack(levelPackNumber, levelNumber))
            {
                bool musicChanged = false;
                foreach (PrefabDatabase.MusicPrefabEntry music in PrefabDatabase.Instance.musicList)
                {
                    if (music.unlock == PrefabDatabase.MusicUnlock.LevelPackCompleteion
                        && music.unlockedByPack == levelPackNumber
                        && !SaveManager.Instance.HasMusic(music.musicType))
                    {
                        SaveManager.Instance.AddOwnedMusic(music.musicType);
                        if (!musicChanged)
                        {
                            SaveManager.instance.SetSelectedMusic(music.musicType);
                            musicChanged = true;
                        }
                    }
                }
            }
        }
        if (playStats.progress > levelProgress.percent)
        {
            levelProgress.percent = playStats.progress;
            playStats.wasRecord = true;

            LitJson.JsonData eventData = new LitJson.JsonData();
            eventData["level"] = levelPackNumber * 10 + levelNumber;
            float progress = levelProgress.percent;
            // Progress is bucketed as a fraction from 0 to 1. For example, 0.55 falls in "41 -
            // 60%", and anything above 0.99 reports "100%".
            if (progress <= 0.2)
            {
                eventData["progress"] = "0 - 20%";
            }
            else if (progress <= 0.4)
            {
                eventData["progress"] = "21 - 40%";
            }
            else if (progress <= 0.6)
            {
                eventData["progress"] = "41 - 60%";
            }
            else if (progress <= 0.8)
            {
                eventData["progress"] = "61 - 80%";
            }
            else if (progress <= 0.99)
            {
                eventData["progress"] = "81 - 99%";
            }
            else
            {
                eventData["progress"] = "100%";
            }
            AnalysisManager.Instance.onEvent("LevelProgress", eventData);
        }

    }

    /// <summary>
    /// Unlike the daily version, the last death position is overwritten on every death. Only the
    /// lane 0 record checks that the new position is further.
    /// </summary>
    public void BallKilled(int levelPackNumber, int levelNumber, Position position)
    {
        saveDatabase.InGameSave.GetProgressForLevel(levelPackNumber, levelNumber).lastDeathPosition = new GameSaveData.PositionForSave(position);
        int laneNumber = 0;
        var perLaneDict = GetLevelProgress(levelPackNumber, levelNumber).recordsPerLane;
        if (perLaneDict != null
            && perLaneDict.ContainsKey(laneNumber )
            && perLaneDict[laneNumber].index < position.index)
        {
            perLaneDict[laneNumber] = position;
        }
    }

    /// <summary>
    /// Both reset methods replace the save on disk with an empty one through the database.
    /// </summary>
    public void ResetAllProgress()
    {
        saveDatabase.CreateEmptySaveOnDisk();
    }

    public bool IsTutorialCompleted()
    {
        return saveDatabase.InGameSave.Player.tutorialCompleted;
    }

    public void RegisterTutorialCompleted()
    {
        saveDatabase.InGameSave.Player.tutorialCompleted = true;
    }

    /// <summary>
    /// Returns the first unfinished section in the range, or lastSection + 1 when all are finished.
    /// For sections 1 to 3 with 1 and 2 done it returns 3, and with all three done it returns 4.
    /// </summary>
    public int GetCurrentTutorialSection(int firstSection, int lastSection)
    {
        int currentSection = firstSection;
        for (; currentSection <= lastSection; currentSection++)
        {
            if (!saveDatabase.InGameSave.GetTutorialProgress(currentSection).finished)
            {
                break;
            }
        }
        return currentSection;
    }

    #endregion

    #region MainMenu

    public CharacterId GetUsedCharacter()
    {
        return saveDatabase.InGameSave.Player.selectedCharacter;
    }

    public void SetUsedCharacter(CharacterId character)
    {
        saveDatabase.InGameSave.Player.selectedCharacter = character;
    }

    /// <summary>
    /// Blob counts as owned without a saved entry.
    /// </summary>
    public bool HasOwnedCharacter(CharacterId character)
    {
        if (character == CharacterId.Blob)
        {
            return true;
        }

        foreach (GameSaveData.CharacterSave ch in saveDatabase.MainMenuSave.OwnedCharacters)
        {
            if (ch.character == character)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Duplicates are skipped, and Blob is never added because it already counts as owned.
    /// </summary>
    public void AddOwnedCharacter(CharacterId character)
    {
        if (!HasOwnedCharacter(character))
        {
            GameSaveData.CharacterSave newCharacter = new GameSaveData.CharacterSave(character);
            saveDatabase.MainMenuSave.OwnedCharacters.Add(newCharacter);
        }
    }

    /// <summary>
    /// Builds a new list from the saved entries only, so Blob appears only if the save holds an
    /// entry for it.
    /// </summary>
    public List<CharacterId> GetAllOwnedCharacters()
    {
        List<CharacterId> characterList = new List<CharacterId>();

        foreach (GameSaveData.CharacterSave character in saveDatabase.MainMenuSave.OwnedCharacters)
        {
            characterList.Add(character.character);
        }

        return characterList;
    }

    public GameSaveData.CharacterSave GetCharacter(CharacterId characterId)
    {
        foreach (GameSaveData.CharacterSave ch in saveDatabase.MainMenuSave.OwnedCharacters)
        {
            if (ch.character == characterId)
            {
                return ch;
            }
        }

        // A missing character falls back to a fresh Blob entry that is not stored in the owned
        // list. As a side effect, the selected character is switched to Blob.
        Logger.Log("WARNING! GetDefaultCharacter! ", Color.red);
        GameSaveData.CharacterSave defaultCharacter = new GameSaveData.CharacterSave(CharacterId.Blob);
        SetUsedCharacter(CharacterId.Blob);
        return defaultCharacter;
    }

    /// <summary>
    /// HatId.None counts as owned without a saved entry, and the HandId overloads below follow the
    /// same pattern.
    /// </summary>
    public bool HasOwnedAccesory(HatId hat)
    {
        if (hat == HatId.None)
        {
            return true;
        }

        foreach (GameSaveData.Hat accessory in saveDatabase.MainMenuSave.OwnedHats)
        {
            if (accessory.hatId == hat)
            {
                return true;
            }
        }
        return false;
    }

    public void AddOwnedAccesory(HatId hat)
    {
        if (!HasOwnedAccesory(hat))
        {
            GameSaveData.Hat newHat = new GameSaveData.Hat(hat);
            saveDatabase.MainMenuSave.OwnedHats.Add(newHat);
            Logger.Log("Hat added to ownedHats: "+hat.ToString());
        }
    }

    public List<HatId> GetAllOwnedHatAccesories()
    {
        List<HatId> accesoryList = new List<HatId>();

        foreach (GameSaveData.Hat accesory in saveDatabase.MainMenuSave.OwnedHats)
        {
            accesoryList.Add(accesory.hatId);
        }

        return accesoryList;
    }

    public GameSaveData.Hat GetAccessory(HatId id)
    {
        foreach (GameSaveData.Hat acc in saveDatabase.MainMenuSave.OwnedHats)
        {
            if (acc.hatId == id)
            {
                return acc;
            }
        }
        // An unowned hat yields a new None hat object rather than null.
        return new GameSaveData.Hat(HatId.None);
    }

    public bool HasOwnedAccesory(HandId hand)
    {
        if(hand == HandId.None)
        {
            return true;
        }

        foreach (GameSaveData.Hand accessory in saveDatabase.MainMenuSave.OwnedHands)
        {
            if (accessory.handId == hand)
            {
                return true;
            }
        }
        return false;
    }

    public void AddOwnedAccesory(HandId hand)
    {
        if (!HasOwnedAccesory(hand))
        {
            GameSaveData.Hand newHand = new GameSaveData.Hand(hand);
            saveDatabase.MainMenuSave.OwnedHands.Add(newHand);
            Logger.Log("Hand added to ownedHands: " + hand.ToString());
        }
    }

    public List<HandId> GetAllOwnedHandAccesories()
    {
        List<HandId> accesoryList = new List<HandId>();

        foreach (GameSaveData.Hand accesory in saveDatabase.MainMenuSave.OwnedHands)
        {
            accesoryList.Add(accesory.handId);
        }

        return accesoryList;
    }

    public GameSaveData.Hand GetAccessory(HandId id)
    {
        foreach (GameSaveData.Hand acc in saveDatabase.MainMenuSave.OwnedHands)
        {
            if (acc.handId == id)
            {
                return acc;
            }
        }
        return new GameSaveData.Hand(HandId.None);
    }

    public List<MusicType> GetOwnedMusicList()
    {
        List<MusicType> music = new List<MusicType>();

        foreach (GameSaveData.MusicSave musicSave in saveDatabase.MainMenuSave.OwnedMusicList)
        {
            music.Add(musicSave.type);
        }

        return music;
    }

    /// <summary>
    /// No duplicate check is made here; GameEnded calls HasMusic first. Adding a track always
    /// raises the new-music flag.
    /// </summary>
    public void AddOwnedMusic(MusicType type)
    {
        saveDatabase.MainMenuSave.OwnedMusicList.Add(new GameSaveData.MusicSave(type));

        SetNewMusicAvailable(true);
    }

    public bool IsNewMusicAvailable()
    {
        return saveDatabase.MainMenuSave.newMusicAvailable;
    }

    public void SetNewMusicAvailable(bool value)
    {
        saveDatabase.MainMenuSave.newMusicAvailable = value;
    }

    public bool HasMusic(MusicType type)
    {
        // The track unlocked through ads counts as owned without being in the owned list.
        if(saveDatabase.InGameSave.WatchAds.unlockMusic == type)
        {
            return true;
        }

        foreach (GameSaveData.MusicSave music in saveDatabase.MainMenuSave.OwnedMusicList)
        {
            if (music.type == type)
            {
                return true;
            }
        }

        return false;

    }

    public List<VoiceType> ExistsVoiceMakers
    {
        get
        {
            // The getter creates and stores an empty list when the saved one is null, so callers
            // never see null. The setter writes the main-menu data to disk at once.
            if (saveDatabase.MainMenuSave.VoiceMakerSettingsSave.existsVoiceType == null)
            {
                saveDatabase.MainMenuSave.VoiceMakerSettingsSave.existsVoiceType = new List<VoiceType>();
            }
            return saveDatabase.MainMenuSave.VoiceMakerSettingsSave.existsVoiceType;
        }
        set
        {
            saveDatabase.MainMenuSave.VoiceMakerSettingsSave.existsVoiceType = value;
            saveDatabase.Save(SaveDataType.MainMenuSaveData, true, true);
        }
    }
    #endregion

    #region Options

    public void ChangeLanguage(string languageCode)
    {
        saveDatabase.OptionsSave.Settings.language = languageCode;
    }

    public string GetLanguageCode(string defaultLanguage = "zh-CHS")
    {
        // An empty saved language means none was chosen, so the caller's default is returned.
        if (saveDatabase.OptionsSave.Settings.language == "")
        {
            return defaultLanguage;
        }
        else
        {
            return saveDatabase.OptionsSave.Settings.language;
        }
    }

    /// <summary>
    /// The volume setters change only memory and tell listeners which channel changed; nothing is
    /// written to disk until Save.
    /// </summary>
    public float MasterVolume
    {
        set
        {
            saveDatabase.OptionsSave.Settings.masterVolume = value;
            onChangeVolumeEvent(NativeAudioType.Master);
        }
        get
        {
            return saveDatabase.OptionsSave.Settings.masterVolume;
        }
    }

    public float MusicVolume
    {
        set
        {
            saveDatabase.OptionsSave.Settings.musicVolume = value;
            onChangeVolumeEvent(NativeAudioType.Music);
        }
        get
        {
            return saveDatabase.OptionsSave.Settings.musicVolume;
        }
    }

    public float SoundVolume
    {
        set
        {
            saveDatabase.OptionsSave.Settings.soundVolume = value;
            onChangeVolumeEvent(NativeAudioType.Sound);
        }
        get
        {
            return saveDatabase.OptionsSave.Settings.soundVolume;
        }
    }

    public bool TapIndicator
    {
        get
        {
            return saveDatabase.OptionsSave.Settings.tapIndicator;
        }
        set
        {
            saveDatabase.OptionsSave.Settings.tapIndicator = value;
        }
    }

    /// <summary>
    /// QualityManager reads and writes the active preset through these two methods.
    /// </summary>
    public QualityPreset GetQualityPreset()
    {
        return saveDatabase.OptionsSave.Settings.qualityPreset;
    }

    public void SetQualityPreset(QualityPreset preset)
    {
        saveDatabase.OptionsSave.Settings.qualityPreset = preset;
    }

    #endregion


    public MusicType GetSelectedMusic()
    {
        return saveDatabase.MainMenuSave.SelectedMusic.music;
    }

    /// <summary>
    /// GameEnded calls this when a pack completion unlocks music.
    /// </summary>
    public void SetSelectedMusic(MusicType music)
    {
        saveDatabase.MainMenuSave.SelectedMusic.music = music;
    }

    /// <summary>
    /// Always passes true as the third SaveDatabase.Save argument, while doBackup defaults to
    /// false.
    /// </summary>
    public void Save(SaveDataType saveDataType, bool doBackup = false)
    {
        Logger.Log("SaveManager.Save | saveDataType: "+ saveDataType, Color.green);
        saveDatabase.Save(saveDataType, doBackup, true);
    }

    public void SaveAllBackup()
    {
        saveDatabase.SaveAllBackup();
    }

    public void ResetSave()
    {
        saveDatabase.CreateEmptySaveOnDisk();
    }

    public void initWatchAd()
    {
        GameSaveData.WatchAdSave watchAds = saveDatabase.InGameSave.WatchAds;
        DateTime now = DateTime.Now;
        // The daily ad counter resets at 07:00 local time of the current date. Because that time
        // is built from today's date whatever the hour, the first launch on a new calendar date
        // resets the count even before 07:00. It then stores that day's 07:00, so later launches
        // on the same day leave the count alone.
        DateTime today = new DateTime(now.Year, now.Month, now.Day, 7, 0, 0);
        DateTime saveDate = DateTime.FromBinary(watchAds.lastLaunchTime);

        if (today > saveDate) // reset the count for today
        {
            watchAds.lastLaunchTime = today.ToBinary();
            watchAds.todayCount = 0;
        }

        // realtimeSinceStartup gives the seconds since the app started. The launch count grows by
        // one per call, and the in-game data is then written without a backup.
        watchAds.forceAdTime = Time.realtimeSinceStartup; // Past seconds from game open
        watchAds.totalLaunchCount += 1;

        Save(SaveDataType.InGameSaveData, false);
    }
    public GameSaveData.WatchAdSave GetWatchAds()
    {
        return saveDatabase.InGameSave.WatchAds;
    }
}
