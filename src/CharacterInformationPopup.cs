/*
 * Shows a lock-information popup for one character, filling the title, description and button set
 * from the message dictionary passed to OnOpened. A buy callback from the messages is wired to the
 * yes button, so that confirming calls it with the character's id and closes the popup. The yes
 * and ok buttons are also kept in static fields, which lets the static PluginOk and PluginNo
 * toggle them without an instance reference. Those static fields hold the buttons of whichever
 * popup ran Awake last.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ALLETOR.GuiManager;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

public class CharacterInformationPopup : GiuPanel
{
	/// <summary>
	/// Starts as a no-op, but OnOpened sets it to null and assigns it again only when the messages
	/// carry a matching callback.
	/// </summary>
	private System.Action<CharacterId> OnCharacterBuying = (a) => { };
	public Text titleText;
	public Text descriptionText;

	public Button noButton;
	public static Button yesButton;
	public Button yes;

	public Button ok;
	public static Button okButton;

	[Tooltip("FOR DEBUG PURPOSE ONLY")]
	public Button debugUnlockButton;

	private CharacterId characterId;

	protected override void Awake()
	{
		// Filled before base.Awake so that the static buttons are set before any base-class setup
		// runs.
		yesButton = yes.GetComponent<Button>();
		okButton = ok.GetComponent<Button>();
		base.Awake();
	}

	public static void PluginOk()
	{
		yesButton.gameObject.SetActive(true);
	}

	public static void PluginNo()
	{
		yesButton.gameObject.SetActive(false);
		okButton.gameObject.SetActive(true);
	}

	protected internal override void OnOpened(Dictionary<object, object> messages = null)
	{
		base.OnOpened(messages);

		OnCharacterBuying = null;

		if(messages != null)
		{
			//Get Lock Delegate
			object value;
			// TryGetValue leaves value null when the key is absent, so the type test below then
			// fails and the yes button keeps its earlier listeners.
			messages.TryGetValue(UnlockedByButton.CALLBACK, out value);

			if(value is Action<CharacterId>)
			{
				OnCharacterBuying = value as Action<CharacterId>;

				// Clearing first keeps reopening the popup from stacking one extra buy call per
				// open. The lambda reads the characterId field when clicked, so it uses the id
				// assigned below, not the id at wiring time.
				yesButton.onClick.RemoveAllListeners();
				yesButton.onClick.AddListener(() => {
					OnCharacterBuying(characterId);
					Close();
				});
			}

			value = null;

			// Unlike the callback, these two keys are read with the indexer, so any non-null
			// messages must contain both or a KeyNotFoundException is thrown.
			PrefabDatabase.BallUnlokcedBy ballUnlockedBy = (PrefabDatabase.BallUnlokcedBy)messages[UnlockedByButton.BALL_UNLOKCED_BY];
			characterId = (CharacterId)messages[UnlockedByButton.CHARACTER_ID];

			titleText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.InformationPopup.Locked"), LanguageManager.Instance.GetTextValue("Character.Name." + characterId.ToString())).ToUpper();
			descriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("Popup.CharacterInformationPopup.YouCantUseThisCharacter"), LanguageManager.Instance.GetTextValue("Character.Name." + characterId.ToString())).ToUpper();
			descriptionText.text += "\n";

			string coinText = "";

			// Only a coin unlock offers yes/no for buying. The other two cases show only the ok
			// button.
			switch(ballUnlockedBy.type)
			{
				case UnlockType.UnlockedByDefault:
					descriptionText.text += "IF YOU SEE THIS HIDE UNDER A TABLE AND CALL THE POLICE!".ColorizeString(Color.red);
					ShowButtons(false, false, true);
					break;
				case UnlockType.Coin:
					coinText = ballUnlockedBy.coinValue.ToString();
					// With a coinValue of 150, for example, the text becomes "YOU CAN GET IT FOR
					// 150 COIN!", then a blank line and the question.
					descriptionText.text += "YOU CAN GET IT FOR " + (coinText + " COIN!").ColorizeString(Color.yellow) + "\n\n" + "DO YOU WANT TO BUY IT?";
					ShowButtons(true, true, false);
					break;
				case UnlockType.VideoAd:
					descriptionText.text += LanguageManager.Instance.GetTextValue("Popup.InformationPopup.YouCanGetItByVideo").ToUpper();
					ShowButtons(false, false, true);
					break;
			}

			//FORCE VALUE IN UPPER CASE
			descriptionText.text = descriptionText.text.ToUpper();
		}
	}

	private void ShowButtons(bool yes, bool no, bool ok)
	{
		yesButton.gameObject.SetActive(yes);
		noButton.gameObject.SetActive(no);
		okButton.gameObject.SetActive(ok);
	}
}
