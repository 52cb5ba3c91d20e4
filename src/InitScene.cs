/*
 * The Init scene's start: once the scene has started (first-play quality detection runs there),
 * it counts the launch for the ad rules and opens the main menu through the loading scene.
 */
using UnityEngine;

public class InitScene : MonoBehaviour
{
    private void Start()
    {
        SaveManager.Instance.initWatchAd();
        SceneLoader.LoadLevel((int)Scenes.MainMenu);
    }
}
