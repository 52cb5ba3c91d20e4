/*
 * Button handler that saves the Inspector-set character as the used character.
 */
using UnityEngine;

public class CharacterSelector3dDemo : MonoBehaviour
{
	public CharacterId selectedCharacter;

	public void ButtonSetSelectedCharacter()
	{
		SaveManager.Instance.SetUsedCharacter(selectedCharacter);
	}
}
