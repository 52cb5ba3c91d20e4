/*
 * Picks which panel the main menu opens first and manages the two full-screen blanket overlays.
 * Awake shows both blankets, sets the frame rate from the current quality preset, makes Back on an
 * empty history open a quit-confirmation popup, and initializes ads and analytics. When level data
 * names a first screen, OnLevelDataSet clears noPanelPicked, hides the white blanket and opens
 * that panel after two frames. Otherwise Start hides the blanket and, two frames later, falls back
 * to the base Start only if no id was set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ALLETOR.GuiManager;

public class MainMenuGuiManager : GuiPanelManager
{
    string id;
    Dictionary<object, object> msg;
    /// <summary>
    /// Stays true unless OnLevelDataSet picked a panel. Start hides the dark blanket only while it
    /// is true, so a picked panel keeps the blanket until its "GameInitialized" trigger fires.
    /// </summary>
    bool noPanelPicked = true;

    public static string FIRST_SCREEN_OF_MENU = "FIRST_SCREEN_OF_MENU";
    public static string MESSAGE_TO_PANEL = "MESSAGE_TO_PANEL";

    public Animator blanketAnimator, whiteBlanketAnimator;

    protected override void Awake()
    {
        base.Awake();

        if (blanketAnimator != null)
        {
            blanketAnimator.gameObject.SetActive(true);
        }
        if (whiteBlanketAnimator != null)
        {
            whiteBlanketAnimator.gameObject.SetActive(true);
        }

        if (QualityManager.Instance != null)
        {
            Application.targetFrameRate = QualityManager.Instance.GetQuality().targetFPS;
        }

        OnBackPresedOnEmptyHistory += () =>
        {
            GuiPanelManager.Instance.OpenPopup("GenericPopup", GenericMessageData.SureToQuit());
        };

        AdvertManager.Instance.Initialize();
        AnalysisManager.Instance.Initialize();
    }


    /// <summary>
    /// If the table has no FIRST_SCREEN_OF_MENU key, id keeps its current value. A null id sends
    /// control down the default Start path instead of opening a named panel.
    /// </summary>
    void OnLevelDataSet(Hashtable data)
    {
        if (data.ContainsKey(FIRST_SCREEN_OF_MENU))
        {
            id = data[FIRST_SCREEN_OF_MENU] as string;
            // The message is read only alongside a first screen. A value that is not a
            // Dictionary<object, object> becomes null through the as cast.
            if (data.ContainsKey(MESSAGE_TO_PANEL)) { 
                msg = data[MESSAGE_TO_PANEL] as Dictionary<object, object>;
                }
        }
        if (id == null) { return; }
        noPanelPicked = false;
        StartCoroutine(_OpenPanelNow(id, msg));
    }

    IEnumerator _OpenPanelNow(string id, Dictionary<object, object> msg)
    {
        whiteBlanketAnimator.gameObject.SetActive(false);
        // Waits two frames before looking up loaded panels and opening one.
        yield return null;
        yield return null;
    
       AddPanelHistory("Main Menu Controller Panel");
        // For these three panel ids, the dark blanket gets "GameInitialized" just before the panel
        // opens. Any other id opens with the blanket left as it is.
        if (id == "WorldMapPanel") { GetLoadedPanelWithId("WorldMapPanel").panel.onPreOpenedAction.AddListener(()=> {
            blanketAnimator.SetTrigger("GameInitialized");
        }); }
        if(id== "Daily Challenge Controller Panel") { GetLoadedPanelWithId("Daily Challenge Controller Panel").panel.onPreOpenedAction.AddListener(()=> {
            blanketAnimator.SetTrigger("GameInitialized");
        }); }

        if (id == "Main Menu Controller Panel") { GetLoadedPanelWithId("Main Menu Controller Panel").panel.onPreOpenedAction.AddListener(()=> {
            blanketAnimator.SetTrigger("GameInitialized");
        }); }

        OpenPanel(id, msg);
    }

    protected override void Start()
    {
        if (noPanelPicked && blanketAnimator != null)
        {
            blanketAnimator.gameObject.SetActive(false);
        }
        
        StartCoroutine(OpenIt());

        
    }

   /// <summary>
   /// After two frames, the base Start runs only when id is still null. A panel chosen through
   /// OnLevelDataSet therefore replaces the default opening.
   /// </summary>
   IEnumerator OpenIt()
    {
        yield return null;
        yield return null;
        if (id == null) {
            base.Start();
        }
    }
    
    /// <summary>
    /// Re-activates the dark blanket before triggering "GameEnded", because Start may have
    /// deactivated it.
    /// </summary>
    public void BlanketMakeDark()
    {
        blanketAnimator.gameObject.SetActive(true);
        blanketAnimator.SetTrigger("GameEnded");
    }
}
