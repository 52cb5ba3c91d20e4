/*
 * Tutorial popup set up anew on each open from optional keys in the message dictionary: animation
 * index, text, ok and cancel callbacks, and a success flag. Setup resets what is shown and
 * replaces the button listeners with ones that close the popup. OnOpened then adds the callbacks
 * on top, so they run after the close request.
 */
using System;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : GiuPanel
{
    public static string TUTORIAL_POPUP_SUCCESS = "TUTORIAL_POPUP_SUCCESS";
    public static string TUTORIAL_POPUP_TEXT = "TUTORIAL_POPUP_TEXT";
    public static string TUTORIAL_POPUP_ANIM_INDEX = "TUTORIAL_POPUP_ANIM_INDEX";
    public static string TUTORIAL_POPUP_ONOK = "TUTORIAL_POPUP_ONOK";
    public static string TUTORIAL_POPUP_ONCANCEL = "TUTORIAL_POPUP_ONCANCEL";

    public Button okButton;
    public Button cancelButton;
    public Button backButton;
    public Button backgroundButton;

    public List<Animator> animList;

    public GameObject succes, failed;

    public Image bg;
    public Color bgColorWhenFailed;

    public Text tutorialText;

    protected override void Awake()
    {
        base.Awake();

        // Added once in Awake rather than per open, so it is not removed by Setup and always
        // returns to the main menu.
        backButton.onClick.AddListener(delegate ()
        {
            GameController.Instance.ReturnToMainMenu();
        });
    }

    void Setup()
    {
        foreach (var item in animList)
        {
            item.gameObject.SetActive(false);
        }

        succes.SetActive(false);
        failed.SetActive(false);

        cancelButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(true);

        // Clearing before adding keeps callbacks from earlier openings off the buttons.
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(delegate ()
        {
            GuiPanelManager.Instance.ClosePopup(id);
        });

        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(delegate ()
        {
            GuiPanelManager.Instance.ClosePopup(id);
        });

        backgroundButton.onClick.RemoveAllListeners();
        backgroundButton.onClick.AddListener(delegate ()
        {
            GuiPanelManager.Instance.ClosePopup(id);
        });
    }

    void PlayAnim(int index)
    {
        // An index outside animList throws ArgumentOutOfRangeException.
        animList[index].gameObject.SetActive(true);
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        Setup();

        if (messages != null)
        {
            if (messages.ContainsKey(TUTORIAL_POPUP_ANIM_INDEX))
            {
                var animIndex = (int)messages[TUTORIAL_POPUP_ANIM_INDEX];
                PlayAnim(animIndex);
            }

            if (messages.ContainsKey(TUTORIAL_POPUP_TEXT))
            {
                var text = (string)messages[TUTORIAL_POPUP_TEXT];
                tutorialText.text = text;
            }

            if (messages.ContainsKey(TUTORIAL_POPUP_ONOK))
            {
                // The delegate reads the dictionary at click time, so the action stored under the
                // key when the button is pressed is the one invoked.
                okButton.onClick.AddListener(delegate ()
                {
                    (messages[TUTORIAL_POPUP_ONOK] as Action).Invoke();
                });

                backgroundButton.onClick.AddListener(delegate ()
                {
                    (messages[TUTORIAL_POPUP_ONOK] as Action).Invoke();
                });
            }

            // With a cancel callback the back button is swapped for cancel. All background-button
            // listeners are cleared, including the ok one added just above, so tapping the
            // background does nothing.
            if (messages.ContainsKey(TUTORIAL_POPUP_ONCANCEL))
            {
                cancelButton.gameObject.SetActive(true);
                cancelButton.onClick.AddListener(delegate ()
                {
                    (messages[TUTORIAL_POPUP_ONCANCEL] as Action).Invoke();
                });

                backButton.gameObject.SetActive(false);
                backgroundButton.onClick.RemoveAllListeners();
            }


            object v;

            // Applied only when the value is a bool; otherwise both result objects stay hidden
            // from Setup.
            if (messages.TryGetValue(TUTORIAL_POPUP_SUCCESS, out v) && v is bool)
            {
                succes.SetActive((bool)v);
                failed.SetActive(!(bool)v);
            }
        }
    }
}
