/*
 * Describes a popup with a fluent builder and shows it in a panel. GenericMessageData chains
 * setters that fill in the text, the buttons and the callbacks. The builder wraps itself in a
 * dictionary under GenericMessagePopup.DATA, which is passed to the panel manager.
 * GenericMessagePopup.OnOpened reads that entry, shows the requested buttons and pages through the
 * message array. It also wires each button to its callback and then to Close. OnWillClosed removes
 * every listener added on open, so the popup can reopen with new data without stacking handlers.
 */
using System;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup description built by chained calls; each setter returns this, so later calls overwrite
/// earlier ones on the same field.
/// </summary>
public class GenericMessageData
{
    /// <summary>
    /// One page per element; the popup shows one element at a time and adds arrows when there is
    /// more than one.
    /// </summary>
    public string[] message = new string[] {"Generic popup"};

    public string header = "HEADER";

    public bool yesButton;
    public bool noButton;
    public bool okayButton;
    public bool shopButton;

    public bool overrideImage;
    public bool closeable;
    public bool onlyInteractableOnLastPageReached;

    /// <summary>
    /// Default to empty actions, but the setters store whatever is passed, including null; the
    /// popup null-checks before invoking.
    /// </summary>
    public Action OnYesPress = () => { };
    public Action OnNoPress = () => { };
    public Action OnOkayPress = () => { };
    public Action OnClosePress = () => { };
    public Action<int> OnPageChange = (a) => { };
    
    public Sprite icon;

    [Tooltip("This should be some prefab")]
    public GameObject imageOverrider;

    public static GenericMessageData New()
    {
        return new GenericMessageData();
    }

    public GenericMessageData Okay(Action OnOkayPress = null)
    {
        this.OnOkayPress = OnOkayPress;
        okayButton = true;
        return this;
    }

    /// <summary>
    /// Stores into OnOkayPress, the same field Okay uses, so the shop button and the okay button
    /// share one callback and the last call wins.
    /// </summary>
    public GenericMessageData Shop(Action OnOkayPress)
    {
        this.OnOkayPress = OnOkayPress;
        shopButton = true;
        return this;
    }

    public GenericMessageData Message(params string[] message)
    {
        this.message = message;
        return this;
    }

    public GenericMessageData OnPageChangeListener(Action<int> OnPageChange)
    {
        this.OnPageChange = OnPageChange;
        return this;
    }

    public GenericMessageData OnlyInteractableIfLastPage(bool onlyInteractableOnLastPageReached)
    {
        this.onlyInteractableOnLastPageReached = onlyInteractableOnLastPageReached;
        return this;
    }

    public GenericMessageData Yes(Action OnYesPress)
    {
        this.OnYesPress = OnYesPress;
        yesButton = true;
        return this;
    }

    public GenericMessageData No(Action OnNoPress)
    {
        this.OnNoPress = OnNoPress;
        noButton = true;
        return this;
    }

    /// <summary>
    /// Icon and OverrideImage toggle the same flag, so whichever is called last decides what the
    /// popup shows.
    /// </summary>
    public GenericMessageData Icon(Sprite icon)
    {
        this.icon = icon;
        overrideImage = false;
        return this;
    }

    /// <summary>
    /// The prefab is instantiated as a child of the popup on each open and destroyed on close.
    /// </summary>
    public GenericMessageData OverrideImage(GameObject imageOverrider)
    {
        this.imageOverrider = imageOverrider;
        overrideImage = true;
        return this;
    }

    public GenericMessageData Header(string header)
    {
        this.header = header;
        return this;
    }

    public GenericMessageData Closeable(Action OnClosePress = null)
    {
        this.OnClosePress = OnClosePress;
        closeable = true;
        return this;
    }

    public Dictionary<object, object> ToDictionary()
    {
        // The popup looks up exactly this key, so this dictionary is the form expected by the
        // GenericMessagePopup panel.
        return new Dictionary<object, object> {{GenericMessagePopup.DATA, this}};
    }

    /// <summary>
    /// One-button notice; the same callback runs whether the user presses okay or the close button.
    /// </summary>
    public static Dictionary<object, object> SimpleOkay(string header, string message, Action OnOkay = null)
    {
        return New()
            .Okay(OnOkay)
            .Message(message)
            .Header(header)
            .Closeable(OnOkay)
            .ToDictionary();
    }

    /// <summary>
    /// Yes/no question; with mayBeDecidedLater false no close button is shown, so the user must
    /// pick yes or no.
    /// </summary>
    public static Dictionary<object, object> SimpleQuestion(string header, string message, Action onYes, Action onNo, bool mayBeDecidedLater, Action OnClose = null)
    {
        GenericMessageData data = New()
            .Message(message)
            .Header(header)
            .Yes(onYes)
            .No(onNo);

        if (mayBeDecidedLater)
            data = data.Closeable(OnClose);

        return data.ToDictionary();
    }

    public static Dictionary<object, object> NotEnughCoin(Action OnOkay = null, Action OnClose = null)
    {
        // The shop button's callback opens the panel named "Shop Controller Panel" by name; the
        // header and text come from the localization keys and are upper-cased.
        return New()
            .Shop(() => GuiPanelManager.Instance.OpenPanel("Shop Controller Panel"))
            .Header(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Generic.NotEnoughMoney").ToUpper())
            .Message(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Generic.NotEnoughMoney.CoinDescription").ToUpper())
            .Closeable(OnClose)
            .ToDictionary();
    }

    public static Dictionary<object, object> NotEnughDiamond(Action OnOkay = null, Action OnClose = null)
    {
        return New()
            .Shop(() => GuiPanelManager.Instance.OpenPanel("Shop Controller Panel"))
            .Header(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Generic.NotEnoughMoney").ToUpper())
             .Message(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Generic.NotEnoughMoney.DiamondDescription").ToUpper())
             .Closeable(OnClose)
            .ToDictionary();
    }

    public static Dictionary<object, object> FailedTutorialSection(string message)
    {
        // Not closeable: the user must either return to the main menu (no) or restart the game
        // (yes).
        return New()
            .Header(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Generic.YouHaveFailed").ToUpper())
            .Message(message)
            .No(() => GameController.Instance.ReturnToMainMenu())
            .Yes(() => GameController.Instance.RestartGame(true))
            .ToDictionary();
    }

    public static Dictionary<object, object> SureToQuit()
    {
        // No(null) still shows the no button; with a null callback pressing it only closes the
        // popup.
        return New()
            .Header(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Generic.SureToQuit").ToUpper())
            .Message(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Generic.SureToQuitDescription"))
            .Yes(() => Application.Quit())
            .No(null)
            .ToDictionary();
    }
}

public class GenericMessagePopup : GiuPanel
{
    /// <summary>
    /// Dictionary key under which GenericMessageData is passed to this panel.
    /// </summary>
    public static string DATA = "GENERIC_POPUP_DATA";

    /// <summary>
    /// Copied from the data on open so ChangePage can report each page shown.
    /// </summary>
    Action<int> OnPageChange = (a) => { };

    public Button yesButton;
    public Button noButton;
    public Button okayButton;
    public Button shopButton;

    public Button pageLeft;
    public Button pageRight;
    public Button closeButton;

    public Image icon;
    public Text messageText;
    public Text headerText;

    /// <summary>
    /// Index into messages of the page currently displayed.
    /// </summary>
    int pageIndex;
    string[] messages;

    GameObject instancedImageOverride;

    GenericMessageData data;

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        // A missing DATA key makes the dictionary indexer throw KeyNotFoundException; a null value
        // or one of another type throws ArgumentException here.
        if (messages == null)
            throw new ArgumentException("Generic popup used without data!");

        object messageObject = messages[DATA];

        if (messageObject == null || !(messageObject is GenericMessageData))
            throw new ArgumentException("Generic popup used without data!");

        pageIndex = 0;

        OnPageChange = (messageObject as GenericMessageData).OnPageChange;

        data = messageObject as GenericMessageData;

        // Sets the action buttons from the data flags first; a multi-page popup may hide them
        // again below.
        okayButton.gameObject.SetActive(data.okayButton);
        shopButton.gameObject.SetActive(data.shopButton);
        yesButton.gameObject.SetActive(data.yesButton);
        noButton.gameObject.SetActive(data.noButton);

        this.messages = data.message;

        if (this.messages.Length > 1)
        {
            pageLeft.gameObject.SetActive(true);
            pageRight.gameObject.SetActive(true);

            // Hides the actions until the last page; ChangePage shows them again when the user
            // reaches it.
            if (data.onlyInteractableOnLastPageReached)
            {
                okayButton.gameObject.SetActive(false);
                shopButton.gameObject.SetActive(false);
                yesButton.gameObject.SetActive(false);
                noButton.gameObject.SetActive(false);
            }
        }
        else
        {
            pageLeft.gameObject.SetActive(false);
            pageRight.gameObject.SetActive(false);
        }

        // Shows the first page. With an empty message array this returns early, so the text keeps
        // its previous value and OnPageChange is not called.
        ChangePage(0);
        headerText.text = data.header;

        if (data.overrideImage)
        {
            icon.gameObject.SetActive(false);

            // The clone is placed under the popup with worldPositionStays false, so it keeps its
            // prefab-local layout.
            instancedImageOverride = Instantiate(data.imageOverrider);
            instancedImageOverride.transform.SetParent(transform, false);
        }
        else
        {
            icon.gameObject.SetActive(true);

            icon.overrideSprite = data.icon;
        }
        
        closeButton.gameObject.SetActive(data.closeable);

        //Unfortunatly we only support listeners based on Action, no arguments, etc...
        okayButton.onClick.AddListener(delegate () { if (data.OnOkayPress != null) data.OnOkayPress.Invoke(); });
        // The shop button invokes OnOkayPress, because Shop stores its callback there.
        shopButton.onClick.AddListener(delegate () { if (data.OnOkayPress != null) data.OnOkayPress.Invoke(); });
        yesButton.onClick.AddListener(delegate () { if (data.OnYesPress != null) data.OnYesPress.Invoke(); });
        noButton.onClick.AddListener(delegate () { if (data.OnNoPress != null) data.OnNoPress.Invoke(); });
        closeButton.onClick.AddListener(delegate () { if (data.OnClosePress != null) data.OnClosePress.Invoke(); });

        pageLeft.onClick.AddListener(delegate () { PageLeft(); });
        pageRight.onClick.AddListener(delegate () { PageRight(); });

        // Close listeners are added after the callback listeners, so each button runs its callback
        // before the popup closes.
        okayButton.onClick.AddListener(delegate () { Close(); });
        shopButton.onClick.AddListener(delegate () { Close(); });
        yesButton.onClick.AddListener(delegate () { Close(); });
        noButton.onClick.AddListener(delegate () { Close(); });
        closeButton.onClick.AddListener(delegate () { Close(); });
    }

    void PageLeft()
    {
        ChangePage(pageIndex - 1);
    }

    void PageRight()
    {
        ChangePage(pageIndex + 1);
    }

    /// <summary>
    /// Ignores indices outside the array, so the arrows cannot move past either end. For example,
    /// with 3 pages, page 0 disables left and enables right, and page 2 disables right and reveals
    /// the action buttons.
    /// </summary>
    void ChangePage(int index)
    {
        if (index < 0 || index >= messages.Length)
            return;

        pageIndex = index;

        messageText.text = messages[pageIndex];

        // The callback may have been set to null through OnPageChangeListener, hence the check.
        if (OnPageChange != null)
            OnPageChange.Invoke(pageIndex);

        if (index <= 0)
        {
            pageLeft.interactable = false;
        }
        else
        {
            pageLeft.interactable = true;
        }

        // Reaching the last page restores the buttons from the data flags. Paging back does not
        // hide them again, and a single-page popup reaches this branch at once.
        if (index >= messages.Length - 1)
        {
            pageRight.interactable = false;

            okayButton.gameObject.SetActive(data.okayButton);
            shopButton.gameObject.SetActive(data.shopButton);
            yesButton.gameObject.SetActive(data.yesButton);
            noButton.gameObject.SetActive(data.noButton);
        }
        else
        {
            pageRight.interactable = true;
        }
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);

        // Removal here is needed because OnOpened adds listeners on every open; without it one
        // press would fire the callbacks of earlier openings too.
        okayButton.onClick.RemoveAllListeners();
        shopButton.onClick.RemoveAllListeners();
        yesButton.onClick.RemoveAllListeners();
        noButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        pageLeft.onClick.RemoveAllListeners();
        pageRight.onClick.RemoveAllListeners();

        icon.overrideSprite = null;

        Destroy(instancedImageOverride);
    }
}
