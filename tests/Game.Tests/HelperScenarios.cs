/*
 * Test bodies of the public calls that no screen reaches: text, list and random helpers, the deep
 * copy, the flattened level data, the save-text encryption, the WAV writer, the device checks, the
 * busy popup on the main menu, and the in-game music selection, level fall and level files.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// Holds a dictionary, a linked list and a list, so a clone can be checked collection by
        /// collection: the dictionary must be a new object with equal entries, and the other two
        /// must hold equal sequences.
        /// </summary>
        public class CloneBag
        {
            public Dictionary<string, int> counts;
            public LinkedList<int> queue;
            public List<int> list;
        }

        /// <summary>
        /// Starts the menu first, so the game is running, with its language loaded for Localize and
        /// Text, before its helpers are called.
        /// </summary>
        public static void TextListAndDataHelpers()
        {
            Session session = Menu();
            // 22 takes "nd"; with the language "en", 11 takes "th"; with the unknown code "xx",
            // only the bare number "7" comes back.
            Assert.Equal("22nd", 22.ToOrdinal());
            Assert.Equal("11th", 11L.ToOrdinal("en"));
            Assert.Equal("7", 7.ToOrdinal("xx"));
            Assert.Equal("<color=#FF0000>hi</color>", "hi".ColorizeString(Color.red));
            Assert.Equal(Text("WorldMap.Tutorial"), "WorldMap.Tutorial".Localize());

            List<int> a = Enumerable.Range(0, 20).ToList(), b = Enumerable.Range(0, 20).ToList();
            // Two shuffles seeded alike must give the same order. That order must differ from the
            // input yet, once sorted, still hold the same 20 numbers.
            a.Shuffle(new System.Random(3));
            b.Shuffle(new System.Random(3));
            Assert.Equal(a, b);
            Assert.NotEqual(Enumerable.Range(0, 20), a);
            Assert.Equal(Enumerable.Range(0, 20), a.OrderBy(i => i));
            Assert.InRange(new System.Random(1).Next(2f, 3f), 2f, 3f);

            var go = new GameObject("Cycle", typeof(Text), typeof(Button));
            int picked = 0;
            // Starts on index 2 ("three"); one click wraps round to index 0, so the text reads
            // "one" and the callback receives 1.
            new CycleThrough<int>(go.GetComponent<Text>(), go.GetComponent<Button>(), new List<int> { 1, 2, 3 }, new List<string> { "one", "two", "three" }, 2, v => picked = v);
            go.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(("one", 1), (go.GetComponent<Text>().text, picked));

            var bag = new CloneBag { counts = new Dictionary<string, int> { { "a", 1 } }, queue = new LinkedList<int>(new[] { 4, 5 }), list = new List<int> { 6 } };
            CloneBag copy = ClassCloneCreator.Clone(bag);
            // NotSame shows the dictionary was copied rather than shared, and Equal shows its
            // entries came along.
            Assert.NotSame(bag.counts, copy.counts);
            Assert.Equal(bag.counts, copy.counts);
            Assert.Equal(bag.queue, copy.queue);
            Assert.Equal(bag.list, copy.list);

            SparseMatrixTileData tiles = LevelData.CreateFromSave("Laboratory_01").tiles;
            tiles.RecalculateBoundsOnDelete();
            FlattenedLevelData flat = FlattenedLevelData.Flatten(ref tiles);
            Assert.Equal(tiles.Length, flat.tiles.Count);
            SparseMatrixTileData inflated = FlattenedLevelData.Inflate(flat);
            // Tiles are compared as sorted "position type" strings, so the order of tiles after
            // flattening and inflating does not matter.
            Assert.Equal(tiles.Cast<TileData>().Select(t => t.position + "" + t.type).OrderBy(t => t), inflated.Cast<TileData>().Select(t => t.position + "" + t.type).OrderBy(t => t));

            // The encrypted text must differ from the JSON, and decrypting it must give back the
            // exact input.
            string secret = FixKeyEncryptor.Encrypt("{\"coins\":5}");
            Assert.NotEqual("{\"coins\":5}", secret);
            Assert.Equal("{\"coins\":5}", FixKeyEncryptor.Decrypt(secret));

            // 800 samples at 8000 Hz, mono: a tenth of a second of a sine wave at half amplitude.
            // Save is given a folder ending in a slash and writes voice.wav there, which must
            // start with the RIFF tag.
            AudioClip clip = AudioClip.Create("voice", 800, 1, 8000, false);
            clip.SetData(Enumerable.Range(0, 800).Select(i => Mathf.Sin(i * 0.1f) * 0.5f).ToArray(), 0);
            Assert.True(SavWav.Save("voice", clip, Application.persistentDataPath + "/"));
            byte[] wav = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "voice.wav"));
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
        }

        /// <summary>
        /// Logs one entry and yields once, so the log shows whether the routine given to
        /// RunCoroutineWithWaitingPopup really ran.
        /// </summary>
        private static IEnumerator Routine(List<string> log)
        {
            log.Add("ran");
            yield return null;
        }

        public static void DeviceChecksAndTheBusyPopup()
        {
            Session session = Menu();
            // Starts as null, so Assert.False below passes only if the callback has already run,
            // and with false.
            bool? connected = null;
            new GameObject("Checker").AddComponent<InternetChecker>();
            InternetChecker.Instance.IsConnected(r => connected = r);
            Assert.False(connected);
            // LanguageChecker is reached by reflection on the game's assembly; its answer here
            // must print as Unknown.
            object language = typeof(GameController).Assembly.GetType("LanguageChecker").GetMethod("GetChineseLanguageType").Invoke(null, null);
            Assert.Equal("Unknown", language.ToString());
            AndroidVolumeControls.SetVolumeControlStream(AndroidVolumeControls.StreamType.StreamMusic);
            Assert.Equal(Application.persistentDataPath, AndroidStorage.GetInternalStoragePath());
            Assert.Equal(Application.persistentDataPath, AndroidStorage.GetExternalStoragePath());

            // Two StartWait calls need two EndWait calls: after the first EndWait the popup is
            // still found, and only after the second is it gone.
            WaitPopup.StartWait();
            WaitPopup.StartWait();
            session.Wait(1);
            Assert.NotNull(Session.Find("Canvas/WaitPopup"));
            WaitPopup.EndWait();
            session.Wait(1);
            Assert.NotNull(Session.Find("Canvas/WaitPopup"));
            WaitPopup.EndWait();
            session.Wait(1);
            Assert.Null(Session.Find("Canvas/WaitPopup"));
            var log = new List<string>();
            // One second later the routine has logged its single entry and no waiting popup is
            // left.
            WaitPopup.RunCoroutineWithWaitingPopup(() => Routine(log));
            session.Wait(1);
            Assert.Equal(new[] { "ran" }, log);
            Assert.Null(Session.Find("Canvas/WaitPopup"));
        }

        public static void MusicSelectFallDownAndLevelFiles()
        {
            Session session = Stage(1);
            // The first call returns true and a second call while selecting returns false. After
            // SelectMusic saves the choice and a second passes, a new selection can begin.
            Assert.True(Game.BeginMusicSelect());
            Assert.False(Game.BeginMusicSelect());
            Game.SelectMusic(MusicType.Laboratory002);
            Assert.Equal(MusicType.Laboratory002, SaveManager.Instance.GetSelectedMusic());
            session.Wait(1);
            Assert.True(Game.BeginMusicSelect());

            Level level = Game.levelController.level;
            level.FallDown();
            session.Wait(2);
            // Two seconds after FallDown, every tile still active must be below a height of -1.
            Assert.All(level.Tiles.Values.Where(t => t != null && t.gameObject.activeInHierarchy), t => Assert.True(t.transform.position.y < -1));

            LevelData data = LevelData.CreateFromSave("Laboratory_01");
            // SaveLevelData writes "copy". A plain FileManager.Save to the same name and place
            // then returns false.
            Assert.True(SerializedLevelDataManager.SaveLevelData("copy", data, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelSave));
            Assert.False(FileManager.Save("copy", "x", FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelSave));
            Assert.Contains("Laboratory_01", FileManager.GetFileNames(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave));
            LevelData back = SerializedLevelDataManager.LoadLevelData("copy", FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelSave);
            Assert.Equal(data.tiles.Cast<TileData>().Count(), back.tiles.Cast<TileData>().Count());
            // Removing returns true, and loading the removed name afterwards gives null.
            Assert.True(SerializedLevelDataManager.RemoveLevelData("copy", FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelSave));
            Assert.Null(FileManager.Load("copy", FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelSave));
        }
    }
}
