/*
 * Test bodies of the main menu: screens and popups, options, money, the shop and pause screens,
 * the save store and the menu music, each driven through the host as a player would.
 */
using System.Collections.Generic;
using System.IO;
using ALLETOR.GuiManager;
using Host;
using SmartLocalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// Path prefix of the main menu panel as printed by Show, where each object is a line
        /// "path: "text"", and a button is shown as "[path]" with a trailing star when it can be
        /// used.
        /// </summary>
        private const string MainPanel = "Canvas/Main Menu Controller Panel";

        /// <summary>
        /// Launches the game and waits six seconds, enough for the scenarios here to find the main
        /// menu up.
        /// </summary>
        public static Session Menu()
        {
            Session session = Launch();
            session.Wait(6);
            return session;
        }

        /// <summary>Runs the typed commands, one a line, and returns what the last one printed.</summary>
        public static string Type(this Session session, params string[] commands)
        {
            // Each command's output is checked for "no active", which is taken as a failed
            // command. Only the last output is returned, so callers end with "show" when they need
            // the screen.
            string output = "";
            foreach (string command in commands)
            {
                output = session.Execute(command);
                Assert.DoesNotContain("no active", output);
            }
            return output;
        }

        /// <summary>
        /// Looks up the key in the loaded language, so assertions follow whatever language is
        /// current instead of fixed text.
        /// </summary>
        private static string Text(string key)
        {
            return LanguageManager.Instance.GetTextValue(key);
        }

        public static void MenuModesWorldMapAndQuit()
        {
            Session session = Menu();
            string menu = session.Show();
            // A fresh save shows 0 coins. The countdown is matched only as hh:mm:ss, since its
            // value depends on the clock.
            Assert.Contains(MainPanel + "/Coins: \"0\"", menu);
            Assert.Contains(MainPanel + "/Daily Challenge/Difficulty: \"" + Text("DailyChallenge.SelectDifficulty").ToUpper() + "\"", menu);
            Assert.Matches(MainPanel + "/Daily Challenge/Countdown: \"\\d\\d:\\d\\d:\\d\\d\"", menu);
            MovableAccessories character = Session.Find(MainPanel + "/Character").GetComponentInChildren<MovableAccessories>();
            Assert.Equal(SaveManager.Instance.GetUsedCharacter(), character.thisCharacter);
            // Each of these three modes, picked and played, only brings up the coming-soon
            // message, and Close removes it again.
            foreach (string mode in new[] { "Race", "Endless", "Relay" })
            {
                string shown = session.Type("click " + mode, "click Play", "wait 1", "show");
                Assert.Contains(MainPanel + "/Mode: \"" + Text("MainMenu.Mode." + mode.ToLower()) + "\"", shown);
                Assert.Contains("Canvas/MessagePopup/Message: \"" + Text("ComingSoon") + "\"", shown);
                Assert.DoesNotContain("Canvas/MessagePopup", session.Type("click MessagePopup/Close", "wait 1", "show"));
            }

            // The world map's buttons stay locked while it opens.
            session.Type("click Adventure", "click Play", "frames 2");
            // Right after opening, Back is printed without its star. The newline added to Show
            // lets the match succeed even when Back is the last line.
            Assert.Contains("[Canvas/WorldMapPanel/Back]\n", session.Show() + "\n");
            Assert.DoesNotContain(MainPanel, session.Type("wait 1", "show"));
            Assert.Contains("[Canvas/WorldMapPanel/Back]*", session.Show());

            // Escape on the world map returns to the main panel; Escape there asks whether to
            // quit.
            string back = session.Type("key Escape", "wait 1", "show");
            Assert.Contains("[" + MainPanel + "/Play]*", back);
            Assert.DoesNotContain("WorldMapPanel", back);

            string quit = session.Type("key Escape", "wait 1", "show");
            Assert.Contains("Canvas/GenericPopup/Header: \"" + Text("Popup.Generic.SureToQuit").ToUpper() + "\"", quit);
            // No keeps the session running; Yes, after a fresh Escape, ends it.
            Assert.DoesNotContain("GenericPopup", session.Type("click No", "wait 1", "show"));
            Assert.False(session.Ended);
            session.Type("key Escape", "wait 1", "click Yes");
            Assert.True(session.Ended);
        }

        /// <summary>
        /// First launch of a pair. It flags Medium as unlocked, records a launch dated one day
        /// earlier and saves, so the next launch reads both.
        /// </summary>
        public static void MediumUnlockedOnAnEarlierDay()
        {
            Menu();
            SaveManager.Instance.SetDailyChallengeUnlockedNotification(DailyChallengeDifficulty.Medium, true);
            SaveManager.Instance.RegisterGameLaunch(System.DateTime.Now.AddDays(-1).ToBinary());
            SaveManager.Instance.Save(SaveDataType.InGameSaveData);
        }

        public static void MenuAnnouncesTheUnlockedDifficultyOnce()
        {
            Session session = Menu();
            // The second launch shows the announcement. After Okay, a trip to Options and Back
            // must not bring it up again.
            Assert.Contains("Canvas/GenericPopup/Message: \"" + Text("DailyChallenge.MediumDifficultyUnlocked").ToUpper() + "\"", session.Show());
            session.Type("click Okay", "wait 1", "click Options", "wait 1", "click Back", "wait 1");
            Assert.DoesNotContain("GenericPopup", session.Show());
        }

        public static void PopupsStackOverPanels()
        {
            Session session = Menu();
            session.Type("click Options", "wait 1");
            GuiPanelManager manager = GuiPanelManager.Instance;
            manager.OpenPopup("MessagePopup", new Dictionary<object, object> { { "type", "comingsoon" } });
            // Popups stack in the order opened: WatchAd, opened last, is on top. Escape closes
            // only that one, leaving MessagePopup on top.
            manager.OpenPopup("WatchAd");
            session.Wait(1);
            Assert.Equal("WatchAd", manager.GetTopPopup().panel.id);

            session.Type("key Escape", "wait 1");
            Assert.Equal("MessagePopup", manager.GetTopPopup().panel.id);
            Assert.DoesNotContain("Canvas/WatchAd", session.Show());

            manager.OpenPopup("WatchAd");
            // CloseAllPopup removes every popup at once and leaves the Options panel beneath
            // usable, its Back button starred.
            manager.CloseAllPopup(false);
            session.Wait(1);
            Assert.Null(manager.GetTopPopup());
            string shown = session.Show();
            Assert.DoesNotContain("Popup", shown);
            Assert.Contains("[Canvas/Options Controller Panel/Back]*", shown);

            session.Type("click Back", "wait 1");
            Assert.Contains("[" + MainPanel + "/Options]*", session.Show());
        }

        /// <summary>A video accessory's popup offers only OK; the generic popup tells its caller's listener each page.</summary>
        public static void PopupButtonsAndPageListener()
        {
            Session session = Menu();
            GuiPanelManager manager = GuiPanelManager.Instance;
            // The hat, the callback and the unlock kind go in as dictionary entries keyed by the
            // popup classes' constants. With a VideoAd unlock, the popup offers OK and no No
            // button.
            manager.OpenPopup("AccessoryInformationPopup", new Dictionary<object, object>
            {
                { UnlockedByButtonForAccessories.ID, HatId.BaseballHat1 }, { UnlockedByButton.CALLBACK, new System.Action<HatId>(h => { }) },
                { UnlockedByButtonForAccessories.ACCESSORY_UNLOKCED_BY, new AccesoriesDatabase.UnlockedBy { unlock = UnlockType.VideoAd } }
            });
            string shown = session.Type("wait 1", "show");
            Assert.Contains("[Canvas/AccessoryInformationPopup/OK]*", shown);
            Assert.DoesNotContain("AccessoryInformationPopup/No", shown);
            session.Type("click OK", "wait 1");

            var pages = new List<int>();
            // The listener is told page 0 when the popup opens and page 1 after Page Right.
            manager.OpenPopup("GenericPopup", GenericMessageData.New().Message("a", "b").OnPageChangeListener(pages.Add).Okay().ToDictionary());
            session.Type("wait 1", "click Page Right");
            Assert.Equal(new[] { 0, 1 }, pages);
        }

        /// <summary>Level data naming no first screen leaves the main menu's opening to its own Start, once.</summary>
        public static void MenuDataWithoutAFirstScreen()
        {
            Session session = Menu();
            // Reloads the main menu with an empty Hashtable of data. The listener is attached one
            // frame later, so the count covers the opening that follows, which must happen exactly
            // once.
            SceneLoader.LoadLevel((int)Scenes.MainMenu, false, new System.Collections.Hashtable());
            session.Frames(1);
            int opened = 0;
            Found(MainPanel).GetComponent<GuiAnimatorControlledByPanel>().onOpenedAction.AddListener(() => opened++);
            session.Wait(2);
            Assert.Equal(1, opened);
        }

        public static void OptionsChangeAndSave()
        {
            Session session = Menu();
            session.Type("click Options", "wait 1");
            string before = session.Show();
            Assert.Contains("Canvas/Options Controller Panel/Quality/Value: \"" + Text("Options.Quality.High").ToUpper() + "\"", before);
            Assert.Contains("Canvas/Options Controller Panel/Music/On: \"ON\"", before);
            Assert.Contains("Canvas/Options Controller Panel/Tap Indicator/On: \"ON\"", before);

            // Music and Tap Indicator are turned off and Language moves to en. Quality then reads
            // as the English "HIGH" until it is clicked, and leaving with Back saves it as Low.
            session.Type("click Music", "click Tap Indicator", "click Language");
            Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            Assert.Contains("Canvas/Options Controller Panel/Quality/Value: \"HIGH\"", session.Show());
            session.Type("click Quality", "click Back", "wait 1");
            Assert.Equal(QualityPreset.Low, SaveManager.Instance.GetQualityPreset());
            Assert.Contains(MainPanel + "/Mode: \"ADVENTURE\"", session.Show());
        }

        public static void OptionsKeptAfterRestartThenReset()
        {
            Session session = Menu();
            // A new launch on the same folder reads the saved options back: volume 0, indicator
            // off, en and Low.
            Assert.Equal(0f, SaveManager.Instance.MasterVolume);
            Assert.False(SaveManager.Instance.TapIndicator);
            Assert.Equal("en", SaveManager.Instance.GetLanguageCode());
            Assert.Equal(QualityPreset.Low, SaveManager.Instance.GetQualityPreset());
            Assert.Contains(MainPanel + "/Mode: \"ADVENTURE\"", session.Show());

            // Reset Save reloads the menu, so the wait is six seconds like a launch. Afterwards
            // the options are back to volume 1, indicator on, zh-CHS and High.
            session.Type("click Options", "wait 1", "click Reset Save", "wait 6");
            Assert.Contains("[" + MainPanel + "/Play]*", session.Show());
            Assert.Equal(1f, SaveManager.Instance.MasterVolume);
            Assert.True(SaveManager.Instance.TapIndicator);
            Assert.Equal("zh-CHS", SaveManager.Instance.GetLanguageCode());
            Assert.Equal(QualityPreset.High, SaveManager.Instance.GetQualityPreset());
        }

        public static void GiveMoneyAndUnlockLevels()
        {
            Session session = Menu();
            Assert.False(SaveManager.Instance.GetLevelProgress(0, 1).finished);
            // The debug buttons give 1000 coins and 1000 diamonds and unlock the levels; the next
            // launch checks that all of it was saved.
            string shown = session.Type("click Give Money", "click Unlock Levels", "show");
            Assert.Contains(MainPanel + "/Coins: \"1000\"", shown);
            Assert.Contains(MainPanel + "/Diamonds: \"1000\"", shown);
        }

        public static void MoneyAndLevelsKeptAfterRestart()
        {
            Session session = Menu();
            Assert.Contains(MainPanel + "/Coins: \"1000\"", session.Show());
            Assert.Equal(1000, SaveManager.Instance.GetDiamonds());
            Assert.True(SaveManager.Instance.GetLevelProgress(0, 1).finished);
            Assert.Equal(1f, SaveManager.Instance.GetLevelProgress(0, 3).percent);
        }

        /// <summary>A corrupt InGameSaveData: the money of the last run is lost to the backup, the other files are kept.</summary>
        public static void CorruptSaveFallsBackToBackup()
        {
            // Overwrites the main save with text that cannot be read before the game launches.
            // Coins then read 0, while the Low quality saved by the options run is kept.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "InGameSaveData"), "not a save");
            Session session = Menu();
            Assert.Contains(MainPanel + "/Coins: \"0\"", session.Show());
            Assert.Equal(QualityPreset.Low, SaveManager.Instance.GetQualityPreset());
        }

        /// <summary>InGameSaveData and its backup both corrupt: that save starts empty, the options are kept.</summary>
        public static void CorruptSaveAndBackupStartThatSaveEmpty()
        {
            // With both the save and its backup unreadable, coins start at 0 and the quality saved
            // elsewhere is still Low.
            foreach (string name in new[] { "InGameSaveData", "InGameSaveData_backup" })
                File.WriteAllText(Path.Combine(Application.persistentDataPath, name), "not a save");
            Session session = Menu();
            Assert.Contains(MainPanel + "/Coins: \"0\"", session.Show());
            Assert.Equal(QualityPreset.Low, SaveManager.Instance.GetQualityPreset());
        }

        public static void BackupAllSavesThenCorruptOne()
        {
            Menu();
            // The backup is taken while the money and levels are saved, and only then is the main
            // save broken; the next run must still read 1000 coins from it.
            SaveManager.Instance.SaveAllBackup();
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "InGameSaveData"), "not a save");
        }

        public static void ShopIsComingSoon()
        {
            Session session = Menu();
            string shop = session.Type("click Shop", "wait 1", "show");
            Assert.Contains("Canvas/MessagePopup/Message: \"" + Text("ComingSoon") + "\"", shop);
        }

        /// <summary>The in-game pause screen and its "video for 100 coins" screen, over a stage started from the 3D menu.</summary>
        public static void GamePauseScreens()
        {
            var session = new Session();
            // Starts in the RandomMenu scene rather than through Menu(). Pause sets the time scale
            // to 0, and OK on the reward screen sets it back to 1.
            session.Start((int)Scenes.RandomMenu);
            session.Type("click Level 1", "wait 4", "click Pause");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("[Canvas/guazai/Watch Video]*", session.Show());
            session.Type("click Watch Video");
            Assert.DoesNotContain("guazai", session.Show());
            Assert.Contains("[Canvas/huode100jinbi/OK]*", session.Show());
            session.Type("click OK");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("huode100jinbi", session.Show());
        }

        public static void FirstMenuMusic()
        {
            // Run first on a new folder, the menu must play Menu001; SecondMenuMusic, run next on
            // the same folder, expects Menu002.
            MenuMusicPlaysPausesAndMutes("Menu001");
        }

        public static void SecondMenuMusic()
        {
            MenuMusicPlaysPausesAndMutes("Menu002");
        }

        private static void MenuMusicPlaysPausesAndMutes(string track)
        {
            Session session = Menu();
            // Lines of Show that start with "~ " list playing audio as "object path: clip".
            Assert.Contains("~ Audio Events(Clone)/" + track + ": " + track, session.Show());

            // Pausing the app leaves no audio playing; after resuming, the track is back within
            // four frames.
            Engine.Broadcast("OnApplicationPause", true);
            session.Frames(1);
            Assert.DoesNotContain("~ ", session.Show());
            Engine.Broadcast("OnApplicationPause", false);
            session.Frames(4);
            Assert.Contains("~ Audio Events(Clone)/" + track, session.Show());

            AudioSource music = Session.Find("Audio Events(Clone)/" + track).GetComponent<AudioSource>();
            Assert.True(music.volume > 0);
            // Turning Music off in Options sets the track's volume to 0.
            session.Type("click Options", "wait 1", "click Music");
            Assert.Equal(0f, music.volume);
        }

        /// <summary>
        /// Without the voice maker panel the menu music still starts; the audio events, once
        /// destroyed, leave no handler on the characters' sound events.
        /// </summary>
        public static void MenuAudioWithoutAPanelAndAfterItsEnd()
        {
            // Launches without Menu's wait and steps one frame at a time until build index 2 is
            // active, so the voice maker panel can be destroyed as soon as that scene is up.
            Session session = Launch();
            while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 2) session.Frames(1);
            Object.Destroy(GuiPanelManager.Instance.GetLoadedPanelWithId("Voicemaker Panel").panel.gameObject);
            session.Wait(1);
            Assert.Contains("~ Audio Events(Clone)/Menu001", session.Show());
            Object.Destroy(Session.Find("Audio Events(Clone)"));
            session.Frames(1);
            // Once the audio events object is destroyed, each sound event has exactly one handler
            // left in its list.
            Assert.Single(CallAudioEvent.OnStopSound.GetInvocationList());
            Assert.Single(CallAudioEvent.OnPauseSound.GetInvocationList());
        }

        /// <summary>
        /// A stopped sample stays silent through the app's pause and resume; a fade in of a source
        /// at half volume comes to its end.
        /// </summary>
        public static void StoppedSampleAndFadeIn()
        {
            Session session = Menu();
            // Opens Music, previews a disk, then swipes to the next disk, after which its sample
            // is no longer listed as playing. A pause and resume of the app must not start it
            // again.
            session.Type("click Music", "wait 1", "click Preview", "wait 1");
            Assert.DoesNotContain("Sample_Laboratory001", session.Swipe("Disks", 1));
            Engine.Broadcast("OnApplicationPause", true);
            session.Frames(1);
            Engine.Broadcast("OnApplicationPause", false);
            session.Frames(4);
            Assert.DoesNotContain("Sample_Laboratory001", session.Show());

            // A half-volume source with ten seconds of silence (441000 samples at 44100 Hz) is
            // played, muted and faded in. Within two seconds the static onEndFadeIn event must
            // fire.
            AudioSource half = new GameObject("Half").AddComponent<AudioSource>();
            half.volume = 0.5f;
            half.clip = AudioClip.Create("Half", 441000, 1, 44100, false);
            var source = new NativeMusicSource(half, NativeSourceManager.Instance, null, MusicType.Menu001, false);
            source.Play();
            source.Mute(true);
            bool ended = false;
            NativeAudioSource.onEndFadeIn += () => ended = true;
            source.Fade(true, 0.5f, 0);
            session.Wait(2);
            Assert.True(ended);
        }
    }
}
