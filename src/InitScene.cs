using UnityEngine;

/*
 * The Init scene's start: once the scene has started (first-play quality detection runs there),
 * it opens the main menu through the loading scene.
 */
public class InitScene : MonoBehaviour
{
    private void Start()
    {
        SceneLoader.LoadLevel((int)Scenes.MainMenu);
    }
}
