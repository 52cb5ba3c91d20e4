/*
 * Runs the voice maker screen, where the player records, plays back and deletes a short microphone
 * clip for each voice category. Clips are stored as WAV files named after the VoiceType under
 * persistentDataPath/Voice/. Selecting a category through the shared onChangeCategory event sets
 * the target type, file name and clip length, and auto-plays an existing clip. ButtonPressed is
 * the single dispatcher, using state to switch between recording, playback and stop; stopping a
 * recording saves it and plays it back. SaveManager's ExistsVoiceMakers list is reconciled with
 * the disk, and the buttons refresh 0.25 seconds after each action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class VoicemakerPanelController : GiuPanel
{
  public VoiceType defaultVoiceType;
  public AudioSource audioSource;
  public Text categoryNameText;
  public VoiceMakerCategoryButton[] selectorButtons;
  public TimeEvent onRecordAudioBegin;
  public Event onRecordAudioEnd;
  public TimeEvent onPlayAudioBegin;
  public Event onPlayAudioEnd;
  public VoiceEvent onChangeCategory;
  public Event onExistsSelectedVoice;
  public Event onNotExistsSelectedVoice;
  public Event onButtonsLock;
  public Event onButtonsUnlock;
  

  /// <summary>
  /// Counts recordings started since the panel was last opened; OnOpened resets it.
  /// </summary>
  [HideInInspector]
  public int recordNumber;
  
  [HideInInspector]
  public HashSet<VoiceType> overrideVoices;

  /// <summary>
  /// Coroutines started by ButtonPressed, SaveConfig and the watchdog, kept so Awake can stop them.
  /// </summary>
  private List<Coroutine> runningCoroutines;
  private Coroutine autoCheckButtonsCouroutine;
  private string path = "";
  private string fileName = "";
  private AudioClip audioClip;
  private State state;
  /// <summary>
  /// Recording length in seconds; replaced by the database entry whenever a category is chosen.
  /// </summary>
  private float clipSize = 5f;
  private float silence = 0.015f;
  private float volumeUp = 3f;
  private int buttonIndex;
  private int selectedIndex;

  public const float minPitchValue = .5f;
  public const float maxPitchValue = 3f;

  /// <summary>
  /// The field starts at NullClip, the first member. Every Stop action ends in Stopped, and Wait is
  /// only tested, in ButtonPlayOrStopSelectedVoice.
  /// </summary>
  public enum State
  {
    NullClip,
    Recording,
    Playing,
    Stopped,
    Deleted,
    Wait
  }
  
  public enum ActionType
  {
    None,
    Play,
    Stop,
    Record,
    Delete
  }

  public Action<VoiceType> onSavedVoice = (VoiceType a) => { };
  public Action onVoicemakerOpened = () => { };
  public Action onVoicemakerClosed = () => { };

  public void ButtonPlayOrStopSelectedVoice()
  {
    // Acts as a toggle: while anything is running, the same button stops it.
    if (state == State.Playing || state == State.Recording || state == State.Wait)
    {
      ButtonPressed(ActionType.Stop);
    }
    else
    {
      ButtonPressed(ActionType.Play);
    }
  }
  

  // 보이스 녹음 버튼
  public void ButtonRecordSelectedVoice()
  {
    ButtonPressed(ActionType.Record);
  }

  public void ButtonRemoveVoiceFile()
  {
    ButtonPressed(ActionType.Delete);
  }

  public void ButtonInteractableCategoryButtons(bool interactable)
  {
    for (int i = 0; i < selectorButtons.Length; i++)
    {
      selectorButtons[i].button.interactable = interactable;

      // Re-enabling restores the highlighted animation on the selected button and the normal one
      // on the rest.
      if (interactable)
      {
        // 카테고리 버튼 활성화시 마지막에 활성화된 버튼으로 돌아감 
        if (selectedIndex == i)
        {
          selectorButtons[i].animator.Play(selectorButtons[i].highlightedAnimation);
        }
        else
        {
          selectorButtons[i].animator.Play(selectorButtons[i].normalAnimation);
        }
      }
      else
      {
        selectorButtons[i].animator.Play(selectorButtons[i].disabledAnimation);
      }
    }
  }

  // 보이스메이커 사용법 팝업 호출 버튼
  public void ButtonVoiceMakerInfoPopup()
  {
    List<string> messages = new List<string>();
    // Reads keys VoiceMaker.Message1 to VoiceMaker.Message4 for the four message lines.
    for (int i = 1; i < 5; i++)
    {
      messages.Add(SmartLocalization.LanguageManager.Instance.GetTextValue($"VoiceMaker.Message{i}"));
    }

    GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.New()
      .Header(SmartLocalization.LanguageManager.Instance.GetTextValue("VoiceMaker.Info").ToUpper())
      .Message(messages[0], messages[1], messages[2], messages[3])
      .Closeable(null)
      .ToDictionary());
  }

  protected internal override void OnOpened(Dictionary<object, object> messages = null)
  {
    base.OnOpened(messages);
    
    // Each opening gets a fresh set and counter.
    overrideVoices = new HashSet<VoiceType>();
    recordNumber = 0;
    
    // The saved list is reconciled with the disk before the buttons read it.
    CkeckVoiceFiles();
    CheckExistsVoiceWithAllCategoryButton();

    CheckMirophonePermission();
    
    AnalysisManager.Instance.onEvent("EnterVoiceMakerPanel");
  }

  protected internal override void OnWillClosed(string id)
  {
    // Resetting the flag makes the first PlayVoice after the next opening skip playback again.
    setFirst = false;

    base.OnWillClosed(id);
  }

  void ClosedInfoPopup()
  {
    StartCoroutine(ClosedInfoPopupEnumerator());
  }

  void SetFirstCategory()
  {
    StartCoroutine(SetFirstCategoryEnumerator());
  }

  /// <summary>
  /// Hooked in Awake to the generic popup's close; waits two frames before re-reading the selected
  /// voice.
  /// </summary>
  IEnumerator ClosedInfoPopupEnumerator()
  {
    yield return null;
    yield return null;
    CheckSelectedVoice();
  }

  IEnumerator SetFirstCategoryEnumerator()
  {
    // A simulated click sends the first category through the same event path as a tap. The check
    // runs a frame later.
    selectorButtons[0].button.onClick.Invoke();
    yield return null;
    CheckSelectedVoice();
  }

  protected override void Awake()
  {
    base.Awake();

    if (runningCoroutines != null)
    {
      StopMyCoroutines();
    }

    runningCoroutines = new List<Coroutine>();
    
    audioListenerCamera = FindObjectOfType<GuiCamera>().gameObject;

    // Added before the buttons' listeners in the loop below, so the panel updates its type and
    // selection before each button sets its selected look.
    onChangeCategory.AddListener(OnChangedCategory);
    
    onPreOpenedAction.AddListener(() => { onVoicemakerOpened(); });
    onPreWillClosedAction.AddListener(() => { onVoicemakerClosed(); });
    // Stops recording or playback as the panel starts closing. Through Stop, this also saves a
    // recording in progress.
    onPreWillClosedAction.AddListener(() => { ButtonPressed(ActionType.Stop); });

    onPostOpenedAction.AddListener(SetFirstCategory);
    (GuiPanelManager.Instance.GetLoadedPopupWithId("GenericPopup").panel as GuiAnimatorControlledByPanel).onPostWillClosedAction.AddListener(ClosedInfoPopup);

    for (int i = 0; i < selectorButtons.Length; i++)
    {
      selectorButtons[i].Initialize(i, ref onChangeCategory);
    }
  }

  /// <summary>
  /// audio record microphone permission
  /// granted : true
  /// not granted : show popup to request permission
  /// </summary>
  /// <returns></returns>
  bool CheckMirophonePermission()
  {
    if (ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO))
      return true;

    // When permission is missing, this shows a popup whose Okay asks the system for it, and the
    // caller gets false at once.
    ButtonVoicemakerMirophonePermissionWarning();
    return false;
  }

  void ButtonVoicemakerMirophonePermissionWarning()
  {
    GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.New()
      .Header(SmartLocalization.LanguageManager.Instance.GetTextValue("VoiceMaker.MicrophonePermission").ToUpper())
      .Message(SmartLocalization.LanguageManager.Instance.GetTextValue("VoiceMaker.MicrophonePermissionMessage").ToUpper())
      .Okay(MicrophonePermissionRequest)
      .Closeable(null)
      .ToDictionary());
  }

  void MicrophonePermissionRequest()
  {
    if (!ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO))
    {
      ApplicationPermissions.RequestPermissions(PermissionType.RECORD_AUDIO);
    }
  }

  void OnChangedCategory(int index, VoiceType type)
  {
    ButtonChangeVoicemakerTypePressed(type, index);
    selectedIndex = index;
    CheckSelectedVoice();
  }

  void CheckSelectedVoice()
  {
    if (VoiceExists(selectorButtons[selectedIndex].voiceType))
    {
      onExistsSelectedVoice.Invoke();
    }
    else
    {
      onNotExistsSelectedVoice.Invoke();
    }
  }

  /// <summary>
  /// Restarts the watchdog so only one timer is pending; the old handle stays in runningCoroutines.
  /// </summary>
  void StartAutoCheckButtons()
  {
    if (autoCheckButtonsCouroutine != null)
    {
      StopCoroutine(autoCheckButtonsCouroutine);
    }

    autoCheckButtonsCouroutine = StartCoroutine(AutoCheckButtons());
    runningCoroutines.Add(autoCheckButtonsCouroutine);
  }

  IEnumerator AutoCheckButtons()
  {
    // Forces a Stop after twice the selected category's clip length, so 10 seconds for a 5-second
    // clip.
    yield return new WaitForSeconds(AudioDatabase.Instance.GetAudioData(defaultVoiceType).clipSize * 2f);
    ButtonPressed(ActionType.Stop);
  }
  
  bool setFirst = false;

  IEnumerator PlayVoice()
  {
    // The first call after each opening only sets setFirst and returns. So the first play request,
    // such as one from selecting the first category, plays nothing. runningAnimation also blocks
    // playback.
    if (runningAnimation || !setFirst)
    {
      setFirst = true;
      yield break;
    }

    AudioDatabase.VoiceEntry entry = null;

    WWW www = null;
    try
    {
      entry = AudioDatabase.Instance.GetAudioData(defaultVoiceType);
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }

    // State becomes Playing only after this frame. After a recording, this overwrites the Stopped
    // set by the same Stop call.
    yield return null;

    try
    {
      state = State.Playing;
      // Loads the saved WAV through a file URL.
      string filePath = "file:///" +  path + fileName;
      www = new WWW(filePath);  
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }
    
    if(www != null)
    {
      yield return www;
    }
    
    try
    {
      audioClip = www.GetAudioClip(false, false, AudioType.WAV);
      www.Dispose();
      audioSource.clip = audioClip;
      // Pitch is random on each playback. Higher pitch shortens playback, so the duration is
      // length / pitch: a 2-second clip at pitch 2 lasts 1 second.
      audioSource.pitch = Random.Range(entry.minPitch, entry.maxPitch);
      onPlayAudioBegin.Invoke(audioClip.length * (1 / audioSource.pitch));
      audioSource.Play();
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }
    
    yield return new WaitForSeconds(audioClip.length * (1 / audioSource.pitch));

    // State is still Playing here, so this Stop fires onPlayAudioEnd.
    ButtonPressed(ActionType.Stop);
  }

  IEnumerator RecordVoice()
  {
    // Without permission the popup has already been shown, and the method goes straight to Stop.
    if (CheckMirophonePermission())
    {
      yield return null;
      recordNumber++;
      audioSource.pitch = 1;
      state = State.Recording;

      try
      {
        // Records on the default device into a non-looping buffer of (int)clipSize + 2 seconds at
        // 48 kHz. clipSize 5 gives 7 seconds and 2.5 gives 4.
        audioClip = Microphone.Start(null, false, (int) clipSize + 2, 48000); // microphone   
      }
      catch (Exception e)
      {
        Logger.LogError(e);
      }

      yield return new WaitForSeconds(0.6f);
      // Listeners get clipSize - 0.6 after a 0.6-second lead-in. Recording then continues for
      // clipSize more seconds, about 5.6 s in all for a 5-second category.
      onRecordAudioBegin.Invoke(clipSize - 0.6f);
      yield return new WaitForSeconds(clipSize);
    }

    // Stop finds state Recording, then saves and plays back the take.
    ButtonPressed(ActionType.Stop);
  }

  private void Delete()
  {
    try
    {
      onButtonsLock.Invoke();
      ButtonPressed(ActionType.Stop);
      state = State.Deleted;
      audioClip = null;

      if (VoiceExists(defaultVoiceType))
      {
        // Remove is repeated until it returns false, so every duplicate entry goes.
        while (SaveManager.Instance.ExistsVoiceMakers.Remove(defaultVoiceType)) { }
      }
      File.Delete(path + fileName);
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }
    // Unlock runs even when deleting fails, as it sits outside the try.
    onButtonsUnlock.Invoke();
  }

  private void Save()
  {
    try
    {
      // Writes the WAV under the current file name and path. The last argument is 2 for types
      // whose name contains Jump and 4 for the others.
      SavWav.Save(fileName, audioClip, path,
        (defaultVoiceType.ToString().Contains("Jump") ? 2 : 4));
      if (!overrideVoices.Contains(defaultVoiceType))
      {
        overrideVoices.Add(defaultVoiceType);
      }
      
      SaveConfig();

      onSavedVoice.Invoke(defaultVoiceType);
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }
  }

  /// <summary>
  /// voice file check
  /// </summary>
  private void CkeckVoiceFiles()
  {
    try
    {
      if (SaveManager.Instance == null)
      {
        return; // singleton release path
      }
      
      string filePath = Application.persistentDataPath + "/Voice/";
      // Walks every VoiceType value. It drops entries whose file is gone and adds those whose file
      // exists, so the list follows the disk.
      VoiceType[] types = (VoiceType[]) Enum.GetValues(typeof(VoiceType));
      foreach (VoiceType type in types)
      {
        string fileName = type.ToString() + ".wav";
        
        // no file but exist voice
        if (!File.Exists(filePath + fileName) && VoiceExists(type))
        {
          while (SaveManager.Instance.ExistsVoiceMakers.Remove(type)) { }
        }

        // file but not exist voice
        else if (File.Exists(filePath + fileName) && !VoiceExists(type))
        {
          SaveManager.Instance.ExistsVoiceMakers.Add(type);
        }
      }
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }
  }

  /// <summary>
  /// update every category button by whether its voice exists
  /// </summary>
  private void CheckExistsVoiceWithAllCategoryButton()
  {
    for (int i = 0; i < selectorButtons.Length; i++)
    {
      CheckExistsVoiceWithCategoryButton(ref selectorButtons[i]);
    }
  }


  void CheckExistsVoiceWithCategoryButton(ref VoiceMakerCategoryButton button)
  {
    if (VoiceExists(button.voiceType))
    {
      button.onExistsVoice.Invoke();
    }
    else
    {
      button.onNotExistsVoice.Invoke();
    }
  }

  /// <summary>
  /// specific voice file exists
  /// </summary>
  bool VoiceExists(VoiceType type)
  {
    // False while SaveManager or its list isn't available.
    return SaveManager.Instance != null && SaveManager.Instance.ExistsVoiceMakers != null && SaveManager.Instance.ExistsVoiceMakers.Contains(type);
  }

  void SaveConfig()
  {
    try
    {
      // Returning here also skips the refresh scheduled at the end.
      if (!File.Exists(path + fileName))
      {
        return;
      }

      bool exists = false;

      foreach (VoiceType type in SaveManager.Instance.ExistsVoiceMakers)
      {
        if (type == defaultVoiceType)
        {
          exists = true;
          break;
        }
      }

      if (!exists)
      {
        SaveManager.Instance.ExistsVoiceMakers.Add(defaultVoiceType);
      }
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }

    runningCoroutines.Add(StartCoroutine(CheckAllCategryButton()));
  }


  public void ButtonPressed(ActionType actionType)
  {
    try
    {
      // Every action but Stop restarts the watchdog, so the watchdog's own Stop doesn't re-arm it.
      if (actionType != ActionType.Stop)
      {
        StartAutoCheckButtons();
      }
      

      switch (actionType)
      {
        case ActionType.Play:
          // Play while busy acts as stop. The early return leaves the refresh to the nested Stop
          // call.
          if (state == State.Playing || state == State.Recording)
          {
            onRecordAudioEnd.Invoke();
            ButtonPressed(ActionType.Stop);
            return;
          }
          else
          {
            runningCoroutines.Add(StartCoroutine(PlayVoice()));
          }
          
          break;
        case ActionType.Stop:
          try
          {
            if (audioSource.clip != null)
            {
              audioSource.Stop();
            }
            
            if (Microphone.IsRecording(null))
            {
              Microphone.End(null);
            }

            // Stopping a recording saves it and starts playback. PlayVoice reaches its first yield
            // before state is set to Stopped below, then sets Playing a frame later.
            if (state == State.Recording)
            {
              onRecordAudioEnd.Invoke();
              Save();
              runningCoroutines.Add(StartCoroutine(PlayVoice()));
            }

            if (state == State.Playing)
            {
              onPlayAudioEnd.Invoke();
            }

            onButtonsUnlock.Invoke();
            state = State.Stopped;
          }
          catch (Exception e)
          {
            Logger.LogError(e);
          }
          
          break;
        case ActionType.Record:
          // Record while busy only stops; a second press starts recording.
          if (state == State.Playing || state == State.Recording)
          {
            ButtonPressed(ActionType.Stop);
            return;
          }
          else
          {
            runningCoroutines.Add(StartCoroutine(RecordVoice()));
          }
          
          break;
        case ActionType.Delete:
          // Delete stops again inside itself, so Stop runs twice for this action.
          ButtonPressed(ActionType.Stop);
          Delete();
          break;
      }

      // Each action that gets here schedules a button refresh 0.25 seconds later.
      runningCoroutines.Add(StartCoroutine(CheckAllCategryButton()));
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }
  }

  IEnumerator CheckAllCategryButton()
  {
    yield return new WaitForSeconds(0.25f);
    CkeckVoiceFiles();
    CheckExistsVoiceWithAllCategoryButton();
    CheckSelectedVoice();
    // Passes the selected button's current interactable flag back in, refreshing the animations
    // without changing interactability.
    ButtonInteractableCategoryButtons(selectorButtons[selectedIndex].button.interactable);
  }

  void StopMyCoroutines()
  {
    foreach (Coroutine coroutine in runningCoroutines)
    {
      if (coroutine != null)
      {
        StopCoroutine(coroutine);
      }
    }
  }

  /// <summary>
  /// Serializable so these events can be wired in the inspector.
  /// </summary>
  [Serializable]
  public class Event : UnityEvent
  {
  }

  [Serializable]
  public class TimeEvent : UnityEvent<float>
  {
  }

  [Serializable]
  public class VoiceEvent : UnityEvent<int, VoiceType>
  {
  }

  public void ButtonChangeVoicemakerTypePressed(VoiceType voiceType, int buttonIndex)
  {
    try
    {
      AudioDatabase.VoiceEntry entry = AudioDatabase.Instance.GetAudioData(voiceType);
      // The label is the localised category name in upper case. BallJump categories add the
      // one-based button number, so index 0 shows " 1".
      categoryNameText.text = $"{SmartLocalization.LanguageManager.Instance.GetTextValue($"VoiceMaker.VoiceMakerName{entry.name.ToString()}").ToUpper()}{(entry.name == VoiceName.BallJump ? $" {buttonIndex + 1}" : "")}";
      defaultVoiceType = voiceType;
      this.buttonIndex = buttonIndex;
      // The file name follows the VoiceType name, the same name CkeckVoiceFiles looks for.
      fileName = voiceType.ToString() + ".wav";
      path = Application.persistentDataPath + "/Voice/";
      audioSource.pitch = 1;
      clipSize = entry.clipSize;

      // Auto-plays an existing clip only while the panel is active, since coroutines can't start
      // on an inactive object.
      if (VoiceExists(voiceType) && gameObject.activeInHierarchy)
      {
        ButtonPressed(ActionType.Play);
      }
    }
    catch (Exception e)
    {
      Logger.LogError(e);
    }
  }
}
