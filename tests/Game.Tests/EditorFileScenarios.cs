/*
 * Test bodies of the level editor's files: level files with the overwrite question, backups and
 * recovery, test-play and the way back, the environment and its splines. Every file written under
 * Assets is removed at the end.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// Builds a path under the data folder. For example, ("LevelSaveFiles", "ZzE7") gives
        /// dataPath/SaveFiles/Resources/LevelSaveFiles/ZzE7.bytes.
        /// </summary>
        private static string ResourcesFile(string folder, string name)
        {
            return Path.Combine(Application.dataPath, "SaveFiles/Resources", folder, name + ".bytes");
        }

        /// <summary>Runs the body, then deletes the test's files (names starting Zz) and the folders it made empty.</summary>
        private static void CleanAssets(System.Action body)
        {
            // The finally block runs the cleanup even when an assert in the body throws.
            try
            {
                body();
            }
            finally
            {
                // Only these three folders are swept. The backups under persistentDataPath lie
                // outside them.
                foreach (string folder in new[] { "LevelSaveFiles", "EnvironmentSaveFiles", "GameSplineSaveFiles" })
                {
                    string dir = Path.Combine(Application.dataPath, "SaveFiles/Resources", folder);
                    if (!Directory.Exists(dir)) continue;
                    // The pattern matches Zz anywhere in a file name, so Environment_ZzE10.bytes
                    // and Environment_ZzE10_Assistant_1.bytes are deleted too.
                    foreach (string file in Directory.GetFiles(dir, "*Zz*")) File.Delete(file);
                    // A folder is deleted only when nothing at all is left in it, so folders that
                    // still hold other files stay.
                    if (!Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
                }
            }
        }

        /// <summary>A new level of the name with tiles from (1, 1) on: the palette keys given, one a cell to the right.</summary>
        private static Session NewLevel(string name, params string[] paletteKeys)
        {
            // Each key picks a palette entry, Return places it and RightArrow moves one cell
            // right. The asserts show Alpha3 gives Start, Alpha1 gives Basic and Alpha4 gives End.
            // So ("Alpha3", "Alpha4") fills (1,1) and (2,1) and leaves the cursor at (3,1).
            Session session = Editor();
            session.Type("click New", "wait 0.5", "type NameField " + name, "click Enter Name Popup/OK", "wait 1");
            session.Focus2D(1, 1);
            foreach (string key in paletteKeys) session.Type("key " + key, "key Return", "key RightArrow");
            return session;
        }

        private static string Warning(Session session)
        {
            // First throws if no warning line is shown.
            return session.Show().Split('\n').First(l => l.StartsWith(EditorPanel + "/Warning"));
        }

        public static void LevelFiles()
        {
            CleanAssets(() =>
            {
                Session session = Editor();
                session.Type("click New", "wait 0.5", "type NameField Laboratory_01", "click Enter Name Popup/OK");
                // The name of a shipped level is refused, and an empty name (next step) gets the
                // same warning.
                Assert.Contains("Enter Name Popup/Warning: \"This level already exists!\"", session.Show());
                session.Type("type NameField", "click Enter Name Popup/OK");
                Assert.Contains("Enter Name Popup/Warning: \"This level already exists!\"", session.Show());
                session.Type("type NameField ZzE7", "click Enter Name Popup/OK", "wait 1");
                session.Focus2D(1, 1).Type("key Alpha3", "key Return", "click Save", "wait 0.5");
                Assert.Contains("Level [ZzE7] saved!", Warning(session));
                Assert.True(File.Exists(ResourcesFile("LevelSaveFiles", "ZzE7")));
                // A real 1.1-second sleep, outside the session's waits, separates two saves of the
                // same file. The other scenarios that save a file twice do the same.
                System.Threading.Thread.Sleep(1100);
                string asked = session.Type("key RightArrow", "key Alpha1", "key Return", "click Save", "wait 0.5", "show");
                Assert.Contains("Sure Popup/Message: \"Do you really want to overwrite the existing level with this one?\"", asked);
                // After confirming the overwrite, the saved tiles array holds exactly two entries.
                session.Type("click Sure Popup/OK", "wait 1.2");
                Assert.Equal(2, SerializedLevelDataManager.LoadLevelData("ZzE7", FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave).tiles.Cast<TileData>().Count());
                session.Type("click Save As", "wait 0.5", "type NameField ZzE7b", "click Enter Name Popup/OK", "wait 1.2",
                    "click Rename", "wait 0.5", "type NameField ZzE7c", "click Enter Name Popup/OK", "wait 1.2");
                // Save As followed by Rename leaves only ZzE7c, so the rename moved the ZzE7b file
                // rather than copying it.
                Assert.False(File.Exists(ResourcesFile("LevelSaveFiles", "ZzE7b")));
                Assert.True(File.Exists(ResourcesFile("LevelSaveFiles", "ZzE7c")));
                // ZzE7d is never saved. Opening ZzE7 from it switches the editor to ZzE7 with its
                // Start and Basic tiles.
                session.Type("click New", "wait 0.5", "type NameField ZzE7d", "click Enter Name Popup/OK", "wait 1", "click Open", "wait 0.5", "click ZzE7", "click OpenFilePopup/OK", "wait 2");
                Assert.Equal("ZzE7", LevelEditorController.Instance.LevelName);
                Assert.Equal(TileType.Start, TileAt(1, 1).type);
                Assert.Equal(TileType.Basic, TileAt(2, 1).type);
                string list = session.Type("click Open", "wait 0.5", "show");
                // Counts the open-list rows named ZzE7 or ZzE7c. Exactly two must be present.
                int row = list.Split('\n').Where(l => l.EndsWith("File(Clone)/Name: \"ZzE7c\"") || l.EndsWith("File(Clone)/Name: \"ZzE7\"")).Count();
                Assert.Equal(2, row);
                // Invoking the delete button directly removes the file at once, without any wait.
                Session.Find("OpenFilePopup/List").GetComponentsInChildren<FileListElement>().First(e => e.text.text == "ZzE7c").deleteButton.onClick.Invoke();
                Assert.False(File.Exists(ResourcesFile("LevelSaveFiles", "ZzE7c")));
                // A cut-off level file is refused, not read as empty data.
                File.WriteAllText(ResourcesFile("LevelSaveFiles", "ZzE7"), "{\"tiles\": {\"x\": [1, 2");
                Assert.ThrowsAny<System.Exception>(() => SerializedLevelDataManager.LoadLevelData("ZzE7", FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave));
            });
        }

        public static void BackupsAndRecovery()
        {
            CleanAssets(() =>
            {
                Session session = NewLevel("ZzE8", "Alpha1");
                session.Type("click Save", "wait 0.5");
                System.Threading.Thread.Sleep(1100);
                // The second save puts a second Basic tile at (2,1) and confirms the overwrite,
                // then opens the Recover popup.
                session.Type("key Alpha1", "key Return", "click Save", "wait 0.5", "click Sure Popup/OK", "wait 0.5", "click Recover", "wait 0.5");
                string[] backups = Session.Find("RecoverPopup/List").GetComponentsInChildren<FileListElement>().Select(e => e.text.text).OrderBy(n => n).ToArray();
                Assert.True(backups.Length >= 2);
                // A name is the level name followed by six number groups, for example
                // ZzE8_01_02_03_4_05_06.
                Assert.All(backups, b => Assert.Matches(new Regex(@"^ZzE8_\d\d_\d\d_\d\d_\d{1,2}_\d\d_\d\d$"), b));
                // After an ascending sort, backups[0] is the one-tile version: the recovered level
                // takes its name, with Basic at (1,1) and nothing at (2,1).
                session.Type("click " + backups[0], "click RecoverPopup/OK", "wait 2");
                Assert.Equal(backups[0], LevelEditorController.Instance.LevelName);
                Assert.Equal(TileType.Basic, TileAt(1, 1).type);
                Assert.Equal(TileType.Empty, TileAt(2, 1).type);
                // Backups are stored under persistentDataPath, not under Assets. Deleting one
                // through the popup removes its file.
                string backup = Path.Combine(Application.persistentDataPath, "SaveFiles/Backups", backups[1] + ".bytes");
                Assert.True(File.Exists(backup));
                session.Type("click Recover", "wait 0.5");
                Session.Find("RecoverPopup/List").GetComponentsInChildren<FileListElement>().First(e => e.text.text == backups[1]).deleteButton.onClick.Invoke();
                Assert.False(File.Exists(backup));
            });
        }

        public static void TestPlayAndBack()
        {
            CleanAssets(() =>
            {
                Session session = NewLevel("ZzE9", "Alpha3", "Alpha1", "Alpha1", "Alpha1", "Alpha4");
                // After five keys the cursor stands at column 6, and two LeftArrows bring it to
                // column 4. Testing from the selection starts the ball there, in the Jungle theme.
                session.Type("choose Theme 1", "wait 1", "key LeftArrow", "key LeftArrow", "click Test From Selection", "wait 5");
                Assert.StartsWith("scene 3 Ingame", session.Show());
                Assert.Equal(ThemeId.Jungle, GameController.Instance.levelController.level.Theme);
                Assert.Equal(4, GameController.Instance.ballController.ball.GetPosition().index);
                // Restart keeps the same theme and the same start index.
                session.Type("tap", "wait 1", "tap", "wait 8", "click Results Panel/Restart", "wait 2");
                Assert.Equal(ThemeId.Jungle, GameController.Instance.levelController.level.Theme);
                Assert.Equal(4, GameController.Instance.ballController.ball.GetPosition().index);
                // Okay returns to build index 5, the editor, with the level's name, its theme and
                // its End tile at column 5.
                session.Type("tap", "wait 8", "click Results Panel/Okay", "wait 5");
                Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
                Assert.Equal("ZzE9", LevelEditorController.Instance.LevelName);
                Assert.Equal(ThemeId.Jungle, LevelEditorController.Instance.ThemeID);
                Assert.Equal(TileType.End, TileAt(5, 1).type);
            });
        }

        /// <summary>A cancelled overwrite before a test leaves no test pending for a later save.</summary>
        public static void CancelledTestNotRunByALaterSave()
        {
            CleanAssets(() =>
            {
                Session session = NewLevel("ZzE9b", "Alpha3", "Alpha4");
                session.Type("click Save", "wait 0.5");
                System.Threading.Thread.Sleep(1100);
                // Test on a changed saved level asks for an overwrite. Cancelling there must not
                // carry the test over to the confirmed save below, so the editor scene stays.
                session.Type("click Test", "wait 0.5", "click Sure Popup/Cancel");
                System.Threading.Thread.Sleep(1100);
                session.Type("click Save", "wait 0.5", "click Sure Popup/OK", "wait 3");
                Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
            });
        }

        private static EnvironmentItem[] EnvironmentItems
        {
            // Read anew on each access, so counts taken after Clear or after reopening reflect the
            // children present at that moment.
            get { return EnvironmentManager.Instance.GetComponentsInChildren<EnvironmentItem>(); }
        }

        public static void EnvironmentAndSplines()
        {
            CleanAssets(() =>
            {
                Session session = NewLevel("ZzE10", "Alpha3", "Alpha1", "Alpha4");
                session.Type("tap 200 300", "click Open Curve", "wait 0.5", "click Curve_01", "click OpenFilePopup/OK", "wait 2");
                // The loaded curve's name is compared with the "(Clone)" suffix removed.
                Assert.Equal("Curve_01", LevelEditorCurvyController.Instance.ActualSpline().name.Replace("(Clone)", ""));
                session.Type("click Main Splines", "wait 0.5", "click Assistant Splines", "wait 1", "click Generate", "wait 3");
                EnvironmentItem[] generated = EnvironmentItems;
                // Generate must produce trees and at least one item of another type.
                Assert.Contains(generated, i => i.environmentType == "Laboratory_Tree");
                Assert.Contains(generated, i => i.environmentType != "Laboratory_Tree");
                session.Type("click Save Environment", "wait 1.2", "click Save", "wait 1.2");
                // Save Environment followed by Save writes the environment file and its assistant
                // spline files, each named after the level.
                Assert.True(File.Exists(ResourcesFile("EnvironmentSaveFiles", "Environment_ZzE10")));
                Assert.True(File.Exists(ResourcesFile("GameSplineSaveFiles", "Environment_ZzE10_Assistant_1")));
                session.Type("click Clear Environment", "wait 0.5");
                Assert.Empty(EnvironmentItems);
                session.Type("click Open", "wait 0.5", "click ZzE10", "click OpenFilePopup/OK", "wait 3");
                Assert.Equal("Environment_ZzE10", LevelEditorController.Instance.EnvironmentName);
                // Reopening restores the same item types in the same order, and the same count.
                Assert.Equal(generated.Select(i => i.environmentType), EnvironmentItems.Select(i => i.environmentType));
                Assert.Equal(generated.Length, EnvironmentItems.Length);
                string[] splines = LevelEditorCurvyController.Instance.GetComponentsInChildren<GameSpline>().Select(s => s.SplineName).ToArray();
                Assert.Contains("Environment_ZzE10_MainClone_0", splines);
                Assert.Contains("Environment_ZzE10_Assistant_0", splines);
                Assert.Contains("Environment_ZzE10_Assistant_1", splines);
            });
        }

        /// <summary>An environment of two layers' splines opens with each layer's assistant splines apart.</summary>
        public static void EnvironmentOfTwoLayers()
        {
            CleanAssets(() =>
            {
                Session session = NewLevel("ZzE11", "Alpha3", "Alpha1", "Alpha4");
                // Curve_01 is loaded once, then again after PageUp, before the assistant splines
                // are made, both files are saved and the level is reopened.
                session.Type("tap 200 300", "click Open Curve", "wait 0.5", "click Curve_01", "click OpenFilePopup/OK", "wait 2", EditorCell(1, 1), EditorCell(1, 1),
                    "key PageUp", "frames 2", "tap 200 300", "click Open Curve", "wait 0.5", "click Curve_01", "click OpenFilePopup/OK", "wait 2",
                    "click Main Splines", "wait 0.5", "click Assistant Splines", "wait 1", "click Save Environment", "wait 1.2", "click Save", "wait 1.2",
                    "click Open", "wait 0.5", "click ZzE11", "click OpenFilePopup/OK", "wait 3");
                var layers = LevelEditorEnvironmentController.Instance.data.assistantSplinesLayers;
                // Assistant spline numbering continues across layers instead of restarting at 0,
                // so layer 1 holds Assistant_2 and Assistant_3.
                Assert.Equal(new[] { "Environment_ZzE11_Assistant_2", "Environment_ZzE11_Assistant_3" }, layers[1].assistantSplines.Select(s => s.SplineName));
                Assert.Equal(2, layers.Count);
            });
        }

        /// <summary>A shipped level opens in the editor with its environment, and its stage places the same scenery.</summary>
        public static void ShippedLevelEnvironment()
        {
            Session session = Editor();
            // The O key opens the same Open popup that the Open button opens in the other
            // scenarios.
            session.Type("key O", "wait 0.5", "click Laboratory_01", "click OpenFilePopup/OK", "wait 3");
            Assert.Equal("Environment_Laboratory_01", LevelEditorController.Instance.EnvironmentName);
            int count = LevelEditorEnvironmentController.Instance.data.levelEnvironmentData.environmentItemDataList.Count;
            Assert.True(count > 0);
            // The editor shows one item for each entry in the level's environment data.
            Assert.Equal(count, EnvironmentItems.Length);
            session.Start((int)Scenes.RandomMenu);
            session.Type("wait 0.1", "click Level 2", "wait 4");
            Assert.Equal("Laboratory_01", GameController.Instance.stageData.levelResource);
            // Level 2 of the random menu plays Laboratory_01, and its stage must place as many
            // items as the editor did.
            Assert.Equal(count, EnvironmentItems.Length);
        }
    }
}
