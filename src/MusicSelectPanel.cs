/*
 * Music selection panel. It builds one Disk per database entry and tracks the disk under the snap
 * scroller as selected. Start fills the list, subscribes to scroll events and, a frame later,
 * snaps to the saved music. Each scroll curves the disks and, when the index changes, moves the
 * rotate flag and refreshes the name, description and buttons. Unlocking plays a reward video
 * after a confirmation popup; selecting saves the choice and returns to the previous panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class MusicSelectPanel : GiuPanel
{
    public float radius;
    
    public Disk musicPrefab;
    public Vector3 mid;
    
    public ScrollRectSnap scrollRectSnap;

    public Text nameText, descriptionText;

    public Transform parentForDisks;

    public GameObject selectButton, buyButton, usingMusicObj;

    List<Disk> disks;
    /// <summary>
    /// Index into disks: the first disk when the saved music has none.
    /// </summary>
    int selected = 0;

    /// <summary>
    /// Last sample type passed to OnPlaySample. OnChange stops it on every refresh, so changing
    /// disks ends the preview.
    /// </summary>
    MusicType playingSampleType;

    public Action onMusicSelectOpened = delegate { };
    public Action onMusicSelectClosed = delegate { };

    public Action<MusicType> OnPlaySample = delegate { };
    public Action<MusicType> OnStopSample = delegate { };

    protected override void Awake()
    {
        base.Awake();

        onPreOpenedAction.AddListener(() =>
        {
            onMusicSelectOpened();
        });

        onPreWillClosedAction.AddListener(OnPreWillClosedAction);
    }

    void OnPreWillClosedAction()
    {
        SaveManager.Instance.Save(SaveDataType.MainMenuSaveData);
        onMusicSelectClosed();
    }

    IEnumerator Start()
    {
        PopulateScrollList(PrefabDatabase.Instance.musicList);

        scrollRectSnap.ScrollingEvent += Scrolling;

        // Waits one frame after populating before snapping to the saved music.
        yield return null;

        MusicType selectedMusic = SaveManager.Instance.GetSelectedMusic();
        selected = Mathf.Max(0, disks.FindIndex(d => d.music.musicType == selectedMusic));

        scrollRectSnap.SetSelectedID(selected);
        ForceScrolling(selected);
    }


    /// <summary>
    /// Unlike Scrolling, this re-selects even when index equals selected. OnOpened needs that
    /// because UpdateStatus replaced each disk's animator, which loses the earlier "rotate" flag.
    /// </summary>
    void ForceScrolling(int index)
    {
        CurveList(disks);

        if (selected >= 0) disks[selected].Deselect();

        selected = index;
        disks[index].Select();
        OnChange();
    }

    void Scrolling(int index)
    {

        CurveList(disks);

        if (selected != index)
        {
            if (selected >= 0) disks[selected].Deselect(); 

            selected = index;

            disks[index].Select();
            OnChange();
            
        }
    }

    /// <summary>
    /// The in-use check comes first, so the current music shows its in-use marker rather than the
    /// select button. Locked music shows only the buy button.
    /// </summary>
    void OnChange()
    {
        nameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Music.Name." + disks[selected].music.musicType.ToString());
        descriptionText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Music.Description." + disks[selected].music.musicType.ToString());

        if (disks[selected].music.musicType == SaveManager.Instance.GetSelectedMusic())
        {
            usingMusicObj.SetActive(true);
            selectButton.SetActive(false);
            buyButton.SetActive(false);
        }
        else if (disks[selected].music.IsUnlocked())
        {
            usingMusicObj.SetActive(false);
            selectButton.SetActive(true);
            buyButton.SetActive(false);
        }
        else
        {
            usingMusicObj.SetActive(false);
            selectButton.SetActive(false);
            buyButton.SetActive(true);
        }

        OnStopSample(playingSampleType);
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        disks.ForEach(d => d.UpdateStatus());

        ForceScrolling(selected);
        SaveManager.Instance.SetNewMusicAvailable(false);

        AnalysisManager.Instance.onEvent("EnterMusicPanel");
    }

    /// <summary>
    /// Moves each disk's z onto a circle: z = mid.x + sqrt(radius² + x² + 2·x·mid.z − mid.z²). For
    /// example, radius 10 with mid.x and mid.z both 0 gives z = sqrt(136) ≈ 11.66 at x = 6. The
    /// radicand must stay non-negative, or Mathf.Sqrt yields NaN. The lock overlay sits 75 units
    /// lower in z at the same x and y.
    /// </summary>
    void CurveList(List<Disk> list)
    {
        foreach (var disk in list)
        {
            var pos = disk.render.transform.position;
            var x = pos.x;
            var midX = mid.x;
            var midZ = mid.z;
            var z = midX + Mathf.Sqrt((radius * radius) + (x * x) + 2f * x * midZ - (midZ * midZ));
            pos.z = z;
            disk.render.transform.position = pos;

            disk.lockObject.transform.position = new Vector3(pos.x, pos.y, pos.z - 75f);
        }
    }

    void PopulateScrollList(List<PrefabDatabase.MusicPrefabEntry> musicList)
    {
        disks = new List<Disk>();
        foreach (var entry in musicList)
        {
            var disk = Instantiate(musicPrefab, parentForDisks, false);
            disk.music = entry;
            disks.Add(disk);

            // Each disk adds one screen, so the snap scroller's page count matches disks.
            scrollRectSnap.screens++;
            disk.UpdateStatus();
        }
    }

    public void PlayPreview()
    {
        playingSampleType = disks[selected].music.sampleType;
        OnPlaySample(playingSampleType);
    }

    public void OnBuySelectedPressed()
    {
        // Closing the popup does nothing. Okay registers OnBuySelectedResult before starting the
        // reward video.
        GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.New()
            .Message(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.UnlockMusic.Message"))
            .Header(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.UnlockMusic.Title").ToUpper())
            .Closeable(() =>
            {

            })
            .Okay(() =>
            {
                AdvertManager.Instance.onRewardVideoResult = OnBuySelectedResult;
                AdvertManager.Instance.ShowRewardVideo();
            })
            .ToDictionary());
    }

    private void OnBuySelectedResult(bool result)
    {
        // Clearing the callback handles each video result once. On success, the disk's music is
        // recorded as unlocked and saved. OnOpened then rebuilds all disk statuses and the
        // selection, and also repeats its analytics event.
        AdvertManager.Instance.onRewardVideoResult = null;
        if (result)
        {
            SaveManager.Instance.GetWatchAds().unlockMusic = disks[selected].music.musicType;
            SaveManager.Instance.Save(SaveDataType.InGameSaveData);
            OnOpened();
            OnChange();
        }
    }

    public void OnSelectPressed()
    {
        SaveManager.Instance.SetSelectedMusic(disks[selected].music.musicType);
        GuiPanelManager.Instance.BackToPreviousPanel();
    }

    /// <summary>
    /// Adds every MusicType value as owned, then refreshes disks and controls the same way a
    /// successful unlock does.
    /// </summary>
    public void DEBUG_UnlockAllMusicMethod()
    {
        foreach (MusicType musicType in Enum.GetValues(typeof(MusicType)))
        {
            SaveManager.Instance.AddOwnedMusic(musicType);
        }

        OnOpened();
        OnChange();
    }
}
