/*
 * Main menu panel: it shows the used character as a preview, remembers and reselects the last
 * play-mode toggle, and starts the chosen mode from Play. Each opening also shows daily-challenge
 * unlock news, records the launch time, fills the daily challenge labels and starts their
 * countdown. A rare-ad button is refreshed every frame from a repeating time window. Watching that
 * ad through AdvertManager grants diamonds, at most once per window and within a daily cap. Debug
 * helpers unlock every level, add currency, or load a single endless segment for testing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using LitJson;


public class MainMenuControllerPanel : GiuPanel
{
	public enum GameMode
	{
        none, race, adventure, endless, relay
	}

    #region PlayModesGuiControls

    public Text gameModeText;

    public MyToggleGroup playToggleGroup;

    public MenuToggle raceModeToggle;
    public MenuToggle adventureModeToggle;
    public MenuToggle endlessModeToggle;
    public MenuToggle relayModeToggle;

    public Transform selectedCharacterPosition;
    public MenuToggle lastPlayedModeToggle;

    public Text dailyChallengeDifficultyText;
    public Text dailyChallengePercentText;
    public Text dailyChallengeCountdownText;

    public GameObject newMusicText;

    #endregion

    [HideInInspector]
    public GameMode gameMode = GameMode.none;

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check; Awake adds
	/// ShowModeName to it.
	/// </summary>
	public System.Action<GameMode> onModeSelection = (GameMode a) => 
	{
	};
   	/// <summary>
   	/// The current preview instance; SpawnCharacter destroys it before creating the next one.
   	/// </summary>
   	private Ball selectedCharaterObject;

    protected override void Awake ()
    {
        base.Awake ();

        var culture = LanguageManager.Instance.GetCultureInfo (SaveManager.Instance.GetLanguageCode ("zh-CHS"));
        LanguageManager.Instance.ChangeLanguage (culture);

        Shader.DisableKeyword ("WORLD_MAP");
        playToggleGroup.Add (raceModeToggle);
        playToggleGroup.Add (adventureModeToggle);
        playToggleGroup.Add (endlessModeToggle);
        playToggleGroup.Add (relayModeToggle);

        gameModeText.text = LanguageManager.Instance.GetTextValue("MainMenu.Mode.SelectGameMode").ToUpper();
        onModeSelection += ShowModeName;
        // Adventure is the toggle selected on the first opening; later openings reselect whatever
        // was selected when the panel last closed.
        lastPlayedModeToggle = adventureModeToggle;

        updateRareAd();
    }

    void ShowModeName (GameMode mode)
    {
        // Builds the key from the enum name, e.g. adventure gives "MainMenu.Mode.adventure".
        gameModeText.text = LanguageManager.Instance.GetTextValue("MainMenu.Mode." + mode.ToString ()).ToUpper ();
    }

    protected override internal void OnOpened (Dictionary<object, object> messages = null)
    {
        base.OnOpened (messages);
        PostRenderEffect.normalEffect.Refresh ();
        // METAL_MULT stays disabled while the menu is open and is enabled again in OnWillClosed.
        Shader.DisableKeyword ("METAL_MULT");

        lastPlayedModeToggle.OnOpenedSelect ();

        SpawnCharacter ();
        InitDailyChallengeStuff();

        newMusicText.SetActive(SaveManager.Instance.IsNewMusicAvailable());
    }
    
    protected override internal void OnWillClosed (string id)
    {
        base.OnWillClosed (id);
        Shader.EnableKeyword ("METAL_MULT");
        // Remembered so that OnOpened can restore the same mode toggle next time.
        lastPlayedModeToggle = playToggleGroup.GetSelected () as MenuToggle;
    }

    public void DeactivateSelectedLaserBeforeMenuAnimation () 
    {
        lastPlayedModeToggle.laser.SetActive (false);
    }

    private void InitDailyChallengeStuff()
    {
        // At most one unlock popup per opening, medium before hard, and only when at least a day
        // has passed since the stored launch time. The flag is then cleared, so each popup is
        // shown once.
        if (SaveManager.Instance.GetDailyChallengeUnlockedNotificationIsNeededToShow(DailyChallengeDifficulty.Medium)
         && DailyEventController.DaysSincePreviousTime(SaveManager.Instance.GetLastGameLaunchTime()) >= 1)
        {
            Logger.Log("Need medium daily challenge unlocked popup", Color.yellow);
            GuiPanelManager.Instance.OpenPopup ("GenericPopup", GenericMessageData.New ()
                .Header (LanguageManager.Instance.GetTextValue ("DailyChallenge.DifficultyUnlocked").ToUpper ())
                .Message (LanguageManager.Instance.GetTextValue ("DailyChallenge.MediumDifficultyUnlocked").ToUpper ())
                .Okay ()
                .Closeable ()
                .ToDictionary ());
            SaveManager.Instance.SetDailyChallengeUnlockedNotification(DailyChallengeDifficulty.Medium, false);
        }
        else if (SaveManager.Instance.GetDailyChallengeUnlockedNotificationIsNeededToShow(DailyChallengeDifficulty.Hard)
         && DailyEventController.DaysSincePreviousTime(SaveManager.Instance.GetLastGameLaunchTime()) >= 1)
        {
            Logger.Log("Need hard daily challenge unlocked popup", Color.yellow);
            GuiPanelManager.Instance.OpenPopup ("GenericPopup", GenericMessageData.New ()
                .Header (LanguageManager.Instance.GetTextValue ("DailyChallenge.DifficultyUnlocked").ToUpper ())
                .Message (LanguageManager.Instance.GetTextValue ("DailyChallenge.HardDifficultyUnlocked").ToUpper ())
                .Okay ()
                .Closeable ()
                .ToDictionary ());
            SaveManager.Instance.SetDailyChallengeUnlockedNotification(DailyChallengeDifficulty.Hard, false);
        }

        SaveManager.Instance.ClearOldDailyChallengeProgress();

        // Recorded only after the day checks above, because those compare against the previous
        // launch time that this call overwrites.
        SaveManager.Instance.RegisterGameLaunch(DateTime.Now.ToBinary());
        Logger.Log("Next Save coming from | MainMenuControllerPanel", Color.green);
        SaveManager.Instance.Save(SaveDataType.InGameSaveData);

        SetupDailyChallengeIndicator();
        StartCoroutine(DailyEventController.Instance.CountDownCoroutine(dailyChallengeCountdownText));
    }

    private void SetupDailyChallengeIndicator()
    {
        DailyChallengeDifficulty difficulty = SaveManager.Instance.GetDailyChallengeDifficulty();

        // Unselected shows a prompt; any other difficulty uses its enum name, e.g.
        // "DailyChallenge.Medium".
        if (difficulty == DailyChallengeDifficulty.Unselected)
        {
            dailyChallengeDifficultyText.text = LanguageManager.Instance.GetTextValue("DailyChallenge.SelectDifficulty").ToUpper();
        }
        else
        {
            dailyChallengeDifficultyText.text = LanguageManager.Instance.GetTextValue
        ("DailyChallenge." + difficulty.ToString()).ToUpper();
        }


        dailyChallengePercentText.text = SaveManager.Instance.GetDailyChallengePercentage().ToString() + "%";
    }

	public void UnlockLevels ()
	{
	    // Marks every level of every pack as finished at full progress (percent 1.0), then saves
	    // once after the loops.
	    for (int levelPack = 0; levelPack < PrefabDatabase.Instance.levelPacks.Length; levelPack++)
	    {
	        for (int level = 0; level < PrefabDatabase.Instance.levelPacks [levelPack].levelResources.Length; level++)
	        {
	            GameSaveData.LevelProgressSave levelProgress = SaveManager.Instance.GetLevelProgress (levelPack, level);
	            levelProgress.percent = 1.0f;
	            levelProgress.finished = true;
	        }
	    }

		SaveManager.Instance.Save (SaveDataType.InGameSaveData);
	}

	public void PopTestTimeIsOverTip ()
	{

	}

	public void SpawnCharacter()
	{
		if (selectedCharaterObject != null)
		{
			Destroy (selectedCharaterObject.gameObject);
			selectedCharaterObject.transform.localScale *= 2;
		}
		// The preview is the used character's prefab, parented to the anchor with its Ball
		// component disabled so its script logic does not run. It is scaled up 200 times, moved to
		// layer 30, and has its particle systems turned off.
		Ball ballPrefab = PrefabDatabase.Instance.GetBallPrefab (SaveManager.Instance.GetUsedCharacter ());
		selectedCharaterObject = Instantiate (ballPrefab, selectedCharacterPosition.transform);
		selectedCharaterObject.GetComponent<Ball> ().enabled = false;
		selectedCharaterObject.transform.localPosition = Vector3.zero;
		selectedCharaterObject.transform.localScale *= 200;
		WorldMapController.SetLayerRecursive (selectedCharaterObject.gameObject, 30);
		foreach (var item in selectedCharaterObject.GetComponentsInChildren<ParticleSystem>()) {
			item.gameObject.SetActive (false);
		}
	}

	#region Play
	public void Play ()
	{
        // Uses the first toggle that is on, checked in this order; if none is on, nothing happens.
        if (raceModeToggle.isOn)
            PlayRace ();
        else if (adventureModeToggle.isOn)
            PlayAdventure ();
        else if (endlessModeToggle.isOn)
            PlayEndless ();
        else if (relayModeToggle.isOn)
            PlayRelay ();
	}
		

    /// <summary>
    /// Endless, race and relay only show the "comingsoon" message popup; only adventure and the
    /// daily challenge open a panel.
    /// </summary>
    private void PlayEndless ()
    {
        Logger.Log ("PLAY ENDLESS");
        GuiPanelManager.Instance.OpenPopup ("MessagePopup", new Dictionary<object, object>
            { {"type", "comingsoon"} });
    }

    private void PlayAdventure ()
    {
        Logger.Log ("PLAY ADVENTURE");
        GuiPanelManager.Instance.OpenPanel ("WorldMapPanel");

		AnalysisManager.Instance.onEvent ("EnterAdventureModePanel");
    }


    private void PlayRace ()
    {
        Logger.Log ("PLAY RACE");
        GuiPanelManager.Instance.OpenPopup ("MessagePopup", new Dictionary<object, object>
			{ {"type", "comingsoon"} });
    }

    private void PlayRelay ()
    {
        Logger.Log ("PLAY RELAY");
        GuiPanelManager.Instance.OpenPopup ("MessagePopup", new Dictionary<object, object>
			{ {"type", "comingsoon"} });
    }

    public void PlayDailyChallenge()
    {
        GuiPanelManager.Instance.OpenPanel("Daily Challenge Controller Panel");
		AnalysisManager.Instance.onEvent ("EnterDailyChallengePanel");
    }
	#endregion

	public void SelectSegment ()
	{
		Dictionary<object, object> parameters = new Dictionary<object, object> ();
		List<string> names = new List<string> ();
		// Only enabled segments are offered; the chosen name reaches OnOpenSegment through the
		// popup's okay delegate.
		SegmentDatabase.Instance.segments.FindAll (s => s.enabled).ForEach (s => {
			names.Add (s.name);
		});
		parameters [OpenFilePopup.LIST_OF_OPTIONS] = names;
		parameters [OpenFilePopup.OKAY_DELEGATE] = new System.Action<string> (OnOpenSegment);
		GuiPanelManager.Instance.OpenPopup ("LevelEditor/OpenFilePopupOnNewCanvas", parameters);
	}

	public void DEBUG_GiveMoney ()
	{
		SaveManager.Instance.AddCoinsOutsideOfStage (1000);
		SaveManager.Instance.AddDiamonds (1000);
		SaveManager.Instance.Save (SaveDataType.InGameSaveData);
	}

	void OnOpenSegment (string s)
	{
		// Loads the in-game scene with an EndlessData that names the single segment to test.
		EndlessData endlessData = new EndlessData ();
		endlessData.testSegment = s;
		Hashtable parameters = new Hashtable ();
		parameters.Add ("endlessData", endlessData);
		SceneLoader.LoadLevel ((int)Scenes.Ingame, true, parameters);
	}

    public void Update()
    {
        // Runs every frame so the rare-ad countdown label and button visibility stay current.
        updateRareAd();
    }
    
    public void onWatchAd()
    {
        GuiPanelManager.Instance.OpenPopup("WatchAd");
    }

    /// <summary>
    /// Unix epoch; subtracting it from the current UTC time gives the seconds stamp used by the
    /// rare-ad windows.
    /// </summary>
    static System.DateTime timeStampStartTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    public UnityEngine.UI.Button watchRareAdButton;
    public UnityEngine.UI.Text rareAdTime;
    /// <summary>
    /// Stamp taken when the video is requested; it is stored as the last watch time only when the
    /// reward is granted.
    /// </summary>
    long watchRareAdTime;
	/// <summary>
	/// Time is cut into windows of rareWaitTime plus rareWatchTime seconds, and the button hides if
	/// the last watch falls in the current window. Otherwise the label counts down the wait phase
	/// in white, then the rest of the watch phase in yellow. Example with wait 600 and watch 300:
	/// period is 900, and stamp 1900 gives offset 100 and shows 08:20 in white. Stamp 2600 gives
	/// offset 800, leaving 300 - 200 = 100, shown as 01:40 in yellow.
	/// </summary>
	public void updateRareAd() {
		long lastWatchTime = SaveManager.Instance.GetWatchAds().lastRareAdWatchTime;
		long nowStamp = (long)(System.DateTime.Now.ToUniversalTime() - MainMenuControllerPanel.timeStampStartTime).TotalSeconds;
		var config = ConfigDatabase.Instance.watchAdConfig;
		long period = config.rareWaitTime + config.rareWatchTime;
		if (nowStamp / period == lastWatchTime / period) {
			watchRareAdButton.gameObject.SetActive (false);
			return;
		}
		watchRareAdButton.gameObject.SetActive (true);
		long t = nowStamp % period;
		if (t <= config.rareWaitTime) {
			long left = config.rareWaitTime - t;
			rareAdTime.color = Color.white;
			rareAdTime.text = string.Format ("{0:D2}:{1:D2}", (left/60), left%60);
		} else {
			long left = t;
			left -= config.rareWaitTime;
			left = config.rareWatchTime - left;
			rareAdTime.color = Color.yellow;
			rareAdTime.text = string.Format ("{0:D2}:{1:D2}", (left/60), left%60);
		}
	}
    /// <summary>
    /// Uses the same window test as updateRareAd: nothing happens if an ad was already watched in
    /// this window, and the wait phase shows "rareadlimit". In the watch phase, the video is shown
    /// only while todayCount is below dailyCount; otherwise "watchadlimit" is shown.
    /// </summary>
    public void onWatchRareAd()
    {
		long lastWatchTime = SaveManager.Instance.GetWatchAds().lastRareAdWatchTime;
		long nowStamp = (long)(System.DateTime.Now.ToUniversalTime() - MainMenuControllerPanel.timeStampStartTime).TotalSeconds;
		var config = ConfigDatabase.Instance.watchAdConfig;
		long period = config.rareWaitTime + config.rareWatchTime;
		if (nowStamp / period != lastWatchTime / period) {
			watchRareAdButton.gameObject.SetActive (true);
			long t = nowStamp % period;
			if (t <= config.rareWaitTime) {
				GuiPanelManager.Instance.OpenPopup ("MessagePopup", new Dictionary<object, object>
				{ {"type", "rareadlimit"} });
			} else {
				if (SaveManager.Instance.GetWatchAds().todayCount < ConfigDatabase.Instance.watchAdConfig.dailyCount) {
					watchRareAdTime = nowStamp;
					// The callback is set before showing the video and cleared again in
					// onRareAdResult.
					AdvertManager.Instance.onRewardVideoResult = onRareAdResult;
					AdvertManager.Instance.ShowRewardVideo();
					JsonData json = new JsonData ();
					json ["point"] = "RareAd";
					AnalysisManager.Instance.onEvent ("WatchAd", json);
				} else {
					Dictionary<object, object> parameters = new Dictionary<object, object> ();
					parameters ["type"] = "watchadlimit";
					GuiPanelManager.Instance.OpenPopup ("MessagePopup", parameters);
				}
			}
		}
    }

    public void onRareAdResult(bool result)
    {
        // Clears the callback first so a later video result cannot reach this handler again; a
        // failed result changes nothing.
        AdvertManager.Instance.onRewardVideoResult = null;
        if (result)
        {
			JsonData json = new JsonData ();
			json ["point"] = "RareAd";
			AnalysisManager.Instance.onEvent ("WatchAdSuccess", json);

            var config = ConfigDatabase.Instance.watchAdConfig;
            Dictionary<object, object> rewardParms = new Dictionary<object, object>();
            rewardParms["diamonds"] = config.rareDiamondsReward;

			// Counts toward the daily cap and records the request stamp, so this window's button
			// stays hidden afterwards; everything is saved before the reward popup opens.
			SaveManager.Instance.GetWatchAds().todayCount += 1;
            SaveManager.Instance.AddDiamonds(config.rareDiamondsReward);
			SaveManager.Instance.GetWatchAds().lastRareAdWatchTime = watchRareAdTime;
            SaveManager.Instance.Save(SaveDataType.InGameSaveData);
            GuiPanelManager.Instance.OpenPopup("WatchAdReward", rewardParms);
        }
    }
}
