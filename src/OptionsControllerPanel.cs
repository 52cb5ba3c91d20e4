/*
 * Options panel. Each open rebuilds the credits scroll, the volume and tap toggles, and the
 * language and quality selectors from saved settings, and subscribes the toggle handlers.
 * OnWillClosed removes those handlers again, so each open adds them once. Closing saves
 * OptionsSaveData. A language change is applied to both the localization manager and the save,
 * then the quality labels are rebuilt in the new language. Debug actions mark the tutorial done,
 * rerun hardware quality detection, or reset the save and reload the scene.
 */
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionsControllerPanel : GiuPanel
{
    public CreditsController credits;
    public OptionsItem musicOptionsItem;
    public OptionsItem tapOptionsItem;

    public CycleThroughButton languageButton;
    public CycleThroughButton qualityButton;

    [HideInInspector]
    public List<SmartLocalization.SmartCultureInfo> languageList;

    [HideInInspector]
    public List<QualityPreset> qualityList = new List<QualityPreset>();

    protected override void Awake()
    {
        base.Awake();

        audioListenerCamera = FindObjectOfType<GuiCamera>().gameObject;
        onPreWillClosedAction.AddListener(OnPreWillClosedAction);
    }

    void OnPreWillClosedAction()
    {
        SaveManager.Instance.Save(SaveDataType.OptionsSaveData);
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        Initialize();
        musicOptionsItem.onClickAction += OnMusicClick;
        tapOptionsItem.onClickAction += OnTapClick;

    }

    void Initialize()
    {
        credits.ScrollInitializer();

        // Any volume above 0 shows the toggle as on.
        musicOptionsItem.Initialize(SaveManager.Instance.MasterVolume > 0 ? true : false);
        tapOptionsItem.Initialize(SaveManager.Instance.TapIndicator);

        LanguageInit();
        QualityInit();
    }

    void OnMusicClick()
    {
        // Writes only full (1) or zero volume, never an in-between level.
        if (musicOptionsItem.IsOn)
        {
            Logger.Log("Set Master Volume to ON", Color.green);
            SaveManager.Instance.MasterVolume = 1;
        }
        else
        {
            Logger.Log("Set Master Volume to OFF", Color.red);
            SaveManager.Instance.MasterVolume = 0;
        }
    }

    void OnTapClick()
    {
        if (tapOptionsItem.IsOn)
        {
            Logger.Log("Set Tap Indicator to ON", Color.green);
            SaveManager.Instance.TapIndicator = true;
        }
        else
        {
            Logger.Log("Set Tap Indicator to OFF", Color.red);
            SaveManager.Instance.TapIndicator = false;
        }
    }

    void LanguageInit()
    {
        languageList = SmartLocalization.LanguageManager.Instance.GetSupportedLanguages();

        var shownList = new List<string>();
        
        // Looks up the saved language code and applies it right away, so the displayed texts match
        // the selector before any click. selected is its index in the supported list.
        SmartLocalization.SmartCultureInfo currentLanguage=SmartLocalization.LanguageManager.Instance.GetCultureInfo(SaveManager.Instance.GetLanguageCode("zh-CHS"));
        int selected = languageList.IndexOf(currentLanguage);
        languageButton.dynamicText.text = currentLanguage.nativeName;
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(currentLanguage);

        foreach (var f in languageList)
        {
            shownList.Add(f.nativeName);
        }

        languageButton.Initialize(languageList, shownList, selected, (sCI) =>
        {
            Logger.Log("SET LANGUAGE TO " + sCI.englishName, Color.yellow);
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(sCI.languageCode);
            SaveManager.Instance.ChangeLanguage(sCI.languageCode);

            // The quality labels are localized, so they are rebuilt after a language change.
            QualityInit();
        });
    }

    void QualityInit()
    {
        qualityList.Clear();
        // Lists every preset in enum declaration order, which is also the cycling order.
        foreach (QualityPreset qP in System.Enum.GetValues(typeof(QualityPreset)))
        {
            qualityList.Add(qP);
        }
        var shownList = new List<string>();
        foreach (var f in qualityList)
        {
            // If the localized lookup throws, the raw enum name is shown instead.
            try
            {
                shownList.Add(SmartLocalization.LanguageManager.Instance.GetTextValue("Options.Quality." + f.ToString()).ToUpper());
            }
            catch (System.Exception)
            {
                shownList.Add(f.ToString());
            }
        }

        QualityPreset currentQuality = QualityManager.Instance.GetQuality().preset;
        int selected = qualityList.IndexOf(currentQuality);
        try
        {
            qualityButton.dynamicText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Options.Quality." + currentQuality.ToString()).ToUpper();
        }
        catch (System.Exception)
        {
            qualityButton.dynamicText.text = currentQuality.ToString();
        }
        // Reapplies the current preset so the applied quality matches the label.
        QualityManager.Instance.SetQuality(currentQuality);

        qualityButton.Initialize(qualityList, shownList, selected, qP =>
        {
            Logger.Log("SET QUALITY TO " + qP.ToString(), Color.yellow);
            QualityManager.Instance.SetQuality(qP);
        });
    }
    /// <summary>
    /// Registers the tutorial as completed and marks level (0, 0) finished at 100 percent on the
    /// progress object returned for it, then saves InGameSaveData.
    /// </summary>
    public void DebugTutorialDone()
    {
        Logger.Log("DEBUG TUTORIAL DONE", Color.magenta);

        SaveManager.Instance.RegisterTutorialCompleted();

        new PlayStats().progress = 1;
        GameSaveData.LevelProgressSave lps = SaveManager.Instance.GetLevelProgress(0, 0);
        lps.finished = true;
        lps.percent = 1;

        SaveManager.Instance.Save(SaveDataType.InGameSaveData);
    }

    public void DebugHardwareDetection()
    {
        Logger.Log("DEBUG Hardware Detection", Color.magenta);
        // Applies the detected quality level, then reinitializes so every control shows the new
        // settings.
        QualityManager.Instance.SetQuality(QualityHardwareDetection.Instance.CalculateQualityLevel());
        Initialize();
    }

    public void DebugResetSave()
    {
        Logger.Log("DEBUG Reset Save", Color.magenta);

        SaveManager.Instance.ResetSave();
        // Reloading the active scene rebuilds every object from the reset save.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);
        // Matches the two subscriptions made in OnOpened.
        musicOptionsItem.onClickAction -= OnMusicClick;
        tapOptionsItem.onClickAction -= OnTapClick;
    }
}
