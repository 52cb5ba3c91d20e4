/*
 * Death screen that offers to continue from a checkpoint while a countdown runs. Opening it reads
 * the price and countdown length from the message dictionary, then starts the timer and a colour
 * and clock-shader animation. The buy button is shown only if the saved coin total covers the
 * price. Buying the checkpoint or choosing the video both stop the timer and restart the game with
 * true, while giving up or letting the timer expire opens the results panel. Closing the panel
 * removes the button listeners and timer handlers that opening added.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class DeadPanel : GiuPanel {
   public static string CHECKPOINT_VALUE = "CHECKPOINT_VALUE";
   public static string COUNTDOWN_TIME = "COUNTDOWN_TIME";

   public Gradient timerGradient;
   public CountDown timer;
   public Button buyCheckpoint;
   public Button disableBuyCheckpoint;
   public Button videoForCheckpoint;
   public Button endItAll;
   public Text timerText;
   public Text valueText;
   public Text descriptionText;
   public Material clockMat;
   private int timeId;
   private int checkPointValue;
   private int countDownTime;

   protected override void Awake() {
      base.Awake();
      // The shader property ID is looked up once, so Colorize and OnDestroy can set the clock
      // material by ID.
      timeId = Shader.PropertyToID("_MyTime");
   }

   protected internal override void OnOpened(Dictionary<object, object> messages = null) {
      base.OnOpened(messages);

      // Keys missing from the messages keep the price and countdown from the previous opening (0
      // the first time). A zero countdown finishes inside FinalCountdown and opens the results
      // panel at once.
      if (messages != null) {
         if (messages.ContainsKey(CHECKPOINT_VALUE)) {
            checkPointValue = (int) messages[CHECKPOINT_VALUE];
         }

         if (messages.ContainsKey(COUNTDOWN_TIME)) {
            countDownTime = (int) messages[COUNTDOWN_TIME];
         }
      }

      valueText.text = checkPointValue.ToString();
      descriptionText.text = SatiricCommentDatabase.Instance.GetContinueFromCheckpointComment();

      timer.OnCountDownFinished += OnCountDownFinished;
      timer.OnTick += OnTick;
      timer.FinalCountdown(countDownTime);

      buyCheckpoint.onClick.AddListener(OnBuyCheckpointPressed);
      videoForCheckpoint.onClick.AddListener(OnVideoAdPressed);
      endItAll.onClick.AddListener(OnEndItAllPressed);


      StartCoroutine(Colorize(countDownTime));

      // For example, 40 coins against a price of 50 shows the disabled button instead of the buy
      // button.
      if (SaveManager.Instance.GetTotalCollectedCoins() < checkPointValue) {
         buyCheckpoint.gameObject.SetActive(false);
         disableBuyCheckpoint.gameObject.SetActive(true);
      } else {
         buyCheckpoint.gameObject.SetActive(true);
         disableBuyCheckpoint.gameObject.SetActive(false);
      }
   }

   private IEnumerator Colorize(float countDownTime) {
      float elapsed = 0f;
      while (enabled) {
         elapsed += Time.deltaTime;
         // The ratio runs from 0 to 1 over the countdown and picks the gradient colour and the
         // clock fill; for example, 2.5 s into a 5 s countdown it is 0.5.
         float ratio = elapsed / countDownTime;
         timerText.color = timerGradient.Evaluate(ratio);
         clockMat.SetFloat(timeId, ratio);
         while (timer.paused) {
            yield return null;
         }

         yield return null;
      }
   }

   private void OnDestroy() {
      clockMat.SetFloat(timeId, 0);
   }

   void OnTick(int sec) {
      timerText.text = "" + sec;
      StartCoroutine(GrowAndShrink());
   }

   /// <summary>
   /// Scales up by 2% a frame until the scale reaches at least 1.5 (21 frames, about 1.516), then
   /// down by 0.02 a frame (26 frames), and finally snaps back to 1.
   /// </summary>
   IEnumerator GrowAndShrink() {
      float scale = 1f;
      while (scale < 1.5f) {
         timerText.transform.localScale = Vector3.one * scale;
         scale = scale * 1.02f;
         yield return null;
      }

      while (scale > 1f) {
         timerText.transform.localScale = Vector3.one * scale;
         scale = scale - 0.02f;
         yield return null;
      }

      timerText.transform.localScale = Vector3.one;
   }

   public void OnGiveup() {
      GuiPanelManager.Instance.OpenPanel("Results Panel");
      Time.timeScale = 1f;
   }

   protected internal override void OnWillClosed(string id) {
      base.OnWillClosed(id);

      buyCheckpoint.onClick.RemoveAllListeners();
      videoForCheckpoint.onClick.RemoveAllListeners();
      endItAll.onClick.RemoveAllListeners();

      timer.OnCountDownFinished -= OnCountDownFinished;
      timer.OnTick -= OnTick;
   }

   private void OnBuyCheckpointPressed() {
      timer.Pause();
      SaveManager.Instance.ReduceCoins(checkPointValue);
      SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
      timer.Resume();

      timer.StopCountdown();
      GameController.Instance.RestartGame(true);
   }

   private void OnVideoAdPressed() {
      timer.StopCountdown();

      GameController.Instance.RestartGame(true);
   }

   private void OnEndItAllPressed() {
      GuiPanelManager.Instance.OpenPanel("Results Panel");
   }

   private void OnCountDownFinished() {
      GuiPanelManager.Instance.OpenPanel("Results Panel");
   }
}
