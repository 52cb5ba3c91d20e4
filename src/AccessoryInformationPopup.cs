/*
 * Shows a popup for a locked hat, face or hand accessory, with text and buttons that depend on how
 * the accessory is unlocked. OnOpened reads a callback from the messages dictionary, and the
 * callback's delegate type picks the hat, face or hand branch. That branch stores the id from the
 * messages, fills in the localized title and description, and wires the yes and debug buttons to
 * call the callback with that id and then close. The unlock type from the messages then adds to
 * the description and picks which of the yes, no and ok buttons are shown.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using ALLETOR;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryInformationPopup : GiuPanel
{
    public Text titleText;
    public Text descriptionText;

    public Button yesButton;
    public Button noButton;
    public Button okButton;

    [Tooltip("FOR DEBUG PURPOSE ONLY")]
    public Button debugUnlockButton;

    /// <summary>
    /// Only the branch that matches in OnOpened sets these ids. The button listeners read them when
    /// clicked, not when the listener is added.
    /// </summary>
    private HatId hatId;
    private FaceId faceId;
    private HandId handId;

    protected override void Awake()
    {
        base.Awake();

        // The debug unlock button is visible only when DebugMode.IsDebug is true.
        debugUnlockButton.gameObject.SetActive(DebugMode.IsDebug);
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        // Clearing listeners first stops a reused popup from firing an earlier open's callback
        // along with the new one. Listeners on noButton and okButton are not touched here.
        debugUnlockButton.onClick.RemoveAllListeners();
        yesButton.onClick.RemoveAllListeners();

        OnHatAccessoryBuying = null;
        OnFaceAccessoryBuying = null;
        OnHandAccessoryBuying = null;

        if (messages != null)
        {
            object data;
            // If the key is absent, data stays null, no type branch matches, and no yes or debug
            // listener is added.
            messages.TryGetValue(UnlockedByButton.CALLBACK, out data);

            if (data is Action<HatId>)
            {
                OnHatAccessoryBuying = data as Action<HatId>;
                // The lambda captures the field, so setting hatId a few lines below is still in
                // time for the click.
                yesButton.onClick.AddListener(() =>
                {
                    OnHatAccessoryBuying(hatId);
                    Close();
                });
                debugUnlockButton.onClick.AddListener(() =>
                {
                    OnHatAccessoryBuying(hatId);
                    Close();
                });
                // The indexer throws KeyNotFoundException if ID is missing, and the cast throws
                // InvalidCastException if the stored value is not a HatId.
                hatId = (HatId)messages[UnlockedByButtonForAccessories.ID];
                titleText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.InformationPopup.Locked"),
                    LanguageManager.Instance.GetTextValue($"Accessories.Hat.{hatId.ToString()}")).ToUpper();
                descriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.AccessoryInformationPopup.YouCantEquip"),
                    LanguageManager.Instance.GetTextValue($"Accessories.Hat.{hatId.ToString()}")).ToUpper();
            }

            else if (data is Action<FaceId>)
            {
                OnFaceAccessoryBuying = data as Action<FaceId>;
                yesButton.onClick.AddListener(() =>
                {
                    OnFaceAccessoryBuying(faceId);
                    Close();
                });
                debugUnlockButton.onClick.AddListener(() =>
                {
                    OnFaceAccessoryBuying(faceId);
                    Close();
                });
                faceId = (FaceId)messages[UnlockedByButtonForAccessories.ID];
                titleText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.InformationPopup.Locked"),
                    LanguageManager.Instance.GetTextValue($"Accessories.Face.{faceId.ToString()}")).ToUpper();
                descriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.AccessoryInformationPopup.YouCantEquip"),
                    LanguageManager.Instance.GetTextValue($"Accessories.Face.{faceId.ToString()}")).ToUpper();

            }
            else if (data is Action<HandId>)
            {
                OnHandAccessoryBuying = data as Action<HandId>;
                yesButton.onClick.AddListener(() =>
                {
                    OnHandAccessoryBuying(handId);
                    Close();
                });
                debugUnlockButton.onClick.AddListener(() =>
                {
                    OnHandAccessoryBuying(handId);
                    Close();
                });
                handId = (HandId)messages[UnlockedByButtonForAccessories.ID];
                titleText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.InformationPopup.Locked"),
                    LanguageManager.Instance.GetTextValue($"Accessories.Hand.{handId.ToString()}")).ToUpper();
                descriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.AccessoryInformationPopup.YouCantEquip"),
                    LanguageManager.Instance.GetTextValue($"Accessories.Hand.{handId.ToString()}")).ToUpper();
            }

            // This runs even when no branch matched, so the text is then appended to whatever the
            // description held from an earlier open.
            AccesoriesDatabase.UnlockedBy unlocked =
                (AccesoriesDatabase.UnlockedBy) messages[UnlockedByButtonForAccessories.ACCESSORY_UNLOKCED_BY];
            descriptionText.text += "\n";

            string value = "";
            switch (unlocked.unlock)
            {
                case UnlockType.UnlockedByDefault:
                    descriptionText.text +=
                        RichTextUtils.ColorizeString("IF YOU SEE THIS HIDE UNDER A TABLE AND CALL THE POLICE! #" + unlocked.unlock.ToString(),
                            Color.red);
                    ShowButtons(false, false, true);
                    break;
                case UnlockType.Coin:
                    // For example, a coinValue of 150 adds "YOU CAN GET IT FOR 150 COIN!" in
                    // yellow, then the buy question, and shows only the yes and no buttons.
                    value = unlocked.coinValue.ToString();
                    descriptionText.text = $"{descriptionText.text}YOU CAN GET IT FOR " +
                        $"{RichTextUtils.ColorizeString(value + " COIN!", Color.yellow)}";
                    descriptionText.text += $"\n\nDO YOU WANT TO BUY IT?";
                    ShowButtons(true, true, false);
                    break;
                case UnlockType.VideoAd:
                    descriptionText.text +=
                        LanguageManager.Instance.GetTextValue("Popup.InformationPopup.YouCanGetItByVideo").ToUpper();
                    ShowButtons(false, false, true);
                    break;
                // Any other unlock type calls no ShowButtons, so the buttons keep the states left
                // by the previous open.
                default:
                    break;
            }

            // The whole description is uppercased again here, which includes the parts appended
            // after the first ToUpper calls.
            descriptionText.text = descriptionText.text.ToUpper();
        }
    }

    /// <summary>
    /// Each flag sets whether one button's GameObject is active.
    /// </summary>
    private void ShowButtons(bool yes, bool no, bool ok)
    {
        yesButton.gameObject.SetActive(yes);
        noButton.gameObject.SetActive(no);
        okButton.gameObject.SetActive(ok);
    }

    /// <summary>
    /// These start as empty delegates, but OnOpened sets all three to null and then assigns only
    /// the one that matches.
    /// </summary>
    private Action<HatId> OnHatAccessoryBuying = delegate (HatId a) { };
    private Action<FaceId> OnFaceAccessoryBuying = delegate (FaceId a) { };
    private Action<HandId> OnHandAccessoryBuying = delegate (HandId a) { };
}
