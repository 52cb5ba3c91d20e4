/*
 * Builds the editor's module objects at startup: Awake instantiates each prefab in
 * preLoadaedPrefabs under this object, drops "(Clone)" from its name, and registers it in modules
 * under the module of the first CameraWindow found in it.
 */
using System.Collections.Generic;
using UnityEngine;
public class LevelEditorLoader : MonoBehaviour
{
    public List<GameObject> preLoadaedPrefabs;
    public Dictionary<SelectedModule, GameObject> modules;

    private static LevelEditorLoader instance;
    public static LevelEditorLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelEditorLoader>();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;

        modules = new Dictionary<SelectedModule, GameObject>();
        // Prefabs without a CameraWindow are created but not registered; two windows with the same
        // module make Add throw.
        foreach (GameObject objectToLoad in preLoadaedPrefabs)
        {
            GameObject obj = Instantiate(objectToLoad);
            obj.transform.parent = this.transform;
            obj.name = obj.name.Replace("(Clone)", "");
            CameraWindow window = obj.GetComponentInChildren<CameraWindow>();
            if (window != null)
            {
                modules.Add(window.module, obj);
            }
        }
    }
}
