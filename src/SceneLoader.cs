/*
 * Loads a scene by build index, either directly or through an intermediate loading scene, and
 * hands a Hashtable of data to every object in each scene it loads. The static LoadLevel creates a
 * persistent loader object that holds the target index, the data, and the localized loading text
 * and font. Scene-loaded events then broadcast OnLevelDataSet and, while the loading-screen flag
 * is set, start the coroutine that fills in the text, frees memory and loads the target. Once that
 * flag is cleared, the next scene unload destroys the loader.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour {

    /// <summary>
    /// Build index of the loading scene (Scenes.Loading); it has to match the build settings.
    /// </summary>
    private const int loadingScene = (int)Scenes.Loading;

    System.Collections.Hashtable levelData;
    private bool withLoadingScreen = false;
    private int levelToLoad;
	private string loadingString;
	private Font loadingFont;
    
    void Awake()
    {
        SceneManager.sceneLoaded += SceneLoaded;
        SceneManager.sceneUnloaded += SceneUnloaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= SceneLoaded;
        SceneManager.sceneUnloaded -= SceneUnloaded;
    }

    void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Send OnLevelDataSet message to all objects on the loaded level if data is available.

        GameObject[] gameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

        foreach(var go in gameObjects)
        {
            // DontRequireReceiver makes SendMessage call OnLevelDataSet on every component that
            // defines it and skip the rest silently; with null data nothing is sent.
            if(null != levelData) { go.SendMessage("OnLevelDataSet", levelData, SendMessageOptions.DontRequireReceiver); }
        }

        // The flag is still set when the loading scene has just opened, which starts the second
        // load.
        if(withLoadingScreen)
        {
            StartCoroutine(LoadOnLoadingScene());
        }
    }

    void SceneUnloaded(Scene scene)
    {
        // While the loading screen is pending, the loader survives the unload; after the flag is
        // cleared, it removes itself.
        if(!withLoadingScreen)
        {
            Destroy(gameObject);
        }
    }

    public static void LoadLevel(int levelToLoad)
    {
        LoadLevel(levelToLoad, true, null);
    }

    public static void LoadLevel(int levelToLoad, bool withLoadingScreen)
    {
        LoadLevel(levelToLoad, withLoadingScreen, null);
    }

    public static void LoadLevel(int levelToLoad, System.Collections.Hashtable levelData)
    {
        LoadLevel(levelToLoad, true, levelData);
    }

    public static void LoadLevel(int levelToLoad, bool withLoadingScreen, System.Collections.Hashtable levelData)
    {

        GameObject sceneLoaderGO;
        SceneLoader sceneLoader;

        sceneLoaderGO = new GameObject("Level Loader " + levelToLoad, typeof(SceneLoader));
        // Keeps the loader and its scene-event subscriptions alive through the scene change it is
        // about to trigger.
        DontDestroyOnLoad(sceneLoaderGO);
        sceneLoader = sceneLoaderGO.GetComponent<SceneLoader>();
        sceneLoader.levelToLoad = levelToLoad;
        sceneLoader.levelData = levelData;
        sceneLoader.withLoadingScreen = withLoadingScreen;
		// Text and font are read now, from the culture currently loaded, before any scene changes.
		sceneLoader.loadingString = SmartLocalization.LanguageManager.Instance.GetTextValue("Loading.Loading");
		sceneLoader.loadingFont = FontManager.Instance.GetFont(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);

        if(withLoadingScreen)
        {
            SceneManager.LoadScene(loadingScene);
        }
        else
        {
            SceneManager.LoadScene(levelToLoad);
        }
    }

    IEnumerator LoadOnLoadingScene()
    {
        // Update LoadingText English/German
        var textComponent = FindObjectOfType<Text>();

        if(null != textComponent)
        {
            textComponent.font = loadingFont;
            textComponent.text = loadingString;
        }


        // Wait a few frames to leave some time to change text
        yield return null;
        yield return null;

        // The two frames let the new text render; collecting, unloading unused assets and
        // collecting again releases what the previous scene left unreferenced before the target
        // loads.
        System.GC.Collect();

        Resources.UnloadUnusedAssets();

        System.GC.Collect();

        // Cleared before loading, so the coming sceneLoaded does not return here and the following
        // unload destroys the loader.
        withLoadingScreen = false;                
        SceneManager.LoadScene(levelToLoad);
    }
}
