/*
 * In-game HUD that shows the stage title and try count, the progress percent, the coin total and
 * an optional tap indicator. Awake subscribes to the game controller's initialization, game-start
 * and stats events. Initialization captures the starting coin total, fills the texts and registers
 * the panel as an input listener, and every stats change calls Refresh. Opening the panel
 * subscribes TurnOffTapToContinue to game start, and closing it removes that handler again. In
 * debug mode the panel also shows a debug panel whose god-mode button is coloured by the current
 * state.
 */
using System.Collections.Generic;
using SmartLocalization;
using ALLETOR;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class IngameGuiPanel : GiuPanel, IInputListener {
   public Text tutorialText;
   public GameObject tutorialHolder;
   public Text objectiveText;
   public Text triesText;
   public GameObject tapToContinueObject;
   public PercentProgress percent;
   public GameObject dailyChallengeObject;
   public DailyChallengeDifficultyIndicator difficultyIndicator;
   public Text coinsCurrencyText;
   public RectTransform debugPanel;
   public Button godModeButton;
   public Text debugDailyChallengeSectionText;

   private bool needTapIndicator;
   private Canvas canvas;
   private string coinsAtGameStart;
   public GameObject pauseBtn;
   private GodMode godMode;

   protected override void Awake() {
      base.Awake();
      GameController.Instance.playStatsController.onPlayStatsChanged += OnPlayStatsChanged;
      GameController.Instance.onInitialized += OnGameInitialized;
      GameController.Instance.onGameStarted += OnGameStarted;
   }

   public void OnEnable() {
      debugPanel.gameObject.SetActive(DebugMode.IsDebug);
      if (DebugMode.IsDebug) {
         godMode = FindObjectOfType<GodMode>();
         ColorBlock cb = godModeButton.colors;
         // Green means god mode is on and red means off; the same colour is used for the normal,
         // highlighted and pressed states.
         cb.pressedColor = cb.normalColor = cb.highlightedColor = godMode.godMode ? Color.green : Color.red;
         godModeButton.colors = cb;
      }

      difficultyIndicator.gameObject.SetActive(false);
      canvas = GetComponentInParent<Canvas>();
      tutorialHolder.SetActive(false);
      // Tutorial runs show the tutorial holder and hide the progress percent and the pause button.
      if (GameController.Instance.IsTutorial) {
         tutorialHolder.SetActive(true);
         percent.gameObject.SetActive(false);
         pauseBtn.SetActive(false);
      } else {
         percent.gameObject.SetActive(true);
         pauseBtn.SetActive(true);
      }
   }

   private void OnGameStarted() {
      if (GameController.Instance.IsDailyChallenge) {
         difficultyIndicator.gameObject.SetActive(true);
         difficultyIndicator.Diff = SaveManager.Instance.GetDailyChallengeDifficulty();
      }

      objectiveText.transform.parent.GetComponent<Animator>().Play("SlideOut");
   }

   private void OnGameInitialized() {
      // Stored as text so Refresh can show the starting total plus the coins gained in this run.
      coinsAtGameStart = SaveManager.Instance.GetTotalCollectedCoins().ToString();
      Refresh();

      needTapIndicator = SaveManager.Instance.TapIndicator;
      TapIndicatorImage.Instance.gameObject.SetActive(needTapIndicator);

      GameController.Instance.inputController.AddInputListener(this);

      if (GameController.Instance.IsDailyChallenge) {
         objectiveText.text = LanguageManager.Instance.GetTextValue("DailyChallenge").ToUpper();
         // Shows the next attempt, so 2 saved tries gives the ordinal of 3.
         triesText.text = string.Format(LanguageManager.Instance.GetTextValue("Ingame.Tries").ToUpper(), NumberToOrdinal.ToOrdinal(SaveManager.Instance.GetDailyChallengeProgress().tries + 1, SaveManager.Instance.GetLanguageCode("zh-CHS")));
      } else if (GameController.Instance.IsTutorial) {
         objectiveText.text = "";
         triesText.text = "";
      }
      else if (GameController.Instance.IsNormalStage) {
         // The title is the localized theme name of the pack in upper case, followed by the global
         // level number from ResultsPanel.
         objectiveText.text = string.Format(LanguageManager.Instance.GetTextValue("Theme" + GameController.Instance.stageData.levelPackNumber)).ToUpper() + " - " + ResultsPanel.GetLevelNumber();
         triesText.text = string.Format(LanguageManager.Instance.GetTextValue("Ingame.Tries").ToUpper(), NumberToOrdinal.ToOrdinal(SaveManager.Instance.GetLevelProgress(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber).tries + 1, SaveManager.Instance.GetLanguageCode("zh-CHS")));
      }

      objectiveText.gameObject.SetActive(true);
      objectiveText.transform.parent.GetComponent<Animator>().Play("SlideIn");
   }

   private void OnPlayStatsChanged() {
      Refresh();
   }

   private void Refresh() {
      if (DebugMode.IsDebug) {
         if (GameController.Instance.IsDailyChallenge) {
            if (GameController.Instance.state == GameState.Playing) {
               debugDailyChallengeSectionText.text = EndlessController.Instance.GetSegmentNameForIndex(GameController.Instance.ballController.ball.GetPosition().index);
            }
         }
      }

      percent.SetProgress(GameController.Instance.PlayStats.progress);
      int diffCoins = GameController.Instance.PlayStats.NumberOfCoinsCollected;
      // For example, 120 coins at the start and 5 collected shows "120 +5"; with none collected it
      // shows only "120".
      if (diffCoins > 0) {
         coinsCurrencyText.text = coinsAtGameStart + " +" + diffCoins;
      } else {
         coinsCurrencyText.text = coinsAtGameStart;
      }
   }

   protected internal override void OnOpened(Dictionary<object, object> messages = null) {
      base.OnOpened(messages);
      // Paired with the removal in OnWillClosed, so each opening adds this handler once.
      GameController.Instance.onGameStarted += TurnOffTapToContinue;
      objectiveText.gameObject.SetActive(true);
      objectiveText.transform.parent.GetComponent<Animator>().Play("SlideIn");
   }

   private void TurnOffTapToContinue() {
      tapToContinueObject.SetActive(false);
   }

   protected internal override void OnWillClosed(string id) {
      base.OnWillClosed(id);
      GameController.Instance.onGameStarted -= TurnOffTapToContinue;
   }

   public void InputOccured(InputEventType inputType) {
      // Tap feedback appears only during play and only when the saved tap-indicator setting is on.
      if (GameController.Instance.state != GameState.Playing) return;
      if (!needTapIndicator) return;
      if (inputType == InputEventType.TapInput) {
         float beatTime = GameController.Instance.ballController.BeatTime;
         float jumpTime = GameController.Instance.ballController.JumpTime;
         float epsilon = GameController.Instance.ballController.Epsilon;
         // A tap counts as a hit when the beat and jump times differ by less than epsilon; for
         // example, beat 1.00, jump 1.03 and epsilon 0.05 give a hit.
         bool hit = Mathf.Abs(beatTime - jumpTime) < epsilon;

         TapIndicatorImage.Instance.gameObject.SetActive(true);
         Vector3 mousePosition = Input.mousePosition;
         // Converts the pointer's screen position through the canvas camera before placing the
         // indicator.
         Vector2 newLocalPosition = canvas.worldCamera.ScreenToWorldPoint(mousePosition);
         TapIndicatorImage.Instance.transform.localPosition = newLocalPosition;
         TapIndicatorImage.Instance.PlayAnim(hit);
      }
   }
}
