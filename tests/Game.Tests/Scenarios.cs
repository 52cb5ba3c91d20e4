/*
 * Test bodies run by Isolated in a fresh player. Each drives the game through the host, as a
 * player would, and checks what the screen shows and what the game keeps.
 */
using System.Collections;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// Starts a session on its default first scene, whereas the stage scenarios pass a scene
        /// index to Start to begin elsewhere.
        /// </summary>
        public static Session Launch()
        {
            var session = new Session();
            session.Start();
            return session;
        }

        /// <summary>
        /// Follows the boot chain: splash until past 1.9 s, then Init, one frame of Loading in the
        /// default font, then the main menu a second later. By then hardware detection has run once
        /// and chosen High, and all four save files exist.
        /// </summary>
        public static void StartReachesMainMenu()
        {
            Session session = Launch();
            Assert.StartsWith("scene 0 Splash", session.Show());
            session.Wait(1.9f);
            Assert.StartsWith("scene 0 Splash", session.Show());
            while (SceneManager.GetActiveScene().buildIndex == 0) session.Frames(1);
            Assert.StartsWith("scene 1 Init", session.Show());
            session.Frames(1);
            Assert.Equal("scene 4 Loading\nCanvas/Loading Text: \"Loading...\"", session.Show());
            Assert.Equal("Default Font", Session.Find("Canvas/Loading Text").GetComponent<UnityEngine.UI.Text>().font.name);
            session.Wait(1);
            Assert.StartsWith("scene 2 MainMenu", session.Show());
            Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay_HardwareDetection", 0));
            Assert.Equal(QualityPreset.High, SaveManager.Instance.GetQualityPreset());
            foreach (string save in new[] { "MainMenuSaveData", "OptionsSaveData", "InGameSaveData", "WorldMapSaveData" })
            {
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, save)));
            }
        }

        private class DataReceiver : MonoBehaviour
        {
            /// <summary>
            /// Static so the scenario can read the handed data without finding the receiver object;
            /// it stays null until a hashtable arrives.
            /// </summary>
            public static Hashtable received;

            private void OnLevelDataSet(Hashtable data)
            {
                received = data;
            }
        }

        public static void SceneLoaderHandsDataToLoadedScene()
        {
            Session session = Launch();
            // RandomMenu is registered with a factory that builds the receiver, so the scenario
            // sees what the loader passes to the loaded scene.
            SceneManager.RegisterScene((int)Scenes.RandomMenu, "RandomMenu", () => new GameObject("Receiver").AddComponent<DataReceiver>());
            var data = new Hashtable { { "restarted", true } };
            SceneLoader.LoadLevel((int)Scenes.RandomMenu, data);
            session.Frames(1);
            Assert.StartsWith("scene 4 Loading", session.Show());
            // One frame in, only Loading shows and nothing has been handed over yet.
            Assert.Null(DataReceiver.received);
            session.Frames(3);
            Assert.StartsWith("scene 6 RandomMenu", session.Show());
            // Must be the very hashtable given to LoadLevel, not an equal copy.
            Assert.Same(data, DataReceiver.received);
            session.Frames(2);
            Assert.Null(Session.Find("Level Loader 6"));
        }
    }
}
