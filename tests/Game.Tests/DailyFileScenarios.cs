/*
 * Test body of the offline daily builders: DailyChallengeBuilder's track from the section lists, and
 * the segments GetAllDailyLevelData picks, saved as the day's daily file, are the track the daily
 * run plays.
 */
using System;
using System.Collections;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        private static string PlayDailyFile(Session session, DailyChallengeData data, DailyChallengeSaveData save)
        {
            string name = data.GetDailyName();
            Assert.True(FileManager.Save(name, DailyChallengeSaveData.Serialize(save), FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.DailyLevelSave, true));
            try
            {
                SceneLoader.LoadLevel(3, true, new Hashtable { { "dailyChallenge", data } });
                session.Wait(6);
                return Tiles();
            }
            finally
            {
                FileManager.Remove(name, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.DailyLevelSave);
            }
        }

        public static void DailyFilesBuiltOfflineArePlayed()
        {
            Session session = Menu();
            var data = new DailyChallengeData(new DateTime(2091, 3, 4), SegmentDatabase.Instance.dailyWeightEntries[0], 3, 40, DailyChallengeDifficulty.Easy);
            var day = new DailyChallengeData(new DateTime(2091, 3, 4), SegmentDatabase.Instance.dailyWeightEntries[0], 50, 100, DailyChallengeDifficulty.Easy);
            string generated = DailyTrack(session, new DateTime(2091, 3, 4), DailyChallengeDifficulty.Easy);

            var sections = new GameObject("Sections").AddComponent<SectionDatabase>();
            sections.easySections = new[] { "endless_easy_1", "endless_very_easy_1" };
            sections.mediumSections = new[] { "endless_medium_1" };
            sections.hardSections = new[] { "endless_hard_1" };
            LevelData built = new GameObject("Builder").AddComponent<DailyChallengeBuilder>().Build(data);
            Assert.Equal(1, built.tiles.Cast<TileData>().Count(t => t.type == TileType.End));
            Assert.True(built.ListPickups(PickupType.Coin).Count() <= 3);
            Assert.Equal(TileType.Start, built.tiles[0, 1, 0].type);
            Assert.True(built.tiles.GetLength(0) >= data.numberOfTiles + 10);

            EndlessController endless = EndlessController.Instance;
            endless.GenerateFirst();
            // The saved run decides its End tile by its own count (BuildDaily from a save), so the tracks agree up to the day's tile count.
            Func<string, string> upToCount = t => string.Join(" ", t.Split(' ').Where(x => int.Parse(x.Split('/')[0]) < day.numberOfTiles));
            Assert.Equal(upToCount(generated), upToCount(PlayDailyFile(session, day, endless.GetAllDailyLevelData(day))));
        }
    }
}
