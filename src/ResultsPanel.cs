/*
 * End-of-run results screen. OnOpened fills the title, percent, best percent, time and comment
 * according to the run mode, then wires the okay, restart, next and double-coins buttons;
 * OnWillClosed removes those listeners. A restart may first show a forced reward video, depending
 * on the launch count and the time since the last forced video. Double-coins plays a reward video
 * within the daily limit and, on success, animates the saved coin total upward. GetLevelNumber
 * turns a pack and level pair into one running level number, which the in-game HUD also uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ALLETOR.GuiManager;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ResultsPanel : GiuPanel {
    /// <summary>
    /// Starts as an empty action, so AnimateCoins can invoke it with no subscribers; other code can
    /// add handlers to react when the doubling animation starts.
    /// </summary>
    public static Action onCoinDoubledAnimation = () => { };

    public Text levelNameText;

    public Text percentText;
    public Text bestPercentText;
    public Text timeText;

    public Text satiricCommentText;

    public Text toDoubleCoinText;

    public Button okayButton;
    public List<Button> restartButton;
    public Button nextButton;
    public Button doubleButton;
    public List<GameObject> activeIfdoubleCoins;
    public List<GameObject> activeIfSuccess;
    public List<GameObject> activeIfFail;
    public GameObject bestLabel;
    public GameObject recordText;
    public GameObject bestTimeText;
    /// <summary>
    /// Set while a forced restart video is showing, so further restart presses are ignored until
    /// its result arrives.
    /// </summary>
    private bool WatchingAd;

    protected internal override void OnOpened(Dictionary<object, object> messages = null) {
        base.OnOpened(messages);

        // With no game controller, only a placeholder title is shown and no buttons are wired.
        if (GameController.Instance == null) {
            levelNameText.text = "NOPE";
            return;
        }

        satiricCommentText.text = "";
        satiricCommentText.gameObject.SetActive(false);

        string comment = null;

        recordText.SetActive(false);
        bestTimeText.SetActive(false);

        // The mode checks are separate ifs, so a later matching block would overwrite texts set by
        // an earlier one.
        if (GameController.Instance.IsTutorial) {
            float progress = GameController.Instance.PlayStats.progress;

            levelNameText.text = "Failed";
            percentText.text = string.Format("{0}%", Mathf.RoundToInt(progress * 100f));
            bestPercentText.text = "";
            bestLabel.SetActive(false);

            nextButton.gameObject.SetActive(false);

            // A completed tutorial hides every restart button as well as the next button.
            if (progress >= 1) {
                levelNameText.text = "Yaaaay!";
               restartButton.ForEach(b => b.gameObject.SetActive(false));
            }
        }

        if (GameController.Instance.IsNormalStage) {
            int levelPack = GameController.Instance.stageData.levelPackNumber;
            int levelNumber = GameController.Instance.stageData.levelNumber;

            float progress = GameController.Instance.PlayStats.progress;
            // The saved best is scaled by 100 like the current progress, so 0.8 shows 80%.
            float bestProgress = SaveManager.Instance.GetLevelProgress(levelPack, levelNumber).percent;

            int levelNr = GetLevelNumber(levelPack, levelNumber);

            levelNameText.text = string.Format(LanguageManager.Instance.GetTextValue("Theme" + levelPack)).ToUpper() + " - " + levelNr;
            percentText.text = string.Format("{0}%", Mathf.RoundToInt(progress * 100f));
            bestPercentText.text = string.Format("{0}%", Mathf.RoundToInt(bestProgress * 100f));

            recordText.SetActive(GameController.Instance.PlayStats.wasRecord);
            bestTimeText.SetActive(GameController.Instance.PlayStats.wasRecordTime);

            bool finished = GameController.Instance.PlayStats.progress >= 1;

            comment = SatiricCommentDatabase.Instance.GetNormalStageComment(finished);
            satiricCommentText.gameObject.SetActive(true);

            nextButton.gameObject.SetActive(finished);

            activeIfSuccess.ForEach(g => g.SetActive(finished));
            activeIfFail.ForEach(g => g.SetActive(!finished));
        }

        if (GameController.Instance.IsEndless) {
            levelNameText.text = "ENDLESS";
            // Endless runs show the last player tile index instead of a percentage.
            percentText.text = string.Format("Total {0} tiles", GameController.Instance.endlessController.lastPlayerPos.index);
            bestPercentText.text = "";

            nextButton.gameObject.SetActive(false);
        }

        if (GameController.Instance.IsDailyChallenge) {
            float progress = GameController.Instance.PlayStats.progress;
            float bestProgress = SaveManager.Instance.GetDailyChallengePercentage();

            levelNameText.text = LanguageManager.Instance.GetTextValue("DailyChallenge").ToUpper();
            percentText.text = string.Format("{0}%", Mathf.RoundToInt(progress * 100f));
            // Unlike a normal stage, the saved daily best is rounded without scaling by 100.
            bestPercentText.text = string.Format("{0}%", Mathf.RoundToInt(bestProgress));

            recordText.SetActive(GameController.Instance.PlayStats.wasRecord);
            bestTimeText.SetActive(GameController.Instance.PlayStats.wasRecordTime);

            bool finished = progress >= 1;

            comment = SatiricCommentDatabase.Instance.GetDailyStageComment(finished);
            satiricCommentText.gameObject.SetActive(true);

            nextButton.gameObject.SetActive(false);

            // Daily challenges show the fail set and hide the success set whether the run finished
            // or not.
            activeIfSuccess.ForEach(g => g.SetActive(false));
            activeIfFail.ForEach(g => g.SetActive(true));
        }

        // Doubling is offered only when the coin list is not empty, and the label shows twice the
        // collected count, so 7 coins gives 14.
        if (GameController.Instance.PlayStats.coinsCollected.Count <= 0) {
            doubleButton.gameObject.SetActive(false);
            activeIfdoubleCoins.ForEach(g => g.SetActive(false));
        } else {
            doubleButton.gameObject.SetActive(true);
            doubleButton.interactable = true;

            activeIfdoubleCoins.ForEach(g => g.SetActive(true));
            toDoubleCoinText.text = (GameController.Instance.PlayStats.NumberOfCoinsCollected * 2).ToString();
        }

        // Run time is beats divided by beats per minute, times 60; 240 beats at 120 BPM shows
        // "120.00 s".
        timeText.text = string.Format("{0:f2} s", GameController.Instance.PlayStats.numOfBeats / GameController.BPM * 60);

        okayButton.onClick.AddListener(OnReturnToMainMenuPressed);

        restartButton.ForEach(b => b.onClick.AddListener(RestartGame));

        nextButton.onClick.AddListener(() => {
            GameController.Instance.NextLevel();
        });
        doubleButton.onClick.AddListener(() => {
            // Within today's ad limit the reward video plays; otherwise a message popup reports
            // the limit.
            if (SaveManager.Instance.GetWatchAds().todayCount < ConfigDatabase.Instance.watchAdConfig.dailyCount) {
                AdvertManager.Instance.onRewardVideoResult = OnDoubleCoinsAdResult;
                AdvertManager.Instance.ShowRewardVideo();

                JsonData data = new JsonData();
                data["point"] = "MoreCoins";
                AnalysisManager.Instance.onEvent("WatchAd", data);
            } else {
               Dictionary<object, object> message = new Dictionary<object, object>();
               message["type"] = "watchadlimit";
               GuiPanelManager.Instance.OpenPopup("MessagePopup", message);
            }
        });

        // The comment stays null, and its text hidden, for tutorial and endless runs.
        if (comment != null) {
            StartCoroutine(AnimateText(comment));
        }
    }

    private void RestartGame() {
        if (!WatchingAd) {
            ConfigDatabase.WatchAdConfig watchAdConfig = ConfigDatabase.Instance.watchAdConfig;

            GameSaveData.WatchAdSave watchAdSave = SaveManager.Instance.GetWatchAds();

            float curTime = Time.realtimeSinceStartup;

            // A restart forces a video once the launch count reaches forceCountMin and at least
            // forceTimeSpan minutes of real time have passed since the last forced one; a span of
            // 3 needs 180 s.
            if (SaveManager.Instance.GetWatchAds().totalLaunchCount >= watchAdConfig.forceCountMin && curTime >= watchAdSave.forceAdTime + watchAdConfig.forceTimeSpan * 60) {
                WatchingAd = true;
                watchAdSave.forceAdTime = curTime;
                AdvertManager.Instance.onRewardVideoResult = OnResultRestartGame;
                AdvertManager.Instance.ShowRewardVideo();

                JsonData data = new JsonData();
                data["point"] = "RestartGame";
                AnalysisManager.Instance.onEvent("WatchAd", data);
            } else {
                GameController.Instance.RestartGame(GameController.Instance.IsTutorial);
            }
        }
    }

    private void OnResultRestartGame(bool result) {
        AdvertManager.Instance.onRewardVideoResult = null;
        // Restarts whatever the video result was, and clears the callback so a later video does
        // not call back here.
        GameController.Instance.RestartGame(GameController.Instance.IsTutorial);
        WatchingAd = false;
    }

    private void OnReturnToMainMenuPressed() {
        StartCoroutine(DelayedOnReturnToMainMenuPressed());
    }

    private IEnumerator DelayedOnReturnToMainMenuPressed() {
        // Editor test runs go straight back to the editor; otherwise the blanket plays for 0.6 s
        // of scaled time before the menu loads.
        if (GameController.Instance.IsEditorTest) {
            GameController.Instance.ReturnToEditor();
        } else {
            ((IngameGuiManager) GuiPanelManager.Instance).BlanketGameEnded();
            yield return new WaitForSeconds(0.6f);

            GameController.Instance.ReturnToMainMenu();
        }
    }

    private IEnumerator AnimateText(string msg) {
        satiricCommentText.text = msg;
        yield break;
    }

    public static int GetLevelNumber() {
        int levelPack = GameController.Instance.stageData.levelPackNumber;
        int levelNumber = GameController.Instance.stageData.levelNumber;

        return GetLevelNumber(levelPack, levelNumber);
    }

    /// <summary>
    /// Counts levels through all packs in order, so the result is zero-based and global. With packs
    /// of 10 and 8 levels, pack 1 level 2 gives 12, and a pair that is not found gives -1.
    /// </summary>
    private static int GetLevelNumber(int levelPack, int levelNumber) {
        int levelNr = 0;
        for (int i = 0; i < PrefabDatabase.Instance.levelPacks.Length; i++) {
            for (int j = 0; j < PrefabDatabase.Instance.levelPacks[i].levelResources.Length; j++) {
                if (i == levelPack && j == levelNumber) {
                    return levelNr;
                }
                levelNr++;
            }
        }

        return -1;
    }

    protected internal override void OnWillClosed(string id) {
        base.OnWillClosed(id);

        // Removes the listeners added in OnOpened, so the next opening does not stack them.
        okayButton.onClick.RemoveAllListeners();
        restartButton.ForEach(b => b.onClick.RemoveAllListeners());
        nextButton.onClick.RemoveAllListeners();
        doubleButton.onClick.RemoveAllListeners();
    }

    private void OnDoubleCoinsAdResult(bool result) {
        AdvertManager.Instance.onRewardVideoResult = null;
        if (result) {
            JsonData data = new JsonData();
            data["point"] = "MoreCoins";
            AnalysisManager.Instance.onEvent("WatchAdSuccess", data);

            // dailyCoinsDoubled allows only one successful doubling for these play stats, even if
            // the video is watched again.
            if (!GameController.Instance.PlayStats.dailyCoinsDoubled) {
                // Adds twice the collected count to the current total, so 7 coins with 100 saved
                // animates from 100 to 114.
                int diff = GameController.Instance.PlayStats.NumberOfCoinsCollected * 2;
                int oldCoin = SaveManager.Instance.GetTotalCollectedCoins();

                StartCoroutine(AnimateCoins(1.0f, oldCoin, oldCoin + diff));

                // Each successful doubling counts towards the daily limit that the double button
                // checks.
                SaveManager.Instance.GetWatchAds().todayCount++;
                SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);

                GameController.Instance.PlayStats.dailyCoinsDoubled = true;
            }
        }
    }

    private IEnumerator AnimateCoins(float animTime, int coin, int maxCoin) {
        // Waits one frame before timing starts, then fires onCoinDoubledAnimation.
        yield return null;

        float startTime = Time.time;
        float endTime = startTime + animTime;
        float animCoin;

        onCoinDoubledAnimation();

        do {
            yield return null;

            // t goes from 0 to 1 over animTime. Each frame the floored value is written to the
            // save and the label shows what remains, so 100 to 114 at halfway sets 107 and shows
            // 7.
            float t = Mathf.InverseLerp(startTime, endTime, Time.time);

            animCoin = Mathf.Lerp(coin, maxCoin, t);
            int iCoin = Mathf.FloorToInt(animCoin);

            SaveManager.Instance.SetCoinsToAmount(iCoin);
            toDoubleCoinText.text = (maxCoin - iCoin).ToString();
        } while (animCoin < maxCoin);
        SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);

        toDoubleCoinText.text = "";
        activeIfdoubleCoins.ForEach(g => g.SetActive(false));
    }
}
