/*
 * Drives a character customization screen: it builds scrollable hat and hand accessory carousels,
 * shows a 3D preview of the used character, and lets the player equip, preview or buy accessories.
 * Initialization fills parallel lists once in Awake, while OnOpened and OnWillClosed subscribe and
 * unsubscribe the scroll, purchase and rotate handlers. Switching tabs goes through ChangeToPanel,
 * which jumps to the saved accessory through GoToUsedAccessory and Scrolling. Each scroll step
 * refreshes the name, rarity and lock UI, then EquipOrTryOnAccessory either saves the accessory to
 * the character or previews it through static MovableAccessories selections, respawning the
 * preview each time.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using LitJson;

public class CharacterCustomizationPanelUpgraded : GiuPanel {

	public static string POPUP_ACCESSORY = "POPUP_ACCESSORY";
	public static string POPUP_COLOR = "POPUP_COLOR";
	public static string POPUP_UNLOCK_REQUIREMENT = "POPUP_UNLOCK_REQUIREMENT";
	public static string POPUP_DEBUG_UNLOCK_COLOR_DELEGATE = "POPUP_DEBUG_UNLOCK_COLOR_DELEGATE";

	/// <summary>
	/// Fired after a popup purchase; starts as an empty delegate so invoking it never needs a null
	/// check.
	/// </summary>
	public Action onAccessoryPurchased = delegate { };

	[Header("CurvedListParams")]
	public Vector3 mid = new Vector3(-3.61f, 0, 0);
	public float radius = 2;

    /// <summary>
    /// hatList and hatObjectList are filled together in Initialization, so the same index refers to
    /// the same accessory in both; the same holds for handList and handObjectList.
    /// </summary>
    [HideInInspector] public List<SampleAccessory> hatList = new List<SampleAccessory>();
    [HideInInspector] public List<SampleAccessory> handList = new List<SampleAccessory>();
    private List<AccessoryColorHelper> accessoryColorHelperList = new List<AccessoryColorHelper>();

	/// <summary>
	/// -1 means no scroll has been handled since the last tab change; ChangeToPanel resets both
	/// values, so the next Scrolling call is never skipped as a repeat.
	/// </summary>
	private int hatPrevScrollingIndex = -1;
	private int handPrevScrollingIndex = -1;

	public GameObject selectedCharacterPosition;
	public GameObject accessoryContainerPrefab;

	public Text accessoryNameText;

	public GameObject rarityCommonObject;
	public GameObject rarityRareObject;
	public GameObject rarityLegendaryObject;

	public GameObject unlockByButtonHolder;
	public UnlockedByButtonForAccessories unlockByButton;

	public Button selectButton;
	public Button deselectButton;

	public GameObject lockedObject;
	public GameObject warningObject;

	public AccessoryPanel hatButton;
	public AccessoryPanel handButton;

	/// <summary>
	/// Both dictionaries are keyed by HAT and HAND, the same values held in
	/// activeAccessoryPanelIndex.
	/// </summary>
	private Dictionary<int, GameObject> panelDict = new Dictionary<int, GameObject>();
	private Dictionary<int, AccessoryPanel> buttonDict = new Dictionary<int, AccessoryPanel>();

	private const int HAT = 0;
	private const int HAND = 1;

	[Header("HAT ACCESSORY LIST")]
	public ScrollRectSnap hatScrollRectSnap;
	[Tooltip("ScrollRectSnap's Child object: Grid")]
	public GameObject hatContent;
	[HideInInspector] public List<AccesoriesDatabase.HatAccesoryPrefabEntry> hatObjectList;

	[Header("HAND ACCESSORY LIST")]
	public ScrollRectSnap handScrollRectSnap;
	[Tooltip("ScrollRectSnap's Child object: Grid")]
	public GameObject handContent;
	[HideInInspector] public List<AccesoriesDatabase.HandAccesoryPrefabEntry> handObjectList;

	[HideInInspector] public Ball selectedCharaterObject;
	[HideInInspector] public int activeAccessoryPanelIndex;
	[HideInInspector] public int previousAccessoryPanelIndex;


    Animator selectedCharacterAnimator;

	private CharacterId usedCharId;
	private Ball ballPrefabForSpawning;
	private GameSaveData.CharacterSave characterSave;
	private Color usedCharacterColor;

	private int selectedHatIndex;
	private bool isHatBoughtNow;
	/// <summary>
	/// Holds the id of the accessory last equipped or tried on, not only the saved one, because
	/// TryOn also writes it.
	/// </summary>
	private HatId currentlyEquippedHatId;

	private int selectedHandIndex;
	private bool isHandBoughtNow;
	private HandId currentlyEquippedHandId;

	/// <summary>
	/// While true, landing on the already equipped accessory shows the deselect button instead of
	/// unequipping it; EquipOrTryOnAccessory clears it on first use.
	/// </summary>
	private bool panelJustOpened;

    /// <summary>
    /// Setting this also shows or hides the warning object, so the warning is visible only while an
    /// accessory is being previewed rather than equipped.
    /// </summary>
    public bool IsTryingOn {
        get {
            return isTryingOn;
        }
        set {
            isTryingOn = value;
            warningObject.SetActive(isTryingOn);
        }
    }

	/// <summary>
	/// Initialization must run before the dictionaries are used, because ChangeToPanel and
	/// Scrolling rely on the lists it fills.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		Initialization();

		panelDict[HAT] = hatScrollRectSnap.gameObject;
		panelDict[HAND] = handScrollRectSnap.gameObject;

		buttonDict[HAT] = hatButton;
		buttonDict[HAND] = handButton;

		onPreWillClosedAction.AddListener(OnPreWillClosedAction);
	}

	/// <summary>
	/// Writes both save categories before the panel closes, so accessories equipped here are kept.
	/// </summary>
	private void OnPreWillClosedAction() {
		SaveManager.Instance.Save(SaveDataType.MainMenuSaveData, false);
		SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
	}

	/// <summary>
	/// Subscriptions made here are removed in OnWillClosed, so reopening the panel does not
	/// register the handlers twice.
	/// </summary>
	protected internal override void OnOpened(Dictionary<object, object> messages = null) {
		base.OnOpened(messages);

		hatScrollRectSnap.ScrollingEvent += Scrolling;
		handScrollRectSnap.ScrollingEvent += Scrolling;

		onAccessoryPurchased += OnAccessoryPurchased;
		onRotate += OnRotate;

		panelJustOpened = true;

		usedCharId = SaveManager.Instance.GetUsedCharacter();
		characterSave = SaveManager.Instance.GetCharacter(usedCharId);
		ballPrefabForSpawning = PrefabDatabase.Instance.GetBallPrefab(usedCharId);

		// The tint comes from the first entry of the prefab's colorWithFloatList; an empty list
		// would throw here.
		usedCharacterColor = ballPrefabForSpawning.GetComponent<MovableAccessories>().colorWithFloatList[0].color;

		foreach (AccessoryColorHelper ach in accessoryColorHelperList) {
		    ach.Colorize(usedCharacterColor);
		}

		SpawnSelectedCharacter();

		// Without messages no tab is selected and the carousels keep their previous state.
		if (messages is null) { return; }

		// The message must hold a boxed int under the ACCESSORY key, otherwise the lookup or the
		// unboxing cast throws.
		int accessoryState = (int)messages[CharacterSelectionPanelController.ACCESSORY];
		// Resetting the previous index forces ChangeToPanel into its full switch even when the
		// same tab as last time is requested.
		previousAccessoryPanelIndex = -1;
		activeAccessoryPanelIndex = accessoryState;
		ChangeToPanel(accessoryState);

	}

	protected internal override void OnWillClosed(string id) {
		base.OnWillClosed(id);

		hatScrollRectSnap.ScrollingEvent -= Scrolling;
		handScrollRectSnap.ScrollingEvent -= Scrolling;

		onAccessoryPurchased -= OnAccessoryPurchased;
		onRotate -= OnRotate;
	}

	private void Initialization() {

		lockedObject.SetActive(false);
		warningObject.SetActive(false);

		selectButton.gameObject.SetActive(false);

		#region FILL ACCESORY LIST

		// Entries without a prefab are skipped, so carousel indices count only displayed
		// accessories and can differ from database order.
		foreach (AccesoriesDatabase.HatAccesoryPrefabEntry hatAccesory in AccesoriesDatabase.Instance.hatAccesoryEntries) {
            var hat = AccesoriesDatabase.Instance.GetHat(hatAccesory.id);
			if (hat.Prefab != null) {
                Preloader.Instance.GetHat(hat.id, out var container, out var original, out _);
                container.transform.SetParent(hatContent.transform, false);
                // The SampleAccessory sits on the accessory object itself, so CurveList moves hats
                // directly rather than through their container.
                var accessory = original.AddComponent<SampleAccessory>();

                container.name = $"{hat.id}'s Container";
				hatObjectList.Add(hat);

				original.transform.localScale /= 1.5f;
				original.transform.localPosition = new Vector3(0, 0, 0);
				original.transform.localRotation = Quaternion.identity;

				accessory.acc = SampleAccessory.AccType.hat;
				accessory.hatId = hat.id;
				accessory.isUnlocked = SaveManager.Instance.HasOwnedAccesory(accessory.hatId);
				accessory.rarity = hat.rarity;
				accessory.unlockedByList = hat.unlockedBy;
				SetupUnlockedObjectsForCharacter(accessory, SampleAccessory.AccType.hat);
				accessory.ShowUnlockedByButtons(false);

				accessoryColorHelperList.Add(original.GetComponent<AccessoryColorHelper>());

				// Set accessory's layer (rendering) to CharCustomization's layer (31)
				SetLayerRecursive(accessory.gameObject, 31);

				hatList.Add(accessory);
				// Each added item adds one snap position, keeping the snap count equal to
				// hatList.Count.
				hatScrollRectSnap.screens++;
			}
		}

        foreach (AccesoriesDatabase.HandAccesoryPrefabEntry handAccesory in AccesoriesDatabase.Instance.handAccesoryEntries) {
            var hand = AccesoriesDatabase.Instance.GetHand(handAccesory.id);
            if (hand.PrefabLeftHand != null || hand.PrefabRightHand != null) {
                Preloader.Instance.GetHand(handAccesory.id, out var container, out _, out var left, out var right);
                container.transform.SetParent(handContent.transform, false);

                handObjectList.Add(hand);

                // When both hands exist, original ends up as the right-hand object, so the
                // SampleAccessory is attached there and CurveList moves its parent container; a
                // hand entry can add two color helpers.
                GameObject original = null;
                if (hand.PrefabLeftHand != null) {
				    left.transform.localScale /= 1.5f;
				    // A shared prefab for both hands is mirrored on the left by negating its x
				    // scale.
				    if (hand.PrefabLeftHand == hand.PrefabRightHand) {
						//exclusive for accessories that are symmetrical
						left.transform.localScale = new Vector3(-1 * left.transform.localScale.x, left.transform.localScale.y, left.transform.localScale.z);
					}
				    left.transform.localPosition = new Vector3(0, 0, 0);
				    left.transform.localPosition = new Vector3(-0.3f, 0, 0);
				    left.transform.localRotation = Quaternion.identity;
				    original = left;
				    accessoryColorHelperList.Add(original.GetComponent<AccessoryColorHelper>());
				}
				if (hand.PrefabRightHand != null) {
				    right.transform.localScale /= 1.5f;
				    right.transform.localPosition = new Vector3(0, 0, 0);
				    right.transform.localPosition = new Vector3(0.3f, 0, 0);
				    right.transform.localRotation = Quaternion.identity;
				    original = right;
				    accessoryColorHelperList.Add(original.GetComponent<AccessoryColorHelper>());
				}
                var accessory = original.AddComponent<SampleAccessory>();

                accessory.acc = SampleAccessory.AccType.hand;
				accessory.handId = hand.id;

                container.name = $"{accessory.handId}'s Container";
                accessory.isUnlocked = SaveManager.Instance.HasOwnedAccesory(accessory.handId);
				accessory.rarity = hand.rarity;
				accessory.unlockedByList = hand.unlockedBy;
				SetupUnlockedObjectsForCharacter(accessory, SampleAccessory.AccType.hand);
				accessory.ShowUnlockedByButtons(false);

				// Set accessory's layer (rendering) to CharCustomization's layer (31)
				SetLayerRecursive(container, 31);

				handList.Add(accessory);
				// Each added item adds one snap position, keeping the snap count equal to
				// handList.Count.
				handScrollRectSnap.screens++;
			}
		}

		#endregion //FILL ACCESORY LIST
	}

	/// <summary>
	/// Every equip, preview and reset rebuilds the preview from the prefab instead of editing the
	/// existing instance; isForSelectionOnly marks the spawn as a preview on MovableAccessories.
	/// </summary>
	private void SpawnSelectedCharacter(bool isForSelectionOnly = false) {
		//Destroy old Character
		if (selectedCharaterObject != null) {
			// Unity's Destroy is deferred to the end of the frame, so the old and new preview
			// exist together until then.
			Destroy(selectedCharaterObject.gameObject);
		}

		//SPAWN THE CHARACTER
		selectedCharaterObject = Instantiate(ballPrefabForSpawning, selectedCharacterPosition.transform);
		// The Ball component is disabled so the preview does not run its gameplay behaviour.
		selectedCharaterObject.GetComponent<Ball>().enabled = false;
		// OnRotate crossfades this Animator, so it must be refreshed after every respawn.
		selectedCharacterAnimator = selectedCharaterObject.GetComponent<Animator>();

		if (isForSelectionOnly) {
			selectedCharaterObject.GetComponent<MovableAccessories>().isSpawnNeededForCharCustomizationSelection = true;
		}


		selectedCharaterObject.transform.localPosition = new Vector3(0, 0, 0);
		selectedCharaterObject.transform.localScale = selectedCharaterObject.transform.localScale;
		selectedCharaterObject.transform.localScale *= 300;
		// The preview uses layer 30 while the carousel items use 31.
		WorldMapController.SetLayerRecursive(selectedCharaterObject.gameObject, 30);

		//deactivate particle system if part of children
		foreach (ParticleSystem ps in selectedCharaterObject.GetComponentsInChildren<ParticleSystem>()) {
			ps.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Handler for both ScrollRectSnap events; index is the snapped item in the active tab's list.
	/// </summary>
	private void Scrolling(int index) {
		// Both lists are re-curved on every event, including the hidden tab.
		CurveList(hatList);
		CurveList(handList, true);

		switch (activeAccessoryPanelIndex) {
			case HAT:
                if (hatPrevScrollingIndex == -1)
                {
		            unlockByButton.Refresh(hatList[index].hatId, hatList[index].unlockedByList);
                } else if (hatPrevScrollingIndex == index && isHatBoughtNow == false) {
					return;
				}
				hatPrevScrollingIndex = index;
				selectedHatIndex = index;
				RefreshRarity(hatObjectList[index].rarity);
				accessoryNameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Accessories.Hat." + hatObjectList[index].id);
				unlockByButton.Refresh(hatList[index].hatId, hatList[index].unlockedByList);
				ShowLockedObjectsAndUnlockedByButtons(hatList[index].isUnlocked);
				isHatBoughtNow = false;

				break;

			case HAND:
                if (handPrevScrollingIndex == -1)
                {
		            unlockByButton.Refresh(handList[index].handId, handList[index].unlockedByList);
                }
				else if (handPrevScrollingIndex == index && isHandBoughtNow == false) {
					return;
				}
                handPrevScrollingIndex = index;
				selectedHandIndex = index;
				RefreshRarity(handObjectList[index].rarity);
				accessoryNameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Accessories.Hand." + handObjectList[index].id);
				unlockByButton.Refresh(handList[index].handId, handList[index].unlockedByList);
				ShowLockedObjectsAndUnlockedByButtons(handList[index].isUnlocked);
				isHandBoughtNow = false;
				break;

			default:
				break;
		}

		// Runs on every handled scroll, so simply scrolling onto an owned accessory equips and
		// saves it.
		EquipOrTryOnAccessory();
	}

	/// <summary>
	/// Clearing the static selections before respawning makes the preview show the saved
	/// accessories, not an earlier preview.
	/// </summary>
	private void GoToUsedAccessory() {
		ClearSelectedAccessoriesForCharacter();
		SpawnSelectedCharacter();

		selectedHatIndex = 0;
		selectedHandIndex = 0;

		switch (activeAccessoryPanelIndex) {
		case HAT:
			HatId hatId = characterSave.hatAccesory.hatId;
			// If the saved id is not in the list, the index stays 0 and the first item is
			// selected.
			for (int i = 0; i < hatObjectList.Count; i++) {
				if (hatObjectList[i].id == hatId) {
					selectedHatIndex = i;
					break;
				}
			}

			currentlyEquippedHatId = hatId;

			if (hatScrollRectSnap.gameObject.activeSelf) {
				hatScrollRectSnap.SetSelectedID(selectedHatIndex);
			}

			// Called directly because the prev index is -1 after ChangeToPanel, so the call is not
			// skipped and, with panelJustOpened set, the equipped item shows deselect instead of
			// being unequipped.
			Scrolling(selectedHatIndex);

				break;
			case HAND:
			HandId handId = characterSave.handAccesory.handId;
			for (int i = 0; i < handObjectList.Count; i++) {
				if (handObjectList[i].id == handId) {
					selectedHandIndex = i;
					break;
				}
			}

			currentlyEquippedHandId = handId;

			if (handScrollRectSnap.gameObject.activeSelf) {
			    handScrollRectSnap.SetSelectedID(selectedHandIndex);
			    handScrollRectSnap.SetSelectedID(selectedHandIndex);
			    handScrollRectSnap.SetSelectedID(selectedHandIndex);
			}

			Scrolling(selectedHandIndex);

				break;
			default:
				break;
		}
	}

	private void ClearSelectedAccessoriesForCharacter() {
		MovableAccessories.hatAccesorySelected = HatId.None;
		MovableAccessories.handAccesorySelected = HandId.None;
	}

	/// <summary>
	/// Marks the selected accessory as owned and unlocked in both the save and the carousel item,
	/// and sends an unlock analytics event with the id cast to int.
	/// </summary>
	public void Buy() {
		switch (activeAccessoryPanelIndex) {
		case HAT:
			HatId thisHatId = hatList[selectedHatIndex].hatId;
		    Logger.Log($"Buy: {thisHatId}");

		    SaveManager.Instance.AddOwnedAccesory(thisHatId);

			hatList[selectedHatIndex].isUnlocked = true;
			// Lets the next Scrolling call for this same index go through and refresh the lock UI.
			isHatBoughtNow = true;
			lockedObject.SetActive(false);

			JsonData customParams = new JsonData();
			customParams["hat"] = (int)thisHatId;

			AnalysisManager.Instance.onEvent("UnlockHat", customParams);

			break;
		case HAND:
			HandId thisHandId = handList[selectedHandIndex].handId;
		    Logger.Log($"Buy: {thisHandId}");

		    SaveManager.Instance.AddOwnedAccesory(thisHandId);

			handList[selectedHandIndex].isUnlocked = true;
			isHandBoughtNow = true;
			lockedObject.SetActive(false);

			JsonData customParams2 = new JsonData();
			customParams2["hand"] = (int)thisHandId;

			AnalysisManager.Instance.onEvent("UnlockHand", customParams2);

			break;
		default:
			break;
		}
		SetActiveSelectOrDeselectButton(false);
		EquipOrTryOnAccessory();
	}


	public void OnAccessoryBoughtViaPopup(HatId id)
	{
		Buy();

		// Re-running Scrolling on the current index, allowed by isHatBoughtNow, updates the name,
		// rarity and lock state after the purchase.
		Scrolling(selectedHatIndex);

		onAccessoryPurchased();

	}
	public void OnAccessoryBoughtViaPopup(HandId id) {
		Buy();

		Scrolling(selectedHandIndex);

		onAccessoryPurchased();

	}

	
	void OnAccessoryPurchased() {
		Debug.Log("ON ACCESSORY PURCHASED");
	}

    private bool isTryingOn;

	/// <summary>
	/// Compares the focused item with currentlyEquippedHatId or currentlyEquippedHandId: a match
	/// outside the just-opened state equips the None entry, an unlocked item is equipped and saved,
	/// and a locked item is only previewed.
	/// </summary>
	public void EquipOrTryOnAccessory() {
		switch (activeAccessoryPanelIndex) {
		case HAT:
			HatId newHatId = hatList[selectedHatIndex].hatId;
			if (currentlyEquippedHatId == newHatId) {
				SetActiveSelectOrDeselectButton(true);

				if (panelJustOpened) {
					panelJustOpened = false;
					SetActiveSelectOrDeselectButton(false);
				} else {
					Equip(AccesoriesDatabase.Instance.GetHat(HatId.None));
				}
			} else {
				if (hatList[selectedHatIndex].isUnlocked) {
					Equip(hatObjectList[selectedHatIndex]);
					SetActiveSelectOrDeselectButton(false);
				} else {
					TryOn(hatObjectList[selectedHatIndex]);

					// Previewing a hat respawns the character, so the saved hand is also previewed
					// to keep it visible; the HAND branch does the same for the saved hat.
					int savedHandIndex = GetSavedHandIndex();
					if (savedHandIndex != -1) {
						TryOn(handObjectList[savedHandIndex]);
					}

					selectButton.gameObject.SetActive(false);
					deselectButton.gameObject.SetActive(false);
				}
			}

			break;

		case HAND:
			HandId newHandId = handList[selectedHandIndex].handId;
			if (currentlyEquippedHandId == newHandId) {
				SetActiveSelectOrDeselectButton(true);

				if (panelJustOpened) {
					panelJustOpened = false;
					SetActiveSelectOrDeselectButton(false);
				} else {
					Equip(AccesoriesDatabase.Instance.GetHand(HandId.None));
				}
			} else {
				if (handList[selectedHandIndex].isUnlocked) {
					Equip(handObjectList[selectedHandIndex]);
					SetActiveSelectOrDeselectButton(false);
				} else {
					TryOn(handObjectList[selectedHandIndex]);

					int savedHatIndex = GetSavedHatIndex();
					if (savedHatIndex != -1) {
						TryOn(hatObjectList[savedHatIndex]);
					}

					selectButton.gameObject.SetActive(false);
					deselectButton.gameObject.SetActive(false);
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Does nothing unless both the accessory and the used character are owned; otherwise writes
	/// the hat into the character's save entry and respawns the preview.
	/// </summary>
	private void Equip(AccesoriesDatabase.HatAccesoryPrefabEntry hat) {
		if (SaveManager.Instance.HasOwnedAccesory(hat.id) == false) {
			Logger.Log("You don't own this accesory: " + hat);
			return;
		}

		if (SaveManager.Instance.HasOwnedCharacter(usedCharId) == false) {
			Logger.Log("You don't own this character: " + usedCharId);
			return;
		}

		SaveManager.Instance.GetCharacter(usedCharId).hatAccesory = new GameSaveData.Hat(hat.id);
		SpawnSelectedCharacter();

		currentlyEquippedHatId = hat.id;

        IsTryingOn = false;
	}

	/// <summary>
	/// Changes only the static preview selection, not the save, and sets IsTryingOn so the warning
	/// appears.
	/// </summary>
	private void TryOn(AccesoriesDatabase.HatAccesoryPrefabEntry hat) {
		MovableAccessories.hatAccesorySelected = hat.id;
		SpawnSelectedCharacter(true);

		currentlyEquippedHatId = hat.id;

	    IsTryingOn = true;
	}

	/// <summary>
	/// Returns the position of the saved hat in hatObjectList, or -1 if it is absent.
	/// </summary>
	private int GetSavedHatIndex() {
		HatId hatId = characterSave.hatAccesory.hatId;
		for (int i = 0; i < hatObjectList.Count; i++) {
			if (hatObjectList[i].id == hatId) {
				return i;
			}
		}

		return -1;
	}

	private void Equip(AccesoriesDatabase.HandAccesoryPrefabEntry hand) {
		if (SaveManager.Instance.HasOwnedAccesory(hand.id) == false) {
			Logger.Log("You don't own this accesory: " + hand);
			return;
		}

		if (SaveManager.Instance.HasOwnedCharacter(usedCharId) == false) {
			Logger.Log("You don't own this character: " + usedCharId);
			return;
		}

		SaveManager.Instance.GetCharacter(usedCharId).handAccesory = new GameSaveData.Hand(hand.id);
		SpawnSelectedCharacter();

		currentlyEquippedHandId = hand.id;

        IsTryingOn = false;
	}

	private void TryOn(AccesoriesDatabase.HandAccesoryPrefabEntry hand) {
		MovableAccessories.handAccesorySelected = hand.id;
		SpawnSelectedCharacter(true);

		currentlyEquippedHandId = hand.id;

	    IsTryingOn = true;
	}

	/// <summary>
	/// Returns the position of the saved hand in handObjectList, or -1 if it is absent.
	/// </summary>
	private int GetSavedHandIndex() {
		HandId handId = characterSave.handAccesory.handId;
		for (int i = 0; i < handObjectList.Count; i++) {
			if (handObjectList[i].id == handId) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// index must be HAT or HAND, since other values are not keys of panelDict or buttonDict.
	/// </summary>
	public void ChangeToPanel(int index)
	{
		activeAccessoryPanelIndex = index;

		if (previousAccessoryPanelIndex != activeAccessoryPanelIndex) {
			Logger.Log("Change panel");
			previousAccessoryPanelIndex = index;

            hatPrevScrollingIndex = -1;
            handPrevScrollingIndex = -1;

			foreach (GameObject go in panelDict.Values) {
				go.SetActive(false);
			}

			panelDict[index].SetActive(true);

			foreach (AccessoryPanel ap in buttonDict.Values) {
				ap.Off();
			}

			buttonDict[index].On();

			foreach (SampleAccessory sa in hatList) {
				sa.ShowUnlockedByButtons(false);
			}

			foreach (SampleAccessory sa in handList) {
				sa.ShowUnlockedByButtons(false);
			}

			panelJustOpened = true;
			GoToUsedAccessory();
		} else {
			Logger.Log("Same panel");
		}
	}

	/// <summary>
	/// true shows only select and false shows only deselect.
	/// </summary>
	private void SetActiveSelectOrDeselectButton(bool select) {
		selectButton.gameObject.SetActive(select);
		deselectButton.gameObject.SetActive(!select);
	}

	/// <summary>
	/// Overwrites unlockedByList from the database by id and logs a red warning when the list is
	/// empty.
	/// </summary>
	private void SetupUnlockedObjectsForCharacter(SampleAccessory accessory, SampleAccessory.AccType accType) {
		switch (accType) {
			case SampleAccessory.AccType.hat:
				accessory.unlockedByList = AccesoriesDatabase.Instance.GetHat(accessory.hatId).unlockedBy;
				break;
			case SampleAccessory.AccType.face:
				accessory.unlockedByList = AccesoriesDatabase.Instance.GetFace(accessory.faceId).unlockedBy;
				break;
			case SampleAccessory.AccType.hand:
				accessory.unlockedByList = AccesoriesDatabase.Instance.GetHand(accessory.handId).unlockedBy;
				break;
		}

		if (accessory.unlockedByList.Count == 0) {
			switch (accType) {
				case SampleAccessory.AccType.hat:
					Logger.Log("WARNING: " + accessory.hatId + " not have unlockedBy", Color.red);
					break;
				case SampleAccessory.AccType.face:
					Logger.Log("WARNING: " + accessory.faceId + " not have unlockedBy", Color.red);
					break;
				case SampleAccessory.AccType.hand:
					Logger.Log("WARNING: " + accessory.handId + " not have unlockedBy", Color.red);
					break;
			}
		}
	}

	/// <summary>
	/// A locked item shows the lock and the unlock-by buttons and hides select, and an unlocked
	/// item shows the reverse.
	/// </summary>
	private void ShowLockedObjectsAndUnlockedByButtons(bool isSelectedAccessoryUnlocked) {
		lockedObject.SetActive(!isSelectedAccessoryUnlocked);
		unlockByButtonHolder.SetActive(!isSelectedAccessoryUnlocked);
		selectButton.gameObject.SetActive(isSelectedAccessoryUnlocked);
	}

	#region ROTATION
	/// <summary>
	/// A pointer moving right (positive delta) rotates with left = false; zero delta does nothing.
	/// </summary>
	public void Rotate(BaseEventData e) {
		PointerEventData pe = e as PointerEventData;
		if (pe.delta.x > 0.0f) {
			Rotate(false);
		} else if (pe.delta.x < 0.0f) {
			Rotate(true);
		}
	}

	public float rotationRate = 100;

	bool isPressingRotateRight;
	public void StartRotateLeft() {
		isPressingRotateLeft = true;

		onRotate(true);
	}

	public void StartRotateRight() {
		isPressingRotateRight = true;

		onRotate(true);
	}

	public void EndRotateLeft() {
		isPressingRotateLeft = false;

		onRotate(false);
	}

	public void EndRotateRight() {
		isPressingRotateRight = false;

		onRotate(false);
	}

	private Action<bool> onRotate = delegate { };

	bool isPressingRotateLeft;
	/// <summary>
	/// Yaw around world Y scaled by frame time; with rotationRate 100 at 60 fps that is about 1.67
	/// degrees a frame.
	/// </summary>
	public void Rotate(bool left) {
		selectedCharaterObject.transform.Rotate(
			0,
			left ? 1 * rotationRate * Time.deltaTime : -1 * rotationRate * Time.deltaTime,
			0,
			Space.World
		);
	}

	/// <summary>
	/// While a rotate button is held, the preview turns every frame; holding both makes the two
	/// turns cancel.
	/// </summary>
	private void Update() {
		if (isPressingRotateRight) {
			Rotate(false);
		}

		if (isPressingRotateLeft) {
			Rotate(true);
		}
	}

	/// <summary>
	/// Rotation start switches to "StayStill" and rotation end to "Idle_01", each over a 0.1 second
	/// crossfade.
	/// </summary>
	private void OnRotate(bool isRotating) {
		if (isRotating) {
			selectedCharacterAnimator.CrossFade("StayStill", 0.1f);
		} else {
			selectedCharacterAnimator.CrossFade("Idle_01", 0.1f);
		}
	}
    #endregion

	#region CURVE LIST

	/// <summary>
	/// For hands, the parent container is moved so both hand objects stay together.
	/// </summary>
	private void CurveList(List<SampleAccessory> list, bool isParentingNeededForHandList = false) {
		foreach (SampleAccessory sample in list) {
			Vector3 thisItemPos;
			if (isParentingNeededForHandList) {
			    thisItemPos = sample.transform.parent.position;
			} else {
				thisItemPos = sample.transform.position;
			}

			float x = thisItemPos.x;
			// Only z changes, derived from x; with mid = (-3.61, 0, 0) and radius 2, x = 1 gives z
			// = -3.61 + sqrt(5) ≈ -1.37.
			thisItemPos.z = mid.x + Mathf.Sqrt(radius * radius + x * x + 2 * x * mid.z - mid.z * mid.z);

			if (isParentingNeededForHandList) {
			    sample.transform.parent.position = thisItemPos;
			} else {
			    sample.transform.position = thisItemPos;
			}
		}
	}

	#endregion // CURVE LIST

	/// <summary>
	/// Exactly one rarity indicator is shown for the three known values; any other value leaves
	/// them unchanged.
	/// </summary>
	private void RefreshRarity(Rarity r) {
		switch (r) {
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
			default:
				break;
		}
	}

	/// <summary>
	/// Drops any preview selection and respawns, so the preview shows the saved accessories again.
	/// </summary>
	public void Reset() {
		Logger.Log("Reset all accessories to usedCharacter");

		ResetAccessoriesForCharacter();

		ClearSelectedAccessoriesForCharacter();
		SpawnSelectedCharacter();
	}

	private void ResetAccessoriesForCharacter() {
		MovableAccessories.hatAccesorySelected = HatId.None;
		MovableAccessories.handAccesorySelected = HandId.None;
	}

	/// <summary>
	/// Depth-first walk so every descendant gets the same layer.
	/// </summary>
	private void SetLayerRecursive(GameObject g, int layer) {
		g.layer = layer;

		foreach (Transform t in g.transform) {
			SetLayerRecursive(t.gameObject, layer);
		}
	}

}
