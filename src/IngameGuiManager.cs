/*
 * Drives the in-game GUI layer on top of GuiPanelManager: it switches the game's input off and on
 * around panel and popup transitions, plays the blanket animator's start and end triggers, and
 * routes the game-ended event to the next screen. Awake hooks the tutorial popup and subscribes to
 * level-data setup. That setup adds the in-game panel and generic popup hooks outside the
 * tutorial, and marks daily challenges. Start reads that mark to decide when the blanket lifts.
 * When a game ends, tutorial runs advance, retry or finish their section through popups, while
 * other runs open either the Dead Panel or the Results Panel.
 */
using UnityEngine;
using System.Collections;
using ALLETOR.GuiManager;
using SmartLocalization;
using System.Collections.Generic;
using System;

public class IngameGuiManager : GuiPanelManager
{
	/// <summary>
	/// Cover animator: Awake activates it, Start arranges its "GameInitialized" trigger, and
	/// BlanketGameEnded sends "GameEnded".
	/// </summary>
	public Animator blanketAnimator;

	/// <summary>
	/// Set during level-data setup for daily challenges; when true, Start lifts the blanket on
	/// GameController.onInitialized instead of when the first panel opens. Start reads it only
	/// once, so it matters only if it is set before Start runs.
	/// </summary>
	public bool needBlanketForMoar = false;

	protected override void Awake ()
	{
		base.Awake ();

		// Events
		GameController.Instance.onLevelDataSetEvent += onLevelDataSetEvent;

		#region Init dynamically popups
		// The tutorial popup gets its input hooks in every mode; the in-game panel and generic
		// popup are hooked only outside the tutorial, in onLevelDataSetEvent.
		AddGameInputControllerPopups<TutorialPopup> ("TutorialPopup");
		#endregion
		#region Get the blanketAnimator
		blanketAnimator.gameObject.SetActive (true);
		#endregion

        // FORCING TO MAX FRAME RATE
        Application.targetFrameRate = 60;
	}

	private void onLevelDataSetEvent ()
	{
		if (!GameController.Instance.IsTutorial) 
		{
			AddGameInputControllerPanels<IngameGuiPanel> ("Ingame/Ingame Panel");
			AddGameInputControllerPopups<GenericMessagePopup> ("GenericPopup");
		}
		if (GameController.Instance.IsDailyChallenge) {
			needBlanketForMoar = true;
		}
	}

	protected override void Start ()
	{
		base.Start ();

		// Default case: the blanket lifts as the initially open panel starts opening; for daily
		// challenges it waits for the game controller's initialization instead.
		if (!needBlanketForMoar) {
			GetLoadedPanelWithId (initiallyOpen.id).panel.onPreOpenedAction.AddListener (() => {
				blanketAnimator.SetTrigger ("GameInitialized");
			});
		} else {
			GameController.Instance.onInitialized += () => {
				blanketAnimator.SetTrigger ("GameInitialized");
			};
		}

		GameController.Instance.onGameEnded += OnGameEnded;
		GameController.Instance.onGameWillRestart += OnGameWillRestart;
	}


	/// <summary>
	/// Activates the cover object before triggering "GameEnded", so the trigger reaches an active
	/// animator even if the object was turned off.
	/// </summary>
	public void BlanketGameEnded() {
		blanketAnimator.gameObject.SetActive (true);
		blanketAnimator.SetTrigger ("GameEnded");
	}


	/// <summary>
	/// Re-enables input after half a second, or at once after a restart; the instance is checked
	/// again because it can be destroyed during the wait.
	/// </summary>
	IEnumerator SetEnableGameInputIEnumerator ()
	{
		yield return new WaitForSeconds (GameController.Instance.IsRestarted ? 0 : 0.5f);
		if (GameController.Instance != null)
			GameController.Instance.inputController.inputEnaled = true;
	}

	void SetEnableGameInput ()
	{
		StartCoroutine (SetEnableGameInputIEnumerator());
	}

	void SetDisableGameInput ()
	{
		if (GameController.Instance != null)
			GameController.Instance.inputController.inputEnaled = false;
	}

	/// <summary>
	/// Input is off from just before the panel opens until it has opened, and is switched off again
	/// as the panel starts to close; re-enabling goes through the delayed coroutine.
	/// </summary>
	void AddGameInputControllerPanels<PanelType>(string id) where PanelType : GiuPanel
	{
		GetLoadedPanelWithId(id).panel.onPreOpenedAction.AddListener(SetDisableGameInput);
		GetLoadedPanelWithId(id).panel.onPreWillClosedAction.AddListener(SetDisableGameInput);
		GetLoadedPanelWithId(id).panel.onPostOpenedAction.AddListener(SetEnableGameInput);
	}

	/// <summary>
	/// For popups, input stays off while the popup is shown: it is disabled before the popup opens
	/// and re-enabled after its closing step.
	/// </summary>
	void AddGameInputControllerPopups<PopupType>(string id) where PopupType : GiuPanel
	{
		GetLoadedPopupWithId(id).panel.onPreOpenedAction.AddListener(SetDisableGameInput);
		GetLoadedPopupWithId(id).panel.onPostWillClosedAction.AddListener(SetEnableGameInput);
	}


	void OnGameWillRestart ()
	{
		// Outside the tutorial, the in-game panel's open hooks disable input and then re-enable it
		// around this reopening.
		GuiPanelManager.Instance.OpenPanel ("Ingame/Ingame Panel");
	}

	void OnGameEnded (bool success)
	{
		if (GameController.Instance.IsTutorial)
		{
			// A failed tutorial run never advances the section; section 0 gets its own message,
			// and any later section gets a generic retry text.
			if (!success)
			{
				if (GameController.Instance.tutorialController.tutorialSection == 0)
				{
					TutorialSectionFailedAtCheckpoint (LanguageManager.Instance.GetTextValue ("Popup.Tutorial.YouDidn'tJumped5Times"));
				}
				else
				{
					TutorialSectionFailedAtCheckpoint (LanguageManager.Instance.GetTextValue ("Popup.Tutorial.TryAgain").ToUpper());
				}
				return;
			}

			// Sections 0 to 2 move on: for example, finishing section 1 stores 2 in the save and
			// restarts. Section 3 or any higher value ends the tutorial.
			switch (GameController.Instance.tutorialController.tutorialSection)
			{
			case 0:
			case 1:
			case 2:
				// Goto next section
				GameController.Instance.tutorialController.tutorialSection++;
				SaveManager.Instance.SetTutorialSection (GameController.Instance.tutorialController.tutorialSection);
				StartCoroutine (RestartGameAfter());
				break;
			case 3:
			default:
				// FINISH TUTORIAL SECTION, NO CONGRATULATIONS HERE, GO TO MAIN MENU AND ENJOY A NEW PLAYER FORM
				GuiPanelManager.Instance.OpenPopup ("GenericPopup", GenericMessageData.New ()
					.Header (LanguageManager.Instance.GetTextValue ("Popup.Tutorial.TutorialCompleted").ToUpper())
					.Message (LanguageManager.Instance.GetTextValue ("Popup.Tutorial.NowYouAreReady") )
					.Okay (() => { 
                        // Completion is saved before leaving, so the main menu sees the tutorial
                        // as done.
                        SaveManager.Instance.RegisterTutorialCompleted ();
						SaveManager.Instance.Save (SaveDataType.InGameSaveData, false);
						GameController.Instance.ReturnToMainMenu ();
					}).ToDictionary ());
				break;
			}
		}
		else
		{
			// Only a failed normal stage with an available checkpoint offers the Dead Panel; every
			// other ending, including any success, goes straight to the results.
			if (GameController.Instance.IsNormalStage && !success && GameController.Instance.playStatsController.IsCheckpointAvaible()) 
			{
				Dictionary<object,object> parameters = new Dictionary<object, object> ();
				parameters [DeadPanel.CHECKPOINT_VALUE] = 10;
				parameters [DeadPanel.COUNTDOWN_TIME] = 5;
				GuiPanelManager.Instance.OpenPanel ("Dead Panel", parameters);
			}
			else
			{
				GuiPanelManager.Instance.OpenPanel ("Results Panel");
			}
		}

	}

	/// <summary>
	/// Waits one frame before restarting, so the restart does not run inside the game-ended
	/// callback that started this coroutine.
	/// </summary>
	IEnumerator RestartGameAfter ()
	{
		yield return null;
		GameController.Instance.RestartGame (true);
	}

	/// <summary>
	/// Shows the failure tutorial popup: cancel returns to the main menu and OK replays; section 0
	/// restarts with false, later sections with true.
	/// </summary>
	void TutorialSectionFailedAtCheckpoint (string text)
	{
		Logger.Log ("Save Checkpoint, istutorial, nem sikerült!", Color.yellow);
		Dictionary<object, object> parameters = new Dictionary<object, object> ();
		parameters [TutorialPopup.TUTORIAL_POPUP_TEXT] = text;
		parameters [TutorialPopup.TUTORIAL_POPUP_ONCANCEL] = new System.Action (() => {
			GameController.Instance.ReturnToMainMenu();
		});
		parameters [TutorialPopup.TUTORIAL_POPUP_ONOK] = new System.Action (() => {
			if (GameController.Instance.tutorialController.tutorialSection == 0)
				GameController.Instance.RestartGame(false);
			else
				GameController.Instance.RestartGame(true);
		});
		parameters [TutorialPopup.TUTORIAL_POPUP_SUCCESS] = false;
		GuiPanelManager.Instance.OpenPopup ("TutorialPopup", parameters);
	}

	/// <summary>
	/// Success counterpart: OK raises and saves the section before restarting with true, and cancel
	/// returns to the main menu.
	/// </summary>
	void TutorialSectionSuccededAtCheckpoint (string text)
	{
		Logger.Log ("Save Checkpoint, istutorial, sikerült", Color.yellow);
		Dictionary<object, object> parameters = new Dictionary<object, object> ();
		parameters [TutorialPopup.TUTORIAL_POPUP_TEXT] = text;
		parameters [TutorialPopup.TUTORIAL_POPUP_ONCANCEL] = new System.Action (() => {
			GameController.Instance.ReturnToMainMenu();
		});
		parameters [TutorialPopup.TUTORIAL_POPUP_ONOK] = new System.Action (() => {
			GameController.Instance.tutorialController.tutorialSection++;
			SaveManager.Instance.SetTutorialSection (GameController.Instance.tutorialController.tutorialSection);
			Logger.Log("tutorial section ++: " + GameController.Instance.tutorialController.tutorialSection);
			GameController.Instance.RestartGame(true);
		});
		parameters [TutorialPopup.TUTORIAL_POPUP_SUCCESS] = true;
		GuiPanelManager.Instance.OpenPopup ("TutorialPopup", parameters);
	}
}
