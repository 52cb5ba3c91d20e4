/*
 * Shows the ways one character can be unlocked and carries out the one the player picks. Refresh
 * hides every option object, stores each unlock condition under its type, and shows the coin,
 * video or diamond option with its price. A button click looks up the stored condition for its
 * type. A coin or diamond click checks the SaveManager balance, tells the panel the character is
 * bought and then takes the price. Any other type opens a character information popup that is
 * given the panel's purchase callback. Refresh must run before any click.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ALLETOR.GuiManager;

public class UnlockedByButton : MonoBehaviour
{
    //Keys for popup messages.
    public static string BALL_UNLOKCED_BY = "BALL_UNLOKCED_BY";
    public static string CHARACTER_ID = "CHARACTER_ID";
    public static string CALLBACK = "CALLBACK";
    //Variables
    ////
    private Dictionary<UnlockType, PrefabDatabase.BallUnlokcedBy> stuff = new Dictionary<UnlockType, PrefabDatabase.BallUnlokcedBy>();
    private List<PrefabDatabase.BallUnlokcedBy> ballUnlockedBy;
    public CharacterId id;
    public UnityEngine.UI.Text softText;
    public UnityEngine.UI.Text hardText;

    public GameObject achiObject;
    public GameObject videoObject;
    public GameObject boxObject;
    public GameObject softObject;
    public GameObject hardObject;

    public UnityEngine.UI.Button btn_achiObject;
    public UnityEngine.UI.Button btn_videoObject;
    public UnityEngine.UI.Button btn_boxObject;
    public UnityEngine.UI.Button btn_softObject;
    public UnityEngine.UI.Button btn_hardObject;
    //Variables
    ////

    ////
    //Buil in Unity fucnions
    private void Awake()
    {
        // Only the video, coin and diamond buttons get a listener here; btn_achiObject and
        // btn_boxObject are given none.
        btn_videoObject.onClick.AddListener(delegate { OnVideoClick(); });
        btn_softObject.onClick.AddListener(delegate { OnSoftClick(); });
        btn_hardObject.onClick.AddListener(delegate { OnHardClick(); });
    }
    //Buil in Unity fucnions
    ////

    ////
    //Functions
    public CharacterSelectionPanelController panel;
    /// <summary>
    /// Keeps the caller's list by reference. Two conditions of the same type make Dictionary.Add
    /// throw ArgumentException, which stops the loop, so later options stay hidden.
    /// </summary>
    public void Refresh(CharacterId id, List<PrefabDatabase.BallUnlokcedBy> conditions)
    {
        stuff.Clear();
        ballUnlockedBy = conditions;
        this.id = id;
        achiObject.SetActive(false);
        videoObject.SetActive(false);
        boxObject.SetActive(false);
        softObject.SetActive(false);
        hardObject.SetActive(false);

        for (int i = 0; i < ballUnlockedBy.Count; i++)
        {
            stuff.Add(ballUnlockedBy[i].type, ballUnlockedBy[i]);
            Refresh(ballUnlockedBy[i]);
        }
    }

    /// <summary>
    /// Only Coin, VideoAd and Diamond make an option visible; other types are kept in stuff but get
    /// no visible object. coinValue is the price for both coins and diamonds.
    /// </summary>
    private void Refresh(PrefabDatabase.BallUnlokcedBy by)
    {
        switch (by.type)
        {
            case UnlockType.Coin:
                softObject.SetActive(true);
                softText.text = by.coinValue.ToString();
                break;
            case UnlockType.VideoAd:
                videoObject.SetActive(true);
                break;
            case UnlockType.Diamond:
                hardObject.SetActive(true);
                hardText.text = by.coinValue.ToString();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// These throw KeyNotFoundException if the last Refresh stored no condition of that type.
    /// </summary>
    public void OnSoftClick() { OnClick(stuff[UnlockType.Coin]); }
    public void OnVideoClick() { OnClick(stuff[UnlockType.VideoAd]); }
    public void OnHardClick() { OnClick(stuff[UnlockType.Diamond]); }

    private void OnClick(PrefabDatabase.BallUnlokcedBy ballUnlockedBy)
    {
        Logger.Log("Unlocked By button: " + ballUnlockedBy.type);
        if (ballUnlockedBy.type == UnlockType.Coin)
        {
            // An equal balance is enough: with 100 coins and a price of 100, the purchase goes
            // through and leaves 0.
            if (SaveManager.Instance.GetTotalCollectedCoins() >= ballUnlockedBy.coinValue)
            {
                // The panel is told about the purchase before the coins are taken off.
                panel.OnCharacterBought(id);
                SaveManager.Instance.ReduceCoins(ballUnlockedBy.coinValue);
            }
            else
            {
                GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.NotEnughCoin());
            }
            return;
        }
        if (ballUnlockedBy.type == UnlockType.Diamond)
        {
            if (SaveManager.Instance.GetDiamonds() >= ballUnlockedBy.coinValue)
            {
                panel.OnCharacterBought(id);
                SaveManager.Instance.ReduceDiamonds(ballUnlockedBy.coinValue);
            }
            else
            {
                GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.NotEnughDiamond());
            }
            return;
        }
        // Every type except Coin and Diamond ends here, VideoAd included; the popup gets the
        // condition, the id and a callback so it can call panel.OnCharacterBought itself.
        var messages = new Dictionary<object, object>();
        messages[BALL_UNLOKCED_BY] = ballUnlockedBy;
        messages[CHARACTER_ID] = id;
        messages[CALLBACK] = new System.Action<CharacterId>(panel.OnCharacterBought);
        GuiPanelManager.Instance.OpenPopup("CharacterInformationPopup", messages);
    }
    //Functions
    ////
}
