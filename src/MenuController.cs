/*
 * Boots the menu scene. Awake instantiates every non-null prefab in prefabsToInstantiate, then has
 * the preloader load characters, hats and hands. When a prefab carries a BeatController, it also
 * starts that controller with a timeline at GameController.BPM. Start waits 0.15 seconds before
 * invoking onMenuStarted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public Action onMenuStarted = delegate { };
    public List<GameObject> prefabsToInstantiate = new List<GameObject>();
    
 
    public Preloader preloader;

    private static MenuController instance;

    /// <summary>
    /// Falls back to a scene search when accessed before Awake has set instance.
    /// </summary>
    public static MenuController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MenuController>();
            }
            return instance;
        }
    }

    void Awake()
    {
       
        instance = this;
       
        foreach (var p in prefabsToInstantiate)
        {
            if (p != null)
            {
                Instantiate(p);

                // The check runs on the prefab asset, and initialization goes through
                // BeatController.Instance.
                if (p.GetComponent<BeatController>() != null)
                {
                    BeatController.Instance.Initialize(new BeatTimeline(GameController.BPM));
                }
            }
        }

        preloader.LoadCharacters();
        preloader.LoadHats();
        preloader.LoadHands();
    }

    void Start()
    {
        StartCoroutine(MenuStarted());
    }

    IEnumerator MenuStarted()
    {
        yield return new WaitForSeconds(0.15f);

        onMenuStarted();
    }
}
