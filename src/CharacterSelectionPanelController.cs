/*
 * Drives a scrolling character-selection screen that shows the purchasable and owned characters.
 * At Start, one preloaded model per ball prefab is placed into the snap-scroll content and wrapped
 * in a SampleCharacter. While the panel is open, it subscribes to the scroll-snap start, scroll
 * and end events, and unsubscribes from all of them as it closes. Scrolling is the central
 * refresh: it repositions models along a curve and updates the unlock buttons, the lock or select
 * visibility, the "using" text, the name, the rarity badge and audio for the focused index. Buying
 * and choosing a character write to SaveManager, and the save data are flushed just before the
 * panel closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using SmartLocalization;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterSelectionPanelController : GiuPanel
{
    public ScrollRectSnap scrollRectSnap;
    [Tooltip("ScrollRectSnap's Child object: Grid")]
    public GameObject content;
    public GameObject characterContainerPrefab;
    public GameObject selectButtonGameobject;
    public GameObject usingTextObject;
    public GameObject tapiPrefab;
    /// <summary>
    /// Message key under which OpenPanel passes the accessory index to the customization panel.
    /// </summary>
    public static string ACCESSORY = "accessory";  
    public static string POPUP_COLOR = "POPUP_COLOR";
    public static string POPUP_CHARACTER = "POPUP_CHARACTER";
	public static string POPUP_UNLOCK_REQUIREMENT = "POPUP_UNLOCK_REQUIREMENT";
	public static string POPUP_DEBUG_UNLOCK_COLOR_DELEGATE = "POPUP_DEBUG_UNLOCK_COLOR_DELEGATE";

    [Header("CHARACTER DETAILS")]
    public GameObject rarityCommonObject;
    public GameObject rarityRareObject;
    public GameObject rarityLegendaryObject;
    public GameObject unlockObject;
    [Tooltip("Unlocked by coin, achi, chest, etc.")]
    public GameObject unlockedByHolder;
    public GameObject colorPickerHolder;
    public GameObject accessoryButtonHolder;
    public Text characterNameText;
    public GameObject characterSkillIcon;
    public GameObject characterSkillName;
    public GameObject characterSkillDescription;

    [Header("Stuff")]
    public System.Action onCharacterPurchased = () => { };
    public GameObject colorButtonPrefab;
    public GameObject colorPickerForCharacterPrefab;
    public GameObject unlockedByButtonPrefab;
    [Tooltip("If there are multiple UnlockedBy Buttons, this will in between them")]
    public GameObject orSeparatorPrefab;

    /// <summary>
    /// Used only by CurveList: mid.x offsets the computed z and mid.z shifts the curve along x.
    /// Together with radius, it sets the arc the models sit on.
    /// </summary>
    public Vector3 mid;
    public float radius;
    /// <summary>
    /// Degrees per second of y rotation applied while a rotate button is held.
    /// </summary>
    public float rotationRate = 2f;

    public UnlockedByButton unlockButton;

    private CharacterId selectedCharId;
    private int selectedCharIndex;

    private CharacterId currentlyInUsedCharacterId;
    private List<SampleCharacter> characterList;
    /// <summary>
    /// Collects every character container created in InitializeScrollList.
    /// </summary>
    private List<GameObject> trashList = new List<GameObject>();
    private List<GameObject> colorPickerForCharacterList;

    /// <summary>
    /// -1 marks "no scroll handled yet", which makes the first Scrolling call also show that
    /// character's unlocked-by buttons.
    /// </summary>
    private int prevScrollingIndex = -1;
    /// <summary>
    /// Set by a purchase so the next Scrolling call refreshes even when the index has not changed.
    /// </summary>
    private bool isBoughtNow = false;
    /// <summary>
    /// Invoked with true when a rotate button is pressed and false when it is released; OnRotate is
    /// attached only while the panel is open.
    /// </summary>
    private System.Action<bool> onRotate = (bool a) => { };
    private bool isPressingRotateRight;
    private bool isPressingRotateLeft;

    protected override void Awake()
    {
        base.Awake();
        // Hooks the save step into the panel's pre-close notification, so ownership and
        // used-character changes are written when the panel closes.
        onPreWillClosedAction.AddListener(OnPreWillClosedAction);
    }

    private void OnPreWillClosedAction()
    {
        SaveManager.Instance.Save(SaveDataType.MainMenuSaveData, false);
        SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
    }

    private void Start()
    {
        unlockObject.SetActive(false);
        usingTextObject.SetActive(false);
        InitializeScrollList();
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        // These subscriptions must be mirrored exactly in OnWillClosed, or each reopen would add
        // another copy of every handler.
        scrollRectSnap.StartScrollingEvent += StartScrolling;
        scrollRectSnap.ScrollingEvent += Scrolling;
        scrollRectSnap.EndScrollingEvent += EndScrolling;

        onCharacterPurchased += OnCharacterPurchased;
        onRotate += OnRotate;

        // Snapping to the used character runs as a coroutine one frame later.
        StartCoroutine(GoToUsedCharacter());

        foreach (var c in characterList)
        {
            if (c.id == selectedCharId)
            {
                Logger.Log("onopened "+selectedCharId);
                // Re-runs MovableAccessories.Start on the currently selected model so that its
                // accessories are set up again each time the panel opens.
                c.gameObject.GetComponent<MovableAccessories>().Start();
                break;
            }
        }
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);
        scrollRectSnap.StartScrollingEvent -= StartScrolling;
        scrollRectSnap.ScrollingEvent -= Scrolling;
        scrollRectSnap.EndScrollingEvent -= EndScrolling;

        onCharacterPurchased -= OnCharacterPurchased;
        onRotate -= OnRotate;
    }

    //Set layer of child recursively
    private void SetLayerRecursive(GameObject g, int layer)
    {
        g.layer = layer;
        foreach (Transform t in g.transform)
        {
            SetLayerRecursive(t.gameObject, layer);
        }
    }

    /// <summary>
    /// Builds one scroll entry per ball prefab, in PrefabDatabase order. The order of characterList
    /// is the scroll index order.
    /// </summary>
    private void InitializeScrollList()
    {
        List<Ball> allPlayableCharacter = PrefabDatabase.Instance.GetAllBallPrefab();
        characterList = new List<SampleCharacter>();
        colorPickerForCharacterList = new List<GameObject>();

        foreach (Ball ball in allPlayableCharacter)
        {
            CharacterId characterId = ball.GetComponent<MovableAccessories>().thisCharacter;
            GameObject parent;
            GameObject g;

            Preloader.Instance.GetCharacter(characterId, out parent, out g);
            // Passing false keeps the container's local values, so it takes its layout from the
            // content grid instead of keeping its world position.
            parent.transform.SetParent(content.transform, false);
            //Move to other camera
            parent.layer = 31;
            StartCoroutine(SetLayer(g));
            // Keeps the model's x within its container, sets y to 0 and pushes z back to -1000.
            g.transform.localPosition = new Vector3(g.transform.localPosition.x, 0, -1000);


            SampleCharacter c = g.AddComponent<SampleCharacter>();
            c.animator = g.GetComponent<Animator>();

            MovableAccessories movableAccessories = g.GetComponent<MovableAccessories>();
            c.id = movableAccessories.thisCharacter;

            parent.name = c.id + "'s Container";
            // Unlock state comes from the save data, not from the prefab entry.
            c.isUnlocked = SaveManager.Instance.HasOwnedCharacter(c.id);

            SetupUnlockedByObjectsForCharacter(c);

            PrefabDatabase.BallPrefabEntry entry = PrefabDatabase.Instance.GetBallPrefabEntry(c.id);
            c.rarity = entry.rarity;

            c.unlockedByList = entry.unlockedBy;

            // Starts each model's rotate-back coroutine and hides its unlocked-by buttons until it
            // is scrolled into focus.
            c.Selected(false);
            c.ShowColorPickerAndUnlockedByButtons(false);

            characterList.Add(c);
            c.Initialize();

            // The models are scaled up 200 times, and gameplay behaviour and particle effects are
            // switched off so they act only as display pieces.
            g.transform.localScale *= 200f;
            g.GetComponent<Ball>().enabled = false;
            foreach(var ps in g.GetComponentsInChildren<ParticleSystem>())
            {
                ps.gameObject.SetActive(false);
            }
            // One snap screen is added per character, keeping the snap count equal to
            // characterList.Count.
            scrollRectSnap.screens++;
            trashList.Add(parent);
        }

		// Adds a tapiPrefab instance to the first and last containers, each sized to the full
		// screen width. If no ball prefabs exist, characterList[0] throws.
		GameObject.Instantiate(tapiPrefab, characterList[0].transform.parent).GetComponent<ScrollListTouchyToEdge>().FitToScreen();
		GameObject.Instantiate(tapiPrefab, characterList[characterList.Count - 1].transform.parent).GetComponent<ScrollListTouchyToEdge>().FitToScreen();
    }

    /// <summary>
    /// Applies layer 31 at once and again after seven frames, so children present only by then also
    /// end up on the character camera's layer.
    /// </summary>
    private IEnumerator SetLayer(GameObject character)
    {
        SetLayerRecursive(character, 31);
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        SetLayerRecursive(character, 31);
    }

    void OnCharacterPurchased()
    {
        Logger.Log("Character Purchased!!",Color.magenta);
        SampleCharacter character = characterList[selectedCharIndex];
        character.isUnlocked = true;

        isBoughtNow = true;
        // Forces a refresh of the current index so the lock visuals switch to the owned state even
        // though the scroll position did not change.
        Scrolling(selectedCharIndex);

        JsonData para = new JsonData();
        para["character"] = (int)character.id;

        AnalysisManager.Instance.onEvent("UnlockCharacter", para);
    }

    private void SetupUnlockedByObjectsForCharacter(SampleCharacter character)
    {
        character.unlockedByList = PrefabDatabase.Instance.GetBallPrefabEntry(character.id).unlockedBy;
    }

    private void ShowUnlockedGameobjectsForCharacter(bool isCharacterUnlocked)
    {
        //Show unlocked by button if character not unlocked
        unlockObject.SetActive(!isCharacterUnlocked);
        unlockedByHolder.SetActive(!isCharacterUnlocked);
        accessoryButtonHolder.SetActive(isCharacterUnlocked);
        selectButtonGameobject.SetActive(isCharacterUnlocked);
    }

    public void OnCharacterBought(CharacterId id)
    {
        Logger.Log("CharSelectionPanel.OnCharacterBought: " + id.ToString());
		SaveManager.Instance.AddOwnedCharacter(id);
        // Buying also makes the character the used one.
        SaveManager.Instance.SetUsedCharacter(id);
        currentlyInUsedCharacterId = id;

        // Invokes the delegate field, so OnCharacterPurchased runs only if it was attached by
        // OnOpened.
        onCharacterPurchased();
    }

    /// <summary>
    /// Makes the focused character the used one, shows the "using" text for it and stores the
    /// choice in the save data.
    /// </summary>
    public void SetUsedCharacter()
    {
        currentlyInUsedCharacterId = selectedCharId;
        SetUsedTextObject(selectedCharIndex);

        Logger.Log("SET USED CHAR TO: " + selectedCharId.ToString());
        //Save used character
        SaveManager.Instance.SetUsedCharacter(selectedCharId);
    }

    private void SetSelected(int index)
    {
        selectedCharIndex = index;
        // The index is treated as a position within the CharacterId values as returned by
        // Enum.GetValues, not as a position in characterList.
        selectedCharId = (CharacterId)Enum.GetValues(typeof(CharacterId)).GetValue(selectedCharIndex);
    }

    /// <summary>
    /// Finds the character's position in characterList by a linear scan. If no entry matches, the
    /// index ends equal to characterList.Count.
    /// </summary>
    private void SetSelected(CharacterId id)
    {
        var index = 0;
        for (int i = 0; i < characterList.Count; i++)
        {
            if (characterList[i].id == id)
            {
                break;
            }
            index++;
        }
        selectedCharId = id;
        selectedCharIndex = index;

    }

    /// <summary>
    /// Waits one frame, then selects the saved character and runs the same start, snap and end
    /// sequence that a user scroll produces.
    /// </summary>
    private IEnumerator GoToUsedCharacter()
    {
        yield return null;
        SetSelected(SaveManager.Instance.GetUsedCharacter());
        currentlyInUsedCharacterId = SaveManager.Instance.GetUsedCharacter();

        StartScrolling(scrollRectSnap.Target);
        scrollRectSnap.SetSelectedID(selectedCharIndex);
        EndScrolling(scrollRectSnap.Target);

        SetUsedTextObject(selectedCharIndex);
    }

    /// <summary>
    /// Handles scroll updates and explicit refreshes. The curve layout is recomputed on every call,
    /// while the rest runs only when the index changes, on the first call, or right after a
    /// purchase.
    /// </summary>
    private void Scrolling(int index)
    {
        CurveList(characterList);

        if (prevScrollingIndex == -1)
        {
            characterList[index].ShowColorPickerAndUnlockedByButtons(true);
        }
        else if(prevScrollingIndex == index && !isBoughtNow)
        {
            return;
        }
        prevScrollingIndex = index;

		unlockButton.Refresh(characterList[index].id, characterList[index].unlockedByList);
        ShowUnlockedGameobjectsForCharacter(characterList[index].isUnlocked);

        SetSelected(characterList[index].id);

        // Disables the audio events on all characters, then enables them only on the focused one,
        // so only that model can play its audio.
        characterList.ForEach(sa => sa.callAudioEventList.ForEach(ca => ca.enabled = false));
        characterList[index].callAudioEventList.ForEach(ca => ca.enabled = true);

        SetUsedTextObject(index);

        //Show item
        characterNameText.text = LanguageManager.Instance.GetTextValue("Character.Name."+characterList[index].id.ToString());

        // Exactly one rarity badge is shown. A rarity outside these three cases leaves the badges
        // as they were.
        switch(characterList[index].rarity)
        {
            case Rarity.Common:
                rarityCommonObject.SetActive(true);
                rarityRareObject.SetActive(false);
                rarityLegendaryObject.SetActive(false);
                break;
            case Rarity.Rare:
                rarityCommonObject.SetActive(false);
                rarityRareObject.SetActive(true);
                rarityLegendaryObject.SetActive(false);
                break;
            case Rarity.Legendary:
                rarityCommonObject.SetActive(false);
                rarityRareObject.SetActive(false);
                rarityLegendaryObject.SetActive(true);
                break;
        }

        isBoughtNow = false;
    }

    /// <summary>
    /// The character in use shows the "using" label in place of the select button. For any other
    /// character, visibility falls back to its lock state.
    /// </summary>
    private void SetUsedTextObject(int index)
    {
        if (characterList[index].id == currentlyInUsedCharacterId)
        {
            selectButtonGameobject.SetActive(false);
            usingTextObject.SetActive(true);
        }
        else
        {
            ShowUnlockedGameobjectsForCharacter(characterList[index].isUnlocked);
            usingTextObject.SetActive(false);
        }
    }

    /// <summary>
    /// Leaving a character starts its rotate-back coroutine, which restores its original yaw.
    /// </summary>
    private void StartScrolling(int index)
    {
        characterList[index].Selected(false);
    }

    /// <summary>
    /// Landing on an index marks it selected and refreshes the details for it.
    /// </summary>
    private void EndScrolling(int index)
    {
        characterList[index].Selected(true);

        Scrolling(index);
    }

    public void OpenPanel(int index)
    {
        Dictionary<object, object> messages = new Dictionary<object, object>();
        messages[ACCESSORY] = index;
        GuiPanelManager.Instance.OpenPanel("Character Customization Controller Panel", messages);
    }

    public void StartRotateLeft()
    {
        isPressingRotateLeft = true;
        onRotate(true);
    }

    public void StartRotateRight()
    {
        isPressingRotateRight = true;
        onRotate(true);
    }

    public void EndRotateLeft()
    {
        isPressingRotateLeft = false;
        onRotate(false);
    }

    public void EndRotateRight()
    {
        isPressingRotateRight = false;
        onRotate(false);
    }

    /// <summary>
    /// The left direction gives positive yaw. For example, a rotationRate of 2 with a deltaTime of
    /// 0.016 turns the model about 0.032 degrees in that frame.
    /// </summary>
    public void Rotate(bool left)
    {
        characterList[selectedCharIndex].transform.Rotate(0, left ? 1 * rotationRate * Time.deltaTime : -1 * rotationRate * Time.deltaTime, 0);
    }

    /// <summary>
    /// Holding both buttons applies opposite rotations in the same frame, so they cancel out.
    /// </summary>
    private void Update()
    {
        if(isPressingRotateRight)
        {
            Rotate(false);
        }
        if(isPressingRotateLeft)
        {
            Rotate(true);
        }
    }

    private void OnRotate(bool isRotating)
    {
        if(isRotating)
        {
            // Both transitions cross-fade over 0.1 on the focused character's animator: to
            // "StayStill" while rotating and back to "Idle_01" on release.
            characterList[selectedCharIndex].animator.CrossFade("StayStill", .1f);
        }
        else
        {
            characterList[selectedCharIndex].animator.CrossFade("Idle_01", 0.1f);
        }
    }


    /// <summary>
    /// Sets each model's world z from its world x so that the row bends into an arc. For example,
    /// with mid at zero and radius 10, a model at x 0 gets z 10, and a model at x 6 gets z =
    /// sqrt(100 + 36) ≈ 11.66.
    /// </summary>
    private void CurveList(List<SampleCharacter> list)
    {
        foreach (SampleCharacter s in list)
        {
            Vector3 position = s.transform.position;
            var x = position.x;
            position.z = mid.x + Mathf.Sqrt(radius * radius + x * x + 2f * x * mid.z - mid.z * mid.z);
            s.transform.position = position;
        }
    }
}
