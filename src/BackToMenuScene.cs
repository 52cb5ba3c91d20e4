/*
 * Wires the Button on the same object so that a click returns the game to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BackToMenuScene : MonoBehaviour
{

    public void Awake()
    {
        GetComponent<Button>().onClick.AddListener(BackToMenu);
    }

    public void BackToMenu()
    {
        GameController.Instance.ReturnToMainMenu();
    }

}
