/*
 * Runs the same purchase flow as the character version, for a hat or a hand accessory. Each
 * Refresh overload stores its id and sets accType, so later clicks go to the matching
 * OnAccessoryBoughtViaPopup overload. Both overloads then use Refresh1, which hides the options
 * and rebuilds the map from unlock type to condition. Only coin and diamond options are made
 * visible here. Coin and diamond clicks check the balance, notify the panel and deduct the price.
 * Any other stored type opens AccessoryInformationPopup with the condition, the id and a callback
 * typed for that id.
 */
using System.Collections.Generic;
using System;
using ALLETOR.GuiManager;

public class UnlockedByButtonForAccessories : UnityEngine.MonoBehaviour
{
    //Keys for popup messages.
    public static string ACCESSORY_UNLOKCED_BY = "ACCESSORY_UNLOKCED_BY";
    public static string ID = "ID";
    public static string CALLBACK = "CALLBACK";
    //Variables
    ////
    private Dictionary<UnlockType, AccesoriesDatabase.UnlockedBy> stuff = new Dictionary<UnlockType, AccesoriesDatabase.UnlockedBy>();
    private List<AccesoriesDatabase.UnlockedBy> unlockedBy;
    /// <summary>
    /// Only the Refresh overloads set this. Both hatId and handId are kept, but only the one that
    /// matches accType is used in OnClick.
    /// </summary>
    [UnityEngine.HideInInspector] public SampleAccessory.AccType accType;
    public HatId hatId;
    public HandId handId;
    public UnityEngine.UI.Text softText;
    public UnityEngine.UI.Text hardText;

    public UnityEngine.GameObject achiObject;
    public UnityEngine.GameObject videoObject;
    public UnityEngine.GameObject boxObject;
    public UnityEngine.GameObject softObject;
    public UnityEngine.GameObject hardObject;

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
        // The video button is wired up even though Refresh never makes videoObject visible in this
        // class.
        btn_videoObject.onClick.AddListener(delegate { OnVideoClick(); });
        btn_softObject.onClick.AddListener(delegate { OnSoftClick(); });
        btn_hardObject.onClick.AddListener(delegate { OnHardClick(); });
    }
    //Buil in Unity fucnions
    ////

    ////
    ////
    //Functions
    public CharacterCustomizationPanelUpgraded panel;
    /// <summary>
    /// The hat overload leaves handId as it was, and the hand overload leaves hatId as it was.
    /// </summary>
    public void Refresh(HatId id, List<AccesoriesDatabase.UnlockedBy> conditions)
    {
        stuff.Clear();
        unlockedBy = conditions;
        this.hatId = id;
        accType = SampleAccessory.AccType.hat;
        Refresh1();
    }

    public void Refresh(HandId id, List<AccesoriesDatabase.UnlockedBy> conditions)
    {
        stuff.Clear();
        unlockedBy = conditions;
        this.handId = id;
        accType = SampleAccessory.AccType.hand;
        Refresh1();
    }

    /// <summary>
    /// Needs unlockedBy to be set by one of the overloads. A repeated unlock type throws on
    /// Dictionary.Add, and the options after it are not shown.
    /// </summary>
    private void Refresh1()
    {
        achiObject.SetActive(false);
        videoObject.SetActive(false);
        boxObject.SetActive(false);
        softObject.SetActive(false);
        hardObject.SetActive(false);

        for (int i = 0; i < unlockedBy.Count; i++)
        {
            stuff.Add(unlockedBy[i].unlock, unlockedBy[i]);
            Refresh(unlockedBy[i]);
        }
    }

    /// <summary>
    /// There is no VideoAd case, so a video condition is stored in stuff but videoObject stays
    /// hidden.
    /// </summary>
    private void Refresh(AccesoriesDatabase.UnlockedBy by)
    {
        switch (by.unlock)
        {
            case UnlockType.Coin:
                softObject.SetActive(true);
                softText.text = by.coinValue.ToString();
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
    /// These throw KeyNotFoundException if no condition of that type was stored by the last
    /// Refresh.
    /// </summary>
    public void OnSoftClick() { OnClick(stuff[UnlockType.Coin]); }
    public void OnVideoClick() { OnClick(stuff[UnlockType.VideoAd]); }
    public void OnHardClick() { OnClick(stuff[UnlockType.Diamond]); }

    private void OnClick(AccesoriesDatabase.UnlockedBy ulockedBy)
    {
        Logger.Log("Unlocked By button: " + ulockedBy.unlock);
        if (ulockedBy.unlock == UnlockType.Coin)
        {
            if (SaveManager.Instance.GetTotalCollectedCoins() >= ulockedBy.coinValue)
            {
                // Sends the id that matches accType to the OnAccessoryBoughtViaPopup overload for
                // its id type; coins are taken off only after this call.
                switch (accType)
                {
                    case SampleAccessory.AccType.hat:
                        panel.OnAccessoryBoughtViaPopup(hatId);
                        break;
                    case SampleAccessory.AccType.hand:
                        panel.OnAccessoryBoughtViaPopup(handId);
                        break;
                }
                SaveManager.Instance.ReduceCoins(ulockedBy.coinValue);
            }
            else
            {
                GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.NotEnughCoin());
            }
            return;
        }
        if (ulockedBy.unlock == UnlockType.Diamond)
        {
            // As with coins, an equal balance is enough.
            if (SaveManager.Instance.GetDiamonds() >= ulockedBy.coinValue)
            {
                switch (accType)
                {
                    case SampleAccessory.AccType.hat:
                        panel.OnAccessoryBoughtViaPopup(hatId);
                        break;
                    case SampleAccessory.AccType.hand:
                        panel.OnAccessoryBoughtViaPopup(handId);
                        break;
                }
                SaveManager.Instance.ReduceDiamonds(ulockedBy.coinValue);
            }
            else
            {
                GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.NotEnughDiamond());
            }
            return;
        }
        // Reached by any stored type other than Coin and Diamond, including VideoAd if a video
        // click ever happens.
        var messages = new Dictionary<object, object>();
        messages[ACCESSORY_UNLOKCED_BY] = ulockedBy;

        switch (accType)
        {
            case SampleAccessory.AccType.hat:
                messages[ID] = hatId;
                // The delegate type differs by kind, Action<HatId> here and Action<HandId> below,
                // so whatever reads CALLBACK must match it to the type of the ID entry.
                messages[CALLBACK] = new System.Action<HatId>(panel.OnAccessoryBoughtViaPopup);
                break;
            case SampleAccessory.AccType.hand:
                messages[ID] = handId;
                messages[CALLBACK] = new System.Action<HandId>(panel.OnAccessoryBoughtViaPopup);
                break;
        }
        GuiPanelManager.Instance.OpenPopup("AccessoryInformationPopup", messages);
    }
    //Functions
    ////
}
