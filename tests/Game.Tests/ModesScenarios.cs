/*
 * Test bodies of the modes around a stage: the world map, the tutorial, the daily challenge and
 * the endless segment test, each driven through the host as a player would.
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
        /// <summary>
        /// Prefix of every world map object path in Show output; asserts append a coin name and
        /// child path, e.g. Map + "Laboratory_01/Lock/Sign".
        /// </summary>
        private const string Map = "Canvas/WorldMapPanel/";
        /// <summary>
        /// The panel name contains spaces but no regex metacharacters, so it works both in the
        /// Contains checks and inside the Assert.Matches pattern below.
        /// </summary>
        private const string Daily = "Canvas/Daily Challenge Controller Panel/";

        /// <summary>
        /// Every world map scenario starts here: main menu, Adventure, Play, then one second for
        /// the map to settle before anything is read.
        /// </summary>
        public static Session WorldMap()
        {
            Session session = Menu();
            session.Type("click Adventure", "click Play", "wait 1");
            return session;
        }

        /// <summary>Plays as a player who taps on the beat wherever a spike or a step lies ahead, until the run ends.</summary>
        public static void PlayInTime(this Session session, float seconds = 120)
        {
            GameController game = GameController.Instance;
            // Bounded at seconds * 60 passes, e.g. 7200 for the default 120, and ends early as
            // soon as the state leaves Playing. Callers must check the final state themselves.
            for (int frame = 0; frame < seconds * 60 && game.state == GameState.Playing; frame++)
            {
                BallController ball = game.ballController;
                // Time left before the ball's next beat; with BeatTime 10.02 and CurrentTime 10.00
                // it is 0.02, inside the tap window.
                float toBeat = ball.BeatTime - game.beatController.CurrentTime;
                LevelData level = game.levelController.level.LevelData;
                // Taps only in the last 50 ms before a beat and only when the action for the
                // ball's current tile is anything but Step. Every other pass advances one frame.
                if (toBeat > 0 && toBeat < 0.05f && BallActionHelper.GetActionForTile(level, ball.ball.GetPosition()) != BallActionType.Step) session.Execute("tap");
                else session.Frames(1);
            }
        }

        /// <summary>
        /// Fingerprint of the loaded track: one space-separated token per tile, "index/height"
        /// followed directly by the tile type and pickup type with no separator.
        /// </summary>
        private static string Tiles()
        {
            // Sorting by index then height makes the string independent of storage order, so two
            // builds of the same track compare equal.
            return string.Join(" ", GameController.Instance.levelController.level.LevelData.tiles.Cast<TileData>()
                .OrderBy(t => t.position.index).ThenBy(t => t.position.height)
                .Select(t => t.position.index + "/" + t.position.height + t.type + t.pickupData.type));
        }

        public static void WorldMapCoinsPopupsAndPlay()
        {
            Session session = WorldMap();
            string map = session.Show();
            // The tutorial coin's label shows the localized tutorial name in upper case instead of
            // a percentage.
            Assert.Contains(Map + "Tutorial/Percent Label/Percent: \"" + Text("WorldMap.Tutorial").ToUpper() + "\"", map);
            Assert.Contains(Map + "Laboratory_01/Lock/Sign: \"LOCKED\"", map);
            // A locked coin has no percent label at all, so its absence is asserted rather than an
            // empty value.
            Assert.DoesNotContain(Map + "Laboratory_01/Percent Label", map);
            string locked = session.Type("click Laboratory_01", "wait 1", "show");
            Assert.Contains("Canvas/GenericPopup/Header: \"" + Text("Popup.Generic.LevelLocked").ToUpper() + "\"", locked);
            // The locked popup is closed with Okay before the road block is clicked. The road
            // block header is compared with literal text, not a localization key.
            string road = session.Type("click Okay", "wait 1", "click Road Block", "wait 1", "show");
            Assert.Contains("Canvas/GenericPopup/Header: \"THE ROAD IS BLOCKED\"", road);
            // Six seconds lets the stage load; IsTutorial then confirms that the tutorial coin
            // started the tutorial mode.
            session.Type("click Okay", "wait 1", "click Tutorial", "wait 6");
            Assert.True(GameController.Instance.IsTutorial);
        }

        /// <summary>The next coin opens once the level before is finished: its lock breaks on the map after the run.</summary>
        public static void NextCoinOpensWhenTheLevelBeforeIsFinished()
        {
            Session session = WorldMap();
            // Goes back to the menu and uses Options' Tutorial Done so the first laboratory coin
            // opens without playing the tutorial.
            session.Type("click Back", "wait 1", "click Options", "wait 1", "click Tutorial Done", "click Back", "wait 1", "click Play", "wait 1");
            string map = session.Show();
            Assert.Contains(Map + "Laboratory_01/Percent Label/Percent: \"0 %\"", map);
            Assert.DoesNotContain(Map + "Laboratory_01/Lock", map);
            Assert.Contains(Map + "Laboratory_02/Lock/Sign: \"LOCKED\"", map);

            // Six seconds for the stage, then two taps half a second apart start the run before
            // PlayInTime takes over; every run here opens this way.
            session.Type("click Laboratory_01", "wait 6", "tap", "wait 0.5", "tap");
            session.PlayInTime();
            // PlayInTime also returns on failure or timeout, so success is asserted explicitly.
            Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
            session.Type("wait 2", "click Okay", "wait 6");
            string back = session.Show();
            Assert.Contains(Map + "Laboratory_01/Percent Label/Percent: \"100 %\"", back);
            Assert.Contains(Map + "Laboratory_02/Percent Label/Percent: \"0 %\"", back);
            Assert.DoesNotContain(Map + "Laboratory_02/Lock", back);
            // The newly opened coin plays its destruct animation, while Laboratory_03 stays
            // locked: one finished level opens only the next coin.
            Assert.Equal("platformcoin_destruct", Session.Find(Map + "Laboratory_02").GetComponent<Animator>().CurrentState);
            Assert.Contains(Map + "Laboratory_03/Lock/Sign: \"LOCKED\"", back);
        }

        public static void TutorialFailRetryAndFinish()
        {
            Session session = WorldMap();
            // Two taps and then three seconds with no input end section 0 short of its jumps,
            // which raises the tutorial popup.
            session.Type("click Tutorial", "wait 6", "tap", "wait 0.5", "tap", "wait 3");
            Assert.Contains("Canvas/TutorialPopup/Text: \"" + Text("Popup.Tutorial.YouDidn'tJumped5Times") + "\"", session.Show());
            session.Type("click OK", "wait 1");
            // Four sections, 0 to 3; each one resumes with a tap, is played through, and is
            // followed by a second for the next section to be set.
            for (int section = 0; section < 4; section++)
            {
                Assert.Equal(section, GameController.Instance.tutorialController.tutorialSection);
                session.Type("tap");
                session.PlayInTime();
                session.Wait(1);
            }
            Assert.Contains("Canvas/GenericPopup/Header: \"" + Text("Popup.Tutorial.TutorialCompleted").ToUpper() + "\"", session.Show());
            session.Type("click Okay", "wait 6");
            Assert.Contains(Map + "Tutorial/Percent Label/Percent", session.Show());
            Assert.True(SaveManager.Instance.IsTutorialCompleted());
            // The saved section stays at 3, the last index, rather than moving past the end.
            Assert.Equal(3, SaveManager.Instance.GetTutorialSection());
            // Level progress (0, 0) is where the finished tutorial is recorded.
            Assert.True(SaveManager.Instance.GetLevelProgress(0, 0).finished);
        }

        /// <summary>Section 0 needs five jumps to its checkpoint; a passed section is saved and the next starts there, and fails back to it.</summary>
        public static void TutorialSectionsAdvanceAndFail()
        {
            Session session = WorldMap();
            session.Type("click Tutorial", "wait 6", "tap", "wait 0.5");
            GameController game = GameController.Instance;
            GodMode god = UnityEngine.Object.FindObjectOfType<GodMode>();
            // God mode keeps the ball alive without jumping, so it reaches index 22 having jumped
            // too few times, and the popup reports missing jumps rather than a death.
            god.godMode = true;
            session.Type("tap", "wait 10");
            Assert.Equal(22, game.ballController.ball.GetPosition().index);
            Assert.Contains("Canvas/TutorialPopup/Text: \"" + Text("Popup.Tutorial.YouDidn'tJumped5Times") + "\"", session.Show());

            // Switched off so that PlayInTime's taps do the jumping and a miss can fail the
            // section.
            god.godMode = false;
            session.Type("click OK", "wait 1", "tap");
            session.PlayInTime();
            session.Wait(1);
            Assert.Equal(1, game.tutorialController.tutorialSection);
            Assert.Equal(1, SaveManager.Instance.GetTutorialSection());
            // The new section starts at index 22, where the previous one ended.
            Assert.Equal(22, game.ballController.ball.GetPosition().index);

            session.Type("tap", "wait 3");
            // Failing a later section shows the TryAgain text, unlike the missing-jumps text of
            // section 0.
            Assert.Contains("Canvas/TutorialPopup/Text: \"" + Text("Popup.Tutorial.TryAgain").ToUpper() + "\"", session.Show());
            session.Type("click OK", "wait 1");
            Assert.Equal(1, game.tutorialController.tutorialSection);
            // After the failure both the section and the position fall back to the checkpoint, not
            // to the tutorial's start.
            Assert.Equal(22, game.ballController.ball.GetPosition().index);
        }

        public static void DailyPanelLocksCountsAndDebugUnlock()
        {
            Session session = Menu();
            string panel = session.Type("click Daily Challenge", "wait 1", "show");
            // Easy lists its Play entry in the bracketed form with a trailing star; Medium and
            // Hard list no Play entry, only a 0/3 completion count.
            Assert.Contains("[" + Daily + "Easy/Play]*", panel);
            Assert.Contains(Daily + "Easy/Coins: \"+ 50\"", panel);
            Assert.DoesNotContain(Daily + "Medium/Play", panel);
            Assert.Contains(Daily + "Medium/Completions: \"0/3\"", panel);
            Assert.Contains(Daily + "Hard/Completions: \"0/3\"", panel);
            // Countdown checked as two digits, colon, two digits, colon, two digits, never an
            // exact time.
            Assert.Matches(Daily + "Time Remaining: \"\\d\\d:\\d\\d:\\d\\d\"", panel);
            string unlocked = session.Type("click Unlock All Difficulty", "wait 1", "show");
            Assert.Contains("[" + Daily + "Medium/Play]*", unlocked);
            Assert.Contains("[" + Daily + "Hard/Play]*", unlocked);
        }

        public static void DailyRunSavesCoinsAndPercent()
        {
            Session session = Menu();
            session.Type("click Daily Challenge", "wait 1", "click Easy/Play", "wait 6", "tap", "wait 0.5", "tap");
            session.PlayInTime();
            Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
            // The isolated save starts empty, so the wallet total equals this run's coins. This is
            // why the same number is expected as the day's coins on the panel.
            int coins = SaveManager.Instance.GetTotalCollectedCoins();
            Assert.True(coins > 0);
            string panel = session.Type("wait 2", "click Okay", "wait 7", "show");
            // Shown as collected over the 50 that the panel offers for Easy.
            Assert.Contains(Daily + "Easy/Coins: \"" + coins + " / 50\"", panel);
            Assert.Contains(Daily + "Easy/Percent: \"100%\"", panel);
            string menu = session.Type("click Back", "wait 1", "show");
            Assert.Contains(MainPanel + "/Daily Challenge/Percent: \"100%\"", menu);
            Assert.Contains(MainPanel + "/Coins: \"" + coins + "\"", menu);
            // One finished run counts as one Easy completion.
            Assert.Equal(1, SaveManager.Instance.GetDailyChallengeCompletions(DailyChallengeDifficulty.Easy));
        }

        /// <summary>The track the challenge scene builds for a day and difficulty.</summary>
        private static string DailyTrack(Session session, DateTime day, DailyChallengeDifficulty difficulty)
        {
            // The difficulty's ordinal picks its weight entries and sets the fourth argument: 100
            // for the first, 150 for the second, 200 for the third.
            int i = (int)difficulty;
            var data = new DailyChallengeData(day, SegmentDatabase.Instance.dailyWeightEntries[i], 50, 100 + 50 * i, difficulty);
            // Loads scene 3 directly with the data under "dailyChallenge", skipping the panel,
            // then gives the track six seconds to build.
            SceneLoader.LoadLevel(3, true, new Hashtable { { "dailyChallenge", data } });
            session.Wait(6);
            return Tiles();
        }

        public static void DailyTrackFollowsDayAndDifficulty()
        {
            Session session = Menu();
            var day = new DateTime(2024, 5, 1);
            // A minute into the day and 23 hours into it must give the same track; the next day or
            // another difficulty must differ.
            string easy = DailyTrack(session, day.AddMinutes(1), DailyChallengeDifficulty.Easy);
            Assert.EndsWith("End" + PickupType.Empty, easy);
            Assert.Equal(easy, DailyTrack(session, day.AddHours(23), DailyChallengeDifficulty.Easy));
            Assert.NotEqual(easy, DailyTrack(session, day.AddDays(1), DailyChallengeDifficulty.Easy));
            Assert.NotEqual(easy, DailyTrack(session, day, DailyChallengeDifficulty.Medium));
            // The easy track of 2026-12-23 has its last segment land exactly on its tile count: it still ends there.
            string landing = DailyTrack(session, new DateTime(2026, 12, 23), DailyChallengeDifficulty.Easy);
            // Splitting on spaces gives one token per tile, so this counts the End tiles and
            // allows exactly one.
            Assert.Single(landing.Split(' '), t => t.Contains("End"));
            Assert.EndsWith("End" + PickupType.Empty, landing);
        }

        /// <summary>Medium opens after easy is completed on three days (twice on one day counts once), hard after medium on three.</summary>
        public static void MediumAndHardOpenAfterTheirCompletions()
        {
            Session session = Menu();
            session.Type("click Daily Challenge", "wait 1");
            foreach (DailyChallengeDifficulty difficulty in new[] { DailyChallengeDifficulty.Easy, DailyChallengeDifficulty.Medium })
            {
                string next = difficulty == DailyChallengeDifficulty.Easy ? "Medium" : "Hard";
                for (int day = 1; day <= 3; day++)
                {
                    Assert.DoesNotContain(Daily + next + "/Play", session.Show());
                    // Two completions on the same day; if both counted, the first day would
                    // already read 2/3.
                    SaveManager.Instance.BallKilledOnDaily(difficulty, new Position(10, 1, 0), 100);
                    SaveManager.Instance.BallKilledOnDaily(difficulty, new Position(20, 1, 0), 100);
                    // The debug Next Day button moves the date on; after the third day the Play
                    // entry replaces the counter, so only days 1 and 2 read the count.
                    session.Type("click Next Day", "wait 1");
                    if (day < 3) Assert.Contains(Daily + next + "/Completions: \"" + day + "/3\"", session.Show());
                }
                Assert.Contains("[" + Daily + next + "/Play]*", session.Show());
            }
            // Easy completed on a later day does not announce medium again.
            SaveManager.Instance.SetDailyChallengeUnlockedNotification(DailyChallengeDifficulty.Medium, false);
            SaveManager.Instance.BallKilledOnDaily(DailyChallengeDifficulty.Easy, new Position(10, 1, 0), 100);
            Assert.False(SaveManager.Instance.GetDailyChallengeUnlockedNotificationIsNeededToShow(DailyChallengeDifficulty.Medium));
        }

        /// <summary>The day's difficulty, percent and coins are kept on the same day and cleared on the next; the wallet keeps the coins.</summary>
        public static void ANewDayClearsTheDaysProgress()
        {
            Session session = Menu();
            SaveManager.Instance.SetDailyChallengeDifficulty(DailyChallengeDifficulty.Easy);
            // A death at index 30 with 40 makes the day's percent 40 %, and one daily coin is
            // recorded at index 7.
            SaveManager.Instance.BallKilledOnDaily(DailyChallengeDifficulty.Easy, new Position(30, 1, 0), 40);
            SaveManager.Instance.DailyCoinCollected(new Position(7, 1, 0));
            // Options and Back rebuild the main panel so it reads the new save values.
            session.Type("click Options", "wait 1", "click Back", "wait 1");
            Assert.Contains(MainPanel + "/Daily Challenge/Percent: \"40%\"", session.Show());

            // Registers a launch dated a day earlier (as DateTime.ToBinary), so the next refresh
            // treats today as a new day.
            SaveManager.Instance.RegisterGameLaunch(DateTime.Now.AddDays(-1).ToBinary());
            string menu = session.Type("click Options", "wait 1", "click Back", "wait 1", "show");
            Assert.Contains(MainPanel + "/Daily Challenge/Difficulty: \"" + Text("DailyChallenge.SelectDifficulty").ToUpper() + "\"", menu);
            Assert.Contains(MainPanel + "/Daily Challenge/Percent: \"0%\"", menu);
            Assert.Equal(0, SaveManager.Instance.GetDailyChallengeCollectedCoinsThisDay());
            // The wallet keeps the one coin even though the day's coin count drops to 0.
            Assert.Contains(MainPanel + "/Coins: \"1\"", menu);
        }

        public static void TestSegmentGrowsAheadAndDropsBehind()
        {
            Session session = Menu();
            // The Test Segment list offers segment files by name; endless_hard_1 is picked and
            // confirmed with Okay.
            string list = session.Type("click Test Segment", "wait 1", "show");
            Assert.Contains("File(Clone)/Name: \"endless_hard_1\"", list);
            session.Type("click endless_hard_1", "click Okay", "wait 6", "tap", "wait 0.5", "tap");
            // Capped at 20 seconds (1200 passes); the endless run never finishes, so the state
            // must still be Playing.
            session.PlayInTime(20);
            Assert.Equal(GameState.Playing, GameController.Instance.state);
            int ball = GameController.Instance.ballController.ball.GetPosition().index;
            var indexes = GameController.Instance.levelController.level.LevelData.tiles.Cast<TileData>().Select(t => t.position.index).ToList();
            Assert.True(ball > 50);
            // With the ball at index 60, all remaining tiles must lie at 56 or beyond and at least
            // one past 65.
            Assert.True(indexes.Min() >= ball - 4);
            Assert.True(indexes.Max() > ball + 5);
        }
    }
}
