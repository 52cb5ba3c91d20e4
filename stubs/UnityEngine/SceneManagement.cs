/*
 * Stand-in for Unity's SceneManager. The build's scene list and each scene's contents come from
 * the host (RegisterScene). LoadScene takes effect at the end of the frame, as in Unity: the old
 * scene's objects are destroyed (not DontDestroyOnLoad ones), the host builds the new scene, its
 * objects get Awake and OnEnable, sceneUnloaded and sceneLoaded are raised, and Start follows on
 * the next frame. Additive and asynchronous loading are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public int buildIndex
        {
            get { return handle; }
        }

        public string name
        {
            get { return SceneManager.NameOf(handle); }
        }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static int pendingLoad = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Host: adds a scene to the build's list with the code that builds its contents.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        internal static string NameOf(int handle)
        {
            if (handle == Engine.DontDestroyScene) return "DontDestroyOnLoad";
            return scenes.TryGetValue(handle, out var s) ? s.Key : null;
        }

        internal static void Reset()
        {
            pendingLoad = -1;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings");
                return;
            }
            pendingLoad = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (var pair in scenes)
            {
                if (pair.Value.Key == sceneName)
                {
                    LoadScene(pair.Key);
                    return;
                }
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>Host: loads a scene now (the first scene at start).</summary>
        public static void LoadSceneNow(int sceneBuildIndex)
        {
            pendingLoad = sceneBuildIndex;
            ProcessPendingLoad();
        }

        internal static void ProcessPendingLoad()
        {
            if (pendingLoad < 0) return;
            int index = pendingLoad;
            pendingLoad = -1;
            int old = Engine.activeScene;
            foreach (GameObject go in Engine.AllGameObjects().Where(g => g.transform.parent == null && g.sceneHandle != Engine.DontDestroyScene).ToList())
            {
                Engine.DestroyNow(go);
            }
            Engine.activeScene = index;
            Engine.SuspendLifecycle();
            try
            {
                scenes[index].Value();
            }
            finally
            {
                Engine.ResumeLifecycle(Engine.AllGameObjects().Where(g => g.transform.root.gameObject.sceneHandle == index));
            }
            if (old >= 0) sceneUnloaded?.Invoke(new Scene(old));
            sceneLoaded?.Invoke(new Scene(index), LoadSceneMode.Single);
        }
    }
}
