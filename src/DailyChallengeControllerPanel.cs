/*
 * Daily challenge menu. On opening it starts the countdown and fills each difficulty tile: unlock
 * progress, lock state, reward and, once a difficulty is chosen for the day, that day's progress.
 * The Play buttons save the choice and load the challenge scene. OnOpened sets the lock states
 * before SetupCoinTextsAndDisabledImages, because IsDisabled only has an effect on unlocked tiles.
 * The static Play methods build DailyChallengeData from a SegmentDatabase weight entry and the
 * ConfigDatabase coin and tile counts. The debug methods change saved progress and then run
 * OnOpened again to redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeControllerPanel : GiuPanel
{
    public DailyChallengeDifficultyObject easyLock;
    public DailyChallengeDifficultyObject mediumLock;
    public DailyChallengeDifficultyObject hardLock;

    public Text timeRemainingText;
    public Text chooseDifficultyForTheDayText;
    /// <summary>
    /// Static, so it keeps its value across scene loads; in this class only DebugAlwaysRandom
    /// changes it, and nothing here reads it.
    /// </summary>
    public static bool ignoreSeed = false;

    protected internal override void OnOpened(Dictionary<object, object> messages = null) {
        base.OnOpened(messages);

        // A new countdown coroutine starts every time OnOpened runs, including the debug reruns;
        // none is stopped in this class.
        StartCoroutine(DailyEventController.Instance.CountDownCoroutine(timeRemainingText));

        // The medium tile counts Easy completions and the hard tile counts Medium completions,
        // because each one unlocks from the level below. For example, 2 easy completions with
        // noOfEasy at 5 shows "2/5". The easy tile gets no count because it is always unlocked.
        mediumLock.completionText.text = SaveManager.Instance.GetDailyChallengeCompletions(DailyChallengeDifficulty.Easy) + "/" + ConfigDatabase.Instance.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfEasy;
        hardLock.completionText.text = SaveManager.Instance.GetDailyChallengeCompletions(DailyChallengeDifficulty.Medium) + "/" + ConfigDatabase.Instance.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfMedium;

        // The localized text's placeholder is filled with the same threshold that is shown in the
        // count above.
        mediumLock.completeDescriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("DailyChallenge.CompleteEasy"), ConfigDatabase.Instance.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfEasy);
        hardLock.completeDescriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("DailyChallenge.CompleteMedium"), ConfigDatabase.Instance.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfMedium);

        // Lock states are reset on every open and then raised from the save, so state left over
        // from an earlier open never carries over.
        easyLock.IsUnlocked = true;
        mediumLock.IsUnlocked = false;
        hardLock.IsUnlocked = false;

        if (SaveManager.Instance.IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Medium)) {
            mediumLock.IsUnlocked = true;
        }
        if (SaveManager.Instance.IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Hard)) {
            hardLock.IsUnlocked = true;
        }

        SetupCoinTextsAndDisabledImages();
    }

    /// <summary>
    /// First sets the default view: a "+ N" reward on each tile, no percent and every tile enabled.
    /// Then, for the chosen difficulty, it replaces that tile's reward with "collected / target"
    /// plus a percent, and disables the other unlocked tiles with an already-selected note. For
    /// example, Medium chosen with 30 of 50 coins collected shows "30 / 50".
    /// </summary>
    private void SetupCoinTextsAndDisabledImages() {
        int currentCollectedCoins = SaveManager.Instance.GetDailyChallengeCollectedCoinsThisDay();
        easyLock.coinText.text = "+ " + ConfigDatabase.Instance.dailyCoinsConfig.easyCoins;
        mediumLock.coinText.text = "+ " + ConfigDatabase.Instance.dailyCoinsConfig.mediumCoins;
        hardLock.coinText.text = "+ " + ConfigDatabase.Instance.dailyCoinsConfig.hardCoins;

        easyLock.percentText.text = "";
        mediumLock.percentText.text = "";
        hardLock.percentText.text = "";

        easyLock.IsDisabled = false;
        mediumLock.IsDisabled = false;
        hardLock.IsDisabled = false;
        DailyChallengeDifficulty difficulty = SaveManager.Instance.GetDailyChallengeDifficulty();
        switch (difficulty) {
            case DailyChallengeDifficulty.Unselected:
                // These repeat the defaults set above; only the prompt text changes in this case.
                easyLock.IsDisabled = false;
                mediumLock.IsDisabled = false;
                hardLock.IsDisabled = false;
                chooseDifficultyForTheDayText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.ChooseDifficultyForTheDay").ToUpper();
                break;
            case DailyChallengeDifficulty.Easy:
                easyLock.coinText.text = currentCollectedCoins + " / " + ConfigDatabase.Instance.dailyCoinsConfig.easyCoins;
                easyLock.percentText.text = SaveManager.Instance.GetDailyChallengePercentage().ToString()+"%";

                // Only unlocked tiles get the already-selected note, since a locked tile's
                // description still shows its unlock requirement. Easy is always unlocked, so the
                // Medium and Hard cases disable it without a check.
                if (SaveManager.Instance.IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Medium)) {
                    mediumLock.IsDisabled = true;
                    mediumLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyAlreadySelected");
                }
                if (SaveManager.Instance.IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Hard)) {
                    hardLock.IsDisabled = true;
                    hardLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyAlreadySelected");
                }
                // The enum value is passed to string.Format, so its name, such as Easy, fills the
                // placeholder before the whole line is uppercased.
                chooseDifficultyForTheDayText.text = string.Format(LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyForTheDay"), difficulty).ToUpper();
                break;
            case DailyChallengeDifficulty.Medium:

                mediumLock.coinText.text = currentCollectedCoins + " / " + ConfigDatabase.Instance.dailyCoinsConfig.mediumCoins;
                mediumLock.percentText.text = SaveManager.Instance.GetDailyChallengePercentage().ToString()+"%";

                easyLock.IsDisabled = true;
                easyLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyAlreadySelected");
                if (SaveManager.Instance.IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Hard)) {
                    hardLock.IsDisabled = true;
                    hardLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyAlreadySelected");
                }
                chooseDifficultyForTheDayText.text = string.Format(LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyForTheDay"), difficulty).ToUpper();
                break;
            case DailyChallengeDifficulty.Hard:
                hardLock.coinText.text = currentCollectedCoins + " / " + ConfigDatabase.Instance.dailyCoinsConfig.hardCoins;
                hardLock.percentText.text = SaveManager.Instance.GetDailyChallengePercentage().ToString()+"%";

                easyLock.IsDisabled = true;
                easyLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyAlreadySelected");
                if (SaveManager.Instance.IsDailyChallengeDifficultyUnlocked(DailyChallengeDifficulty.Medium)) {
                    mediumLock.IsDisabled = true;
                    mediumLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyAlreadySelected");
                }
                chooseDifficultyForTheDayText.text = string.Format(LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyForTheDay"), difficulty).ToUpper();
                break;
        }

        //freshly unlocked overrides the texts already set
        if (SaveManager.Instance.GetDailyChallengeIsFreshlyUnlocked(DailyChallengeDifficulty.Medium)) {
            mediumLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyFreshlyUnlocked");
        }
        if (SaveManager.Instance.GetDailyChallengeIsFreshlyUnlocked(DailyChallengeDifficulty.Hard)) {
            hardLock.completeDescriptionText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.DifficultyFreshlyUnlocked");
        }
    }
    /// <summary>
    /// Saves InGameSaveData first, then loads scene index 3 with the challenge data under the key
    /// "dailyChallenge". The data is stamped with local DateTime.Now.
    /// </summary>
    public static void PlayChallengeWithParams(Weight weight, int coins, int noOfTiles, DailyChallengeDifficulty difficulty) {
        SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
        Hashtable levelData = new Hashtable();
        DailyChallengeData data = new DailyChallengeData(DateTime.Now, weight, coins, noOfTiles, difficulty);
        levelData.Add("dailyChallenge", data);
        SceneLoader.LoadLevel((int)Scenes.Ingame, true, levelData);
    }
    /// <summary>
    /// Needs at least three dailyWeightEntries, since indexes 0, 1 and 2 serve easy, medium and
    /// hard.
    /// </summary>
    public static void PlayEasyChallenge() {
        PlayChallengeWithParams(SegmentDatabase.Instance.dailyWeightEntries[0], ConfigDatabase.Instance.dailyCoinsConfig.easyCoins, ConfigDatabase.Instance.dailyDifficultyTileConfig.easyTiles, DailyChallengeDifficulty.Easy);
    }
    public static void PlayMediumChallenge() {
        PlayChallengeWithParams(SegmentDatabase.Instance.dailyWeightEntries[1], ConfigDatabase.Instance.dailyCoinsConfig.mediumCoins, ConfigDatabase.Instance.dailyDifficultyTileConfig.mediumTiles, DailyChallengeDifficulty.Medium);
    }
    public static void PlayHardChallenge() {
        PlayChallengeWithParams(SegmentDatabase.Instance.dailyWeightEntries[2], ConfigDatabase.Instance.dailyCoinsConfig.hardCoins, ConfigDatabase.Instance.dailyDifficultyTileConfig.hardTiles, DailyChallengeDifficulty.Hard);
    }
    /// <summary>
    /// The difficulty is recorded before PlayChallengeWithParams calls Save, so that save runs
    /// after the choice is set.
    /// </summary>
    public void PlayEasy() {
        SaveManager.Instance.SetDailyChallengeDifficulty(DailyChallengeDifficulty.Easy);
        PlayEasyChallenge();
    }
    public void PlayMedium() {
        SaveManager.Instance.SetDailyChallengeDifficulty(DailyChallengeDifficulty.Medium);
        PlayMediumChallenge();
    }
    public void PlayHard() {
        SaveManager.Instance.SetDailyChallengeDifficulty(DailyChallengeDifficulty.Hard);
        PlayHardChallenge();
    }
    /// <summary>
    /// Unlocks both higher levels, saves, and reruns OnOpened with no messages to redraw the tiles.
    /// </summary>
    public void DEBUG_UnlockAllDifficulty() {
        SaveManager.Instance.UnlockDailyChallengeDifficulty(DailyChallengeDifficulty.Medium);
        SaveManager.Instance.UnlockDailyChallengeDifficulty(DailyChallengeDifficulty.Hard);
        SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
        OnOpened();
    }
    /// <summary>
    /// Clears the day's challenge progress so the panel redraws as though a new day had begun.
    /// </summary>
    public void DEBUG_TimeTravelOneDayForward() {
        SaveManager.Instance.ClearDailyChallengeProgress();
        SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
        OnOpened();
    }

    /// <summary>
    /// Each call flips the flag, so a second call turns it back off.
    /// </summary>
    public void DebugAlwaysRandom() {
        ignoreSeed = !ignoreSeed;
    }
}
