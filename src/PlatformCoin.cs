/*
 * A level button on the world map. A click selects the coin, or opens a popup when the level is
 * locked, and LoadLevel stores the last played stage and loads the in-game scene with tutorial or
 * stage data. UpdateStatus reads save progress to set the lock, the percent text and its color,
 * and plays a staggered unlock animation for newly unlocked levels. Static state shared by all
 * coins holds the live instances, the shader color id, the click gate and the unlock count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR;
using UnityEngine;
using SmartLocalization;
using ALLETOR.GuiManager;

public class PlatformCoin : MonoBehaviour
{
    public LockDestruct destructor;

    public Gradient grad;

    Material material;

    public Transform _DEBUG;

    public Color defaultColor;

    public Color selectedColor;

    public Color lockedColor;

    public GameObject selectedGlow;

    public Color[] themeDefaultColors;

    public TextMesh levelIndexText;

    public TextMesh percentText;

    public GameObject lockObject;

    /// <summary>
    /// Filled in Awake and emptied in OnDestroy, so a click can deselect every live coin.
    /// </summary>
    static List<PlatformCoin> allCoins = new List<PlatformCoin>();

    public SphereCollider collider;

    /// <summary>
    /// The empty default handler lets it be invoked without subscribers.
    /// </summary>
    public static Action<PlatformCoin> OnBoom = (a) => { };

    /// <summary>
    /// -1 means not yet looked up; the first Awake caches the _StampColor id for all coins.
    /// </summary>
    static int colorId = -1;
    public bool locked;

    //Level Data
    public string levelResource;
    public int levelPackNumber;
    public int levelNumber;

    public WorldMapController controller;
    public Vector3 originalPos;
    public bool selected;

    /// <summary>
    /// Cleared while the locked-level popup is open and set again by its OK or close callback, so
    /// clicks on any coin are ignored in between.
    /// </summary>
    public static bool interactable = true;
    /// <summary>
    /// Counts the unlock animations started, so each further unlock waits half a second longer.
    /// </summary>
    public static int unlockIndex = 0;

    public void OnMouseUpAsButton()
    {
        StartCoroutine(ClickNextFrame());
    }

    void OnPopupClose()
    {
        interactable = true;
    }

    IEnumerator ClickNextFrame()
    {
        yield return null;
        if (!interactable)
            yield break;

        if (locked == true)
        {
            interactable = false;
            GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.New()
            .Header(LanguageManager.Instance.GetTextValue("Popup.Generic.LevelLocked").ToUpper())
            .Message(LanguageManager.Instance.GetTextValue("Popup.Generic.LevelLockedDescription"))
            .Okay(OnPopupClose)
            .Closeable(OnPopupClose)
            .ToDictionary());
            yield break;
        }

        allCoins.ForEach(p => p.Deselect());

        material.SetColor(colorId, selectedColor);
        selectedGlow.SetActive(true);
        selected = true;
        // Deselect undoes this shift by restoring originalPos.
        percentText.transform.parent.position += controller.offsetForPercent;
        controller.PlatformClicked(this);
    }

    public void LoadLevel()
    {
        StartCoroutine(DelayedLoadLevel());
    }

    IEnumerator DelayedLoadLevel()
    {
        if (locked == true)
        {
            Logger.Log("Loading locked level!");
        }

        SaveManager.Instance.SetLastPlayedStage(levelPackNumber, levelNumber);

        Hashtable levelData = new Hashtable();

        // Pack 0, level 0 is the tutorial, loaded from the first resource of the first pack
        // instead of levelResource.
        if (levelPackNumber == 0 && levelNumber == 0)
        {
            TutorialData data = new TutorialData();
            data.levelResource = PrefabDatabase.Instance.levelPacks[0].levelResources[0];
            levelData.Add(GameController.TutorialData, data);
        }
        else
        {
            StageData mapLevelData = new StageData(levelResource, levelPackNumber, levelNumber);
            levelData.Add(GameController.StageData, mapLevelData);
        }
        ((MainMenuGuiManager)GuiPanelManager.Instance).BlanketMakeDark();
        yield return new WaitForSeconds(0.6f);
        Shader.DisableKeyword("WORLD_MAP");
        SceneLoader.LoadLevel((int)Scenes.Ingame, true, levelData);
    }

    public void Deselect()
    {
        material.SetColor(colorId, themeDefaultColors[levelPackNumber]);
        selectedGlow.SetActive(false);
        percentText.transform.parent.position = originalPos;
        // The tutorial coin keeps its label shifted even when it is not selected.
        if (levelPackNumber == 0 && levelNumber == 0 && controller != null)
        {
            percentText.transform.parent.position += controller.offsetForPercent;
        }
        selected = false;
    }

    void Awake()
    {
        MeshRenderer mr = GetComponentInChildren<MeshRenderer>();
        // Works on its own material copy, so setting the stamp color on one coin leaves the others
        // unchanged.
        material = Instantiate(mr.material);
        mr.material = material;
        if (colorId == -1)
        {
            colorId = Shader.PropertyToID("_StampColor");
        }
        allCoins.Add(this);
        Deselect();

        collider = GetComponent<SphereCollider>();
    }

    IEnumerator StartAnim()
    {
        // The idle loop starts at a normalized time proportional to levelNumber, so neighbouring
        // coins are out of step.
        GetComponent<Animator>().Play("platformcoin_idle", 0, (levelNumber * 0.051415f));
        yield break;
    }

    void OnDestroy()
    {
        allCoins.Remove(this);
    }

    public void UpdateStatus()
    {
        locked = !SaveManager.Instance.IsLevelUnlcokked(levelPackNumber, levelNumber);
        GameSaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(levelPackNumber, levelNumber);

        bool unlockedAfterUpdated = progress.unlockedAndNotShown;

        Deselect();

        // Newly unlocked coins keep lockObject active like locked ones; the percent label is
        // hidden only when the coin is locked.
        lockObject.SetActive(locked || unlockedAfterUpdated);
        percentText.gameObject.SetActive(!locked);

        if (unlockedAfterUpdated)
        {
            // The first unlock waits 1 s, the second 1.5 s, the third 2 s.
            float delay = 1f + unlockIndex * 0.5f;
            destructor.Destruct(delay);
            StartCoroutine(BoomAfter(delay));
            unlockIndex++;
            progress.unlockedAndNotShown = false;
        }
        else
        {
            StartCoroutine(StartAnim());
        }

        // Progress 0.456 gives 46, shown as "46 %" and colored by grad at 0.46.
        int percent = Mathf.RoundToInt((SaveManager.Instance.GetLevelProgress(levelPackNumber, levelNumber).percent * 100));
        if (percentText != null)
        {
            if (locked)
            {
                percentText.text = "";
            }
            else
            {
                if (levelPackNumber == 0 && levelNumber == 0)
                {
                    percentText.text = LanguageManager.Instance.GetTextValue("WorldMap.Tutorial").ToUpper();
                    // The tutorial coin shows a localized label and returns before any gradient
                    // color is applied.
                    return;
                }
                percentText.text = percent.ToString() + " %";
                float ratio = percent / 100f;
                percentText.color = grad.Evaluate(ratio);
            }
        }
    }

    IEnumerator BoomAfter(float delay)
    {
        // Plays the destruct clip only once the coin is active in the hierarchy, then fires OnBoom
        // after the delay.
        yield return new WaitUntil(() => gameObject.activeInHierarchy);
        GetComponent<Animator>().Play("platformcoin_destruct");

        yield return new WaitForSeconds(delay);
        OnBoom(this);
    }
}
