/*
 * Pause-menu button handlers that swap which objects are visible and freeze or restore game time
 * through Time.timeScale.
 */
using UnityEngine;

public class ButtonPause : MonoBehaviour
{
    public GameObject ingameMenu;
    public GameObject liangshu;
    public GameObject sanjiao;
    public void OnPause()
    {
        ingameMenu.SetActive(true);
        liangshu.SetActive(false);
        sanjiao.SetActive(true);
        Time.timeScale = 0; //Pauses the game
    }
    public void OnResume()
    {
        ingameMenu.SetActive(false);
        liangshu.SetActive(true);
        sanjiao.SetActive(false);
        Time.timeScale = 1; //Resumes the game
    }

    public void OnRestart()
    {

        GameController.Instance.ReturnToMainMenu();
        // Time scale is restored after the menu return so the next screen does not start frozen.
        Time.timeScale = 1; //Resumes the game
    }
}
