/*
 * Test body of the offline daily builders: DailyChallengeBuilder's track from the section lists, and
 * the segments GetAllDailyLevelData picks, saved as the day's daily file, are the track the daily
 * run plays. The builder's track carries no spline: the run lays such a segment on from the warm-up's
 * spline, and a saved segment with a layer-0 spline along it. Then the segment lists read from the
 * level files, a stretch harder than the last weight entry, and a spline edited point by point and
 * loaded back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// Saves the file under the data's daily name, loads build index 3 with the data under
        /// "dailyChallenge", waits six seconds and returns the Tiles text. The finally block
        /// removes the file even when the load or the wait throws, so each call starts without an
        /// earlier call's file.
        /// </summary>
        private static string PlayDailyFile(Session session, DailyChallengeData data, DailyChallengeSaveData save)
        {
            string name = data.GetDailyName();
            // Asserting the write makes a failed save stop the scenario before a run is loaded.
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
            var data = new DailyChallengeData(new DateTime(2091, 3, 4), SegmentDatabase.Instance.dailyWeightEntries[0], 3, 40, DailyChallengeDifficulty.Medium);
            var day = new DailyChallengeData(new DateTime(2026, 12, 23), SegmentDatabase.Instance.dailyWeightEntries[0], 50, 100, DailyChallengeDifficulty.Easy);
            // The generated track of this day is kept so it can be compared, at the end, with the
            // run played from the saved segments.
            string generated = DailyTrack(session, new DateTime(2026, 12, 23), DailyChallengeDifficulty.Easy);

            // The builder's sections come from this database. The easy list holds two names and
            // each other list holds one.
            var sections = new GameObject("Sections").AddComponent<SectionDatabase>();
            sections.easySections = new[] { "endless_easy_1", "endless_very_easy_1" };
            sections.mediumSections = new[] { "endless_medium_1" };
            sections.hardSections = new[] { "endless_hard_1" };
            LevelData built = new GameObject("Builder").AddComponent<DailyChallengeBuilder>().Build(data);
            // The built track has exactly one End tile and a Start tile at index 0, height 1. It
            // is also at least ten columns longer than the data's numberOfTiles.
            Assert.Equal(1, built.tiles.Cast<TileData>().Count(t => t.type == TileType.End));
            Assert.True(built.ListPickups(PickupType.Coin).Count() <= 3);
            Assert.Equal(TileType.Start, built.tiles[0, 1, 0].type);
            Assert.True(built.tiles.GetLength(0) >= data.numberOfTiles + 10);
            // The run lays the built track one column past its own warm-up (index 4) and ends it with an End tile.
            var shifted = built.tiles.Cast<TileData>().Where(t => t.type != TileType.Empty).OrderBy(t => t.position.index).ThenBy(t => t.position.height).ToList();
            string expected = string.Join(" ", shifted.Select(t => (t.position.index + 5) + "/" + t.position.height + t.type + t.pickupData.type));
            TileData last = shifted.Last();
            var file = new DailyChallengeSaveData();
            file.segments.Add(built);
            // Without a spline, the run plays the built tiles shifted five columns, plus an End
            // tile one column past the last, at its index + 6.
            Assert.Contains(expected + " " + (last.position.index + 6) + "/" + last.position.height + TileType.End, PlayDailyFile(session, data, file));
            // With a layer-0 spline, the run plays the warm-up first: a Start and four Basic tiles
            // at columns 0 to 4. It ends with an End tile that carries no pickup.
            built.AddSpline(0, new SplineData("Curve_endless_start"));
            string played = PlayDailyFile(session, data, file);
            Assert.StartsWith("0/1StartEmpty 1/1BasicEmpty 2/1BasicEmpty 3/1BasicEmpty 4/1BasicEmpty " + expected, played);
            Assert.EndsWith(expected + " " + (last.position.index + 6) + "/" + last.position.height + TileType.End + PickupType.Empty, played);

            EndlessController endless = EndlessController.Instance;
            // The controller is generated first and then asked for the day's segments. The file
            // made of those segments must play exactly the tiles of the day's generated track.
            endless.GenerateFirst();
            // The saved run ends its last segment with the End tile as the generated run does, on a day whose last segment
            // lands exactly on the tile count too.
            Assert.Equal(generated, PlayDailyFile(session, day, endless.GetAllDailyLevelData(day)));
        }

        private static string Points(GameSpline spline)
        {
            // Each control point's world position is turned to text and the results are joined
            // with spaces, so a comparison covers both order and position.
            return string.Join(" ", spline.CurvySpline.ControlPointsList.Select(p => p.transform.position.ToString()));
        }

        public static void SegmentListsAndSplineEditing()
        {
            Session session = Menu();
            SegmentDatabase segments = SegmentDatabase.Instance;
            segments.TryToLoadDataAutomatically();
            // The lists read from the level files must hold these names in this order, and
            // segments must hold all six in the order of the difficulty lists.
            Assert.Equal(new[] { "endless_very_easy_1", "endless_very_easy_2" }, segments.veryEasySegments.Select(s => s.name));
            Assert.Equal(new[] { "endless_easy_1" }, segments.easySegments.Select(s => s.name));
            Assert.Equal(new[] { "endless_medium_1" }, segments.meduimSegments.Select(s => s.name));
            Assert.Equal(new[] { "endless_hard_1" }, segments.hardSegments.Select(s => s.name));
            Assert.Equal(new[] { "endless_very_hard_1" }, segments.veryHardSegments.Select(s => s.name));
            string[] all = { "endless_very_easy_1", "endless_very_easy_2", "endless_easy_1", "endless_medium_1", "endless_hard_1", "endless_very_hard_1" };
            Assert.Equal(all, segments.segments.Select(s => s.name));
            // These edits remove the curve's variation and the noise, and they leave weight entry
            // 1 weighting only VERY_HARD. Under them the seeded pick at 0 must be
            // endless_very_hard_1.
            segments.difficultyCurves[0].curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            segments.noiseEntries[0].amplitude = 0;
            segments.weightEntries.RemoveAt(2);
            segments.weightEntries[1].weights = new List<WeightForDifficulty> { new WeightForDifficulty { difficulty = Difficulty.VERY_HARD, weight = 1 } };
            segments.InitWithSeed(1);
            Assert.Equal("endless_very_hard_1", segments.RandomSegment(0).name);
            segments.TestEverything();
            // After TestEverything, test holds all six in list order, and six further
            // RandomSegment calls return them in that same order.
            Assert.Equal(all, segments.test.Select(p => p.name));
            Assert.Equal(all, all.Select(a => segments.RandomSegment(0).name));

            GameSpline spline = UnityEngine.Object.Instantiate(Resources.Load<GameSpline>("Splines/Curve_endless_start"));
            spline.Initialize();
            // The points read x 0, 3 and 6 (see the assert below). Adding (9,0,0) and then moving
            // it to (9,0,2) makes it the end of the last segment.
            spline.AddLastControlPoint(new Vector3(9, 0, 0));
            spline.SetLastControlPointPosition(new Vector3(9, 0, 2));
            Assert.Equal(new Vector3(9, 0, 2), spline.GetCurvySplineLastSegmentPosition());
            // The new first point takes the old first point's position, so the list starts with
            // two points at the origin.
            Assert.Equal(new Vector3(0, 0, 0), spline.AddFirstControlPoint().transform.position);
            Assert.Equal(Points(spline), string.Join(" ", new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(6, 0, 0), new Vector3(9, 0, 2) }));
            var second = spline.CurvySpline.ControlPointsList[2];
            // A point added after the third point is expected halfway, by distance, between the
            // third and fourth points. Inserting it pushes (6,0,0) to index 4.
            Vector3 middle = spline.CurvySpline.InterpolateByDistance((second.Distance + spline.CurvySpline.ControlPointsList[3].Distance) / 2f);
            Assert.Equal(middle, spline.AddNextControlPoint(second, Vector3.zero).transform.position);
            Assert.Equal(new Vector3(6, 0, 0), spline.CurvySpline.ControlPointsList[4].transform.position);
            // Deleting the first and last points leaves the origin, (3,0,0), the middle point and
            // (6,0,0).
            spline.DeleteControlPoint(spline.CurvySpline.ControlPointsList[0]);
            spline.DeleteLastControlPoint();
            Assert.Equal(string.Join(" ", new[] { new Vector3(0, 0, 0), new Vector3(3, 0, 0), middle, new Vector3(6, 0, 0) }), Points(spline));

            var loader = new GameObject("Spline Loader").AddComponent<GamesSplineLoader>();
            loader.gameSplinePrefab = Resources.Load<GameSpline>("Splines/Curve_01");
            // The spline is passed through ToGameSplineData and a loader whose prefab is a
            // different curve. After a one-second wait it must give the same positions.
            GameSpline loaded = loader.InstantiateGameSpline(spline.ToGameSplineData());
            session.Wait(1);
            Assert.Equal(Points(spline), Points(loaded));

            spline.StartCoroutine(spline.OffsetControlPointsListWihtTangent(2, -1, 1, new Vector3(0, 0, -1)));
            session.Wait(1);
            // After a second, the four points have moved 2 along -z. A new first point is at
            // (0,0,-3) and a new last point at (6,0,-1), which makes six.
            Assert.Equal(string.Join(" ", new[] { new Vector3(0, 0, -3), new Vector3(0, 0, -2), new Vector3(3, 0, -2), middle + new Vector3(0, 0, -2), new Vector3(6, 0, -2), new Vector3(6, 0, -1) }), Points(spline));
        }
    }
}
