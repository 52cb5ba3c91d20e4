/*
 * Test bodies of a stage: started from the 3D menu or the level-selection panel, played by taps
 * on the beat, with its HUD, dead and results panels, the way back to the menu and its sounds.
 * Level 2 of the first pack (Laboratory_01) has coins on tiles 2, 4, 8, 12 and 16, a spike on 6
 * (jumped on beat 5), a checkpoint on 10, a wall on 14 (jumped on beat 12) and its end on 18.
 */
using System.Linq;
using ALLETOR.GuiManager;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        private const string Hud = "Canvas/Ingame/Ingame Panel/";
        private const string Results = "Canvas/Results Panel/";
        private const string Dead = "Canvas/Dead Panel/";

        private static GameController Game
        {
            get { return GameController.Instance; }
        }

        /// <summary>Opens the 3D menu, runs the given set-up once the save is loaded, then starts level n of the first pack.</summary>
        public static Session Stage(int level, System.Action setUp = null)
        {
            var session = new Session();
            session.Start((int)Scenes.RandomMenu);
            session.Frames(2);
            setUp?.Invoke();
            session.Type("click Level " + level, "wait 4");
            return session;
        }

        /// <summary>A tap skips the intro (a restart has none), the next starts the run and the beat with it.</summary>
        private static void Go(this Session session)
        {
            if (Game.state == GameState.Initialized) session.Type("tap", "wait 1");
            session.Type("tap");
        }

        /// <summary>Runs the game up to the frame before the given seconds off the beat (negative: before it).</summary>
        private static void ToBeat(this Session session, int beat, float off = 0)
        {
            BeatController beats = Game.beatController;
            while (beats.CurrentTime + Time.FrameStep < beat * beats.Timeline.GetBeatLength() + off) session.Frames(1);
        }

        /// <summary>A tap whose touch lands the given seconds off the beat.</summary>
        private static void TapOnBeat(this Session session, int beat, float off = 0)
        {
            session.ToBeat(beat, off);
            session.Type("tap");
        }

        /// <summary>Plays Laboratory_01 from its start to its end, jumping the spike and the wall.</summary>
        private static void PlayToTheEnd(this Session session)
        {
            session.Go();
            session.TapOnBeat(5);
            session.TapOnBeat(12);
            session.Wait(3);
        }

        private static int BallIndex
        {
            get { return Game.ballController.ball.GetPosition().index; }
        }

        public static void StageFromThe3DMenu()
        {
            var session = new Session();
            session.Start((int)Scenes.RandomMenu);
            session.Type("click Play", "click Pack 1", "click Level 1", "frames 1");
            Assert.StartsWith("scene 4 Loading", session.Show());
            string hud = session.Type("wait 4", "show");
            Assert.StartsWith("scene 3 Ingame", hud);
            Assert.Contains(Hud + "Objective Banner/Objective: \"LABORATORY - 0\"", hud);
            Assert.Contains(Hud + "Tries: \"1 TRY\"", hud);
            Assert.Contains(Hud + "Percent: \"0%\"", hud);
            Assert.Contains(Hud + "Coins: \"0\"", hud);
            Assert.Equal("Tutorial", Game.stageData.levelResource);
        }

        public static void StageFromTheLevelSelectionPanel()
        {
            Session session = Menu();
            GuiPanelManager.Instance.OpenPanel("Level Selection/Level Selection Controller Panel");
            session.Type("wait 1", "click Pack 1", "click Level 2", "wait 4");
            Assert.Contains(Hud + "Objective Banner/Objective: \"" + Text("Theme0").ToUpper() + " - 1\"", session.Show());
            Assert.Equal("Laboratory_01", Game.stageData.levelResource);
        }

        /// <summary>With no tap the start machine's clip drops the ball; at the end the end machine's clip takes it in.</summary>
        public static void IntroAndOutroByTheMachinesClips()
        {
            Session session = Stage(2);
            session.Wait(1.5f);
            Assert.Equal(GameState.BallAppeared, Game.state);
            Assert.Contains("~ Game Controller/Audio Events(Clone)/Game_Blob_Reveal: Game_Blob_Reveal", session.Show());
            session.PlayToTheEnd();
            StartMachine end = Game.startMachine.EndMachine;
            session.Wait(1);
            Assert.Equal(GameState.FinishedSuccess, Game.state);
            Assert.True(end.suckInParticle.isPlaying);
            session.Wait(9);
            Assert.False(end.suckInParticle.isPlaying);
            Assert.True(end.animator.IsTriggerSet("emptyOut"));
            Assert.False(Game.ballController.ball.enabled);
        }

        /// <summary>Coins, the checkpoint and the end; the progress, coins and the next level's unlock are saved.</summary>
        public static void PlayAStage()
        {
            Session session = Stage(2);
            Assert.Equal(GameState.Initialized, Game.state);
            session.Type("tap", "wait 1");
            Assert.Equal(GameState.BallAppeared, Game.state);
            session.Type("tap");
            Assert.Equal(GameState.Playing, Game.state);
            session.TapOnBeat(5);
            session.TapOnBeat(12);
            Assert.Equal(4, Game.PlayStats.NumberOfCoinsCollected);
            Assert.Equal(new Position(10, 0, 0), Game.PlayStats.lastCheckpointPosition);
            session.Wait(3);
            Assert.Equal(GameState.FinishedSuccess, Game.state);
            Assert.Equal(5, SaveManager.Instance.GetTotalCollectedCoins());
            Assert.True(SaveManager.Instance.GetLevelProgress(0, 1).finished);
            Assert.True(SaveManager.Instance.IsLevelUnlcokked(0, 2));
            Assert.True(SaveManager.Instance.GetLevelProgress(0, 2).unlockedAndNotShown);
        }

        /// <summary>The HUD follows the run; a pause stops the beat and the ball until resumed.</summary>
        public static void HudAndPause()
        {
            Session session = Stage(2);
            Assert.Contains(Hud + "Tap To Continue", session.Show());
            session.Go();
            session.ToBeat(3);
            string hud = session.Show();
            Assert.Contains(Hud + "Percent: \"11%\"", hud);
            Assert.Contains(Hud + "Coins: \"0 +1\"", hud);
            Assert.DoesNotContain("Tap To Continue", hud);

            session.Type("click Pause");
            float time = Game.beatController.CurrentTime;
            int index = BallIndex;
            session.Wait(2);
            Assert.Equal(time, Game.beatController.CurrentTime);
            Assert.Equal(index, BallIndex);
            session.Type("click Resume", "wait 1");
            Assert.Equal(GameState.Playing, Game.state);
            Assert.True(BallIndex > index);
        }

        /// <summary>Past the checkpoint, the wall kills: continue for coins within the countdown, else the results.</summary>
        public static void DeadPanelContinuesForCoins()
        {
            Session session = Stage(2, () => SaveManager.Instance.SetCoinsToAmount(20));
            session.Go();
            session.TapOnBeat(5);
            session.Wait(3.5f);
            string dead = session.Show();
            Assert.Contains(Dead + "Continue For Coins/Price: \"10\"", dead);
            Assert.Contains("[" + Dead + "Continue For Coins]*", dead);
            int count = int.Parse(Session.Find(Dead + "Countdown").GetComponent<UnityEngine.UI.Text>().text);
            session.Wait(1);
            Assert.Contains(Dead + "Countdown: \"" + (count - 1) + "\"", session.Show());

            session.Type("click Continue For Coins", "wait 1");
            Assert.Equal(24 - 10, SaveManager.Instance.GetTotalCollectedCoins());
            Assert.Equal(10, BallIndex);
            Assert.Contains(Hud + "Percent: \"56%\"", session.Show());

            session.Go();
            session.Wait(3);
            Assert.Contains("[" + Dead + "End It All]*", session.Show());
            session.Wait(6);
            Assert.Contains(Results + "Percent: \"72%\"", session.Show());
        }

        /// <summary>Results of a finished level; double coins by video; restart in the same scene.</summary>
        public static void ResultsDoubleCoinsAndRestart()
        {
            Session session = Stage(2);
            session.PlayToTheEnd();
            string results = session.Show();
            Assert.Contains(Results + "Level: \"LABORATORY - 1\"", results);
            Assert.Contains(Results + "Percent: \"100%\"", results);
            Assert.Contains(Results + "Best: \"100%\"", results);
            Assert.Contains(Results + "Double Coins/Coins: \"10\"", results);

            session.Type("click Double Coins", "wait 2");
            Assert.Equal(15, SaveManager.Instance.GetTotalCollectedCoins());

            GameController game = Game;
            session.Type("click Restart", "wait 1");
            Assert.Same(game, Game);
            Assert.Contains(Hud + "Tries: \"2 TRY\"", session.Show());
            Assert.Equal(0, BallIndex);
        }

        /// <summary>After a restart of the game: the doubled coins and the unlock are kept, and Next starts the next level.</summary>
        public static void CoinsKeptAndNextLevel()
        {
            Session session = Stage(2);
            Assert.Equal(15, SaveManager.Instance.GetTotalCollectedCoins());
            Assert.True(SaveManager.Instance.IsLevelUnlcokked(0, 2));
            session.PlayToTheEnd();
            session.Type("click Next", "frames 1");
            Assert.StartsWith("scene 4 Loading", session.Show());
            session.Wait(4);
            Assert.Contains(Hud + "Objective Banner/Objective: \"LABORATORY - 2\"", session.Show());
        }

        /// <summary>Okay on the results goes back to the menu on the world map, with the main panel under it.</summary>
        public static void BackToTheMenu()
        {
            Session session = Stage(2);
            session.Type("tap", "wait 1", "tap", "wait 3", "click Okay", "wait 3");
            string menu = session.Show();
            Assert.StartsWith("scene 2 MainMenu", menu);
            Assert.Contains("[Canvas/WorldMapPanel/Back]*", menu);
            Assert.Contains("[" + MainPanel + "/Play]*", session.Type("key Escape", "wait 1", "show"));
        }

        /// <summary>The selected music, the coin, jump, checkpoint and end sounds; then a recorded voice instead of the jump.</summary>
        public static void GameAudio()
        {
            const string audio = "~ Game Controller/Audio Events(Clone)/";
            Session session = Stage(2, () => SaveManager.Instance.SetSelectedMusic(MusicType.Laboratory002));
            session.Go();
            session.ToBeat(3);
            Assert.Contains(audio + "Laboratory002", session.Show());
            Assert.Contains(audio + "Game_PickUp_Coin", session.Show());
            session.TapOnBeat(5);
            Assert.Contains(audio + "JumpOver01", session.Type("frames 2", "show"));
            session.ToBeat(10);
            Assert.Contains(audio + "Game_Checkpoint", session.Show());
            session.TapOnBeat(12);
            session.Wait(2);
            Assert.Contains(audio + "Game_EndAnim", session.Show());

            var voice = AudioClip.Create("Jump001", 4000, 1, 8000, false);
            voice.SetData(new float[] { 0.5f, -0.5f }, 2000);
            SavWav.Save("Jump001", voice);
            session.Type("click Restart", "wait 1");
            session.Go();
            session.TapOnBeat(5);
            string jump = session.Type("frames 2", "show");
            Assert.Contains(audio + "Jump001", jump);
            Assert.DoesNotContain("JumpOver", jump);
        }

        /// <summary>
        /// A tap 0.2 s before or after the beat lets the ball step onto the spike (the window is a
        /// third of a beat, 0.11 s, either side); taps within it jump the spike and the wall.
        /// </summary>
        public static void TapWindowAroundTheBeat()
        {
            Session session = Stage(2);
            foreach (float off in new[] { -0.2f, 0.2f })
            {
                session.Go();
                session.TapOnBeat(5, off);
                session.Wait(1);
                Assert.Equal(GameState.FinishedFailed, Game.state);
                Assert.Equal(6, BallIndex);
                session.Type("click Restart", "wait 1");
            }
            session.Go();
            session.TapOnBeat(5, -0.08f);
            session.TapOnBeat(12, 0.08f);
            session.Wait(2);
            Assert.Equal(GameState.FinishedSuccess, Game.state);
        }

        /// <summary>Laboratory_03 (end on 22) without taps: the ball dies landing on the spike on 3; jumping it, on 6 against the wall on 7.</summary>
        public static void DeathOnASpikeAndOnAWall()
        {
            Session session = Stage(4);
            session.Go();
            session.Wait(2);
            Assert.Equal(GameState.FinishedFailed, Game.state);
            Assert.Equal(3f / 22, Game.PlayStats.progress);
            Assert.Equal(TileType.Spike, Game.levelController.level.LevelData.GetTile(3, 0, 0).type);

            session.Type("click Restart", "wait 1");
            session.Go();
            session.TapOnBeat(2);
            session.Wait(2);
            Assert.Equal(GameState.FinishedFailed, Game.state);
            Assert.Equal(6f / 22, Game.PlayStats.progress);
            Assert.False(Game.levelController.level.LevelData.GetTile(7, 1, 0).IsEmpty);
        }

        /// <summary>Coins picked up on an earlier run are not counted again.</summary>
        public static void ACoinIsCountedOnce()
        {
            Session session = Stage(2);
            session.Go();
            session.Wait(3);
            Assert.Equal(2, SaveManager.Instance.GetTotalCollectedCoins());
            session.Type("click Restart", "wait 1");
            session.Go();
            session.Wait(3);
            Assert.Equal(GameState.FinishedFailed, Game.state);
            Assert.Equal(0, Game.PlayStats.NumberOfCoinsCollected);
            Assert.Equal(2, SaveManager.Instance.GetTotalCollectedCoins());
            Assert.DoesNotContain("Double Coins", session.Show());
        }

        /// <summary>Tiles the ball landed on glow; going on from the checkpoint puts the same level back as built.</summary>
        public static void CheckpointRestartRestoresTheTiles()
        {
            Session session = Stage(2);
            session.Go();
            session.TapOnBeat(5);
            session.Wait(3.5f);
            Level level = Game.levelController.level;
            Material glow = PrefabDatabase.Instance.GetThemeForId(ThemeId.Laboratory).platformGlow;
            Renderer landed = level.GetTile(12, 0, 0).cylinder.GetComponent<Renderer>();
            Assert.Same(glow, landed.sharedMaterial);

            session.Type("click Continue For Video", "wait 1");
            Assert.Same(level, Game.levelController.level);
            Assert.NotSame(glow, landed.sharedMaterial);
            Assert.Same(glow, level.GetTile(10, 0, 0).cylinder.GetComponent<Renderer>().sharedMaterial);
            Assert.Equal(10, BallIndex);
        }

        /// <summary>The best percent stays over a worse run, with the record shown only when beaten.</summary>
        public static void PercentAndBest()
        {
            Session session = Stage(2);
            session.Go();
            session.TapOnBeat(5);
            session.Wait(3.5f);
            string first = session.Type("click End It All", "wait 1", "show");
            Assert.Contains(Results + "Percent: \"72%\"", first);
            Assert.Contains(Results + "Best: \"72%\"", first);
            Assert.Contains(Results + "Record", first);

            session.Type("click Restart", "wait 1");
            session.Go();
            session.Wait(3);
            string second = session.Show();
            Assert.Contains(Results + "Percent: \"33%\"", second);
            Assert.Contains(Results + "Best: \"72%\"", second);
            Assert.DoesNotContain(Results + "Record", second);
        }

        public static void BestKeptAfterRestart()
        {
            var session = new Session();
            session.Start((int)Scenes.RandomMenu);
            session.Frames(2);
            Assert.Equal(13f / 18, SaveManager.Instance.GetLevelProgress(0, 1).percent);
        }

        /// <summary>Finishing a level finished before neither flags the next one as newly unlocked nor moves the last played stage.</summary>
        public static void NoNewUnlockOnASecondFinish()
        {
            Session session = Stage(2, () => SaveManager.Instance.GetLevelProgress(0, 1).finished = true);
            session.PlayToTheEnd();
            Assert.Equal(GameState.FinishedSuccess, Game.state);
            Assert.False(SaveManager.Instance.GetLevelProgress(0, 2).unlockedAndNotShown);
            SaveManager.Instance.GetLastPlayedStage(out int pack, out int level);
            Assert.Equal((0, 1), (pack, level));
        }

        /// <summary>A level file saved by the game and read back holds the same tiles, theme and spline.</summary>
        public static void LevelFileRoundTrip()
        {
            new Session();
            LevelData level = LevelData.CreateFromSave("Laboratory_01");
            Assert.True(SerializedLevelDataManager.SaveLevelData("Copy", level, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelSave));
            LevelData copy = SerializedLevelDataManager.LoadLevelData("Copy", FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelSave);
            System.Func<LevelData, string> text = data => string.Join(";", data.tiles.Cast<TileData>().Select(t => t.position.index + "," + t.position.height + " " + t.type + " " + t.pickupData.type)
                .OrderBy(t => t)) + " " + data.themeId + " " + data.splinesForLayer[0].prefabName;
            Assert.Equal(20, level.tiles.Cast<TileData>().Count());
            Assert.Equal(text(level), text(copy));
        }

        /// <summary>The intro sucks the accessories in one by one, each back to its own scale.</summary>
        public static void IntroGivesEachAccessoryItsScale()
        {
            Session session = Stage(2);
            MovableAccessories spots = Game.ballController.ball.GetComponent<MovableAccessories>();
            var all = new[] { spots.handLeftSpot, spots.handRightSpot, spots.headSpot, spots.faceSpot };
            for (int i = 0; i < all.Length; i++)
            {
                all[i].instancedObject = new GameObject("Accessory " + i);
                all[i].instancedObject.transform.localScale = Vector3.one * (i + 2);
            }
            session.Wait(12);
            Assert.Equal(GameState.BallAppeared, Game.state);
            for (int i = 0; i < all.Length; i++) Assert.Equal(Vector3.one * (i + 2), all[i].instancedObject.transform.localScale);
        }

        /// <summary>The intro skipped by the music select while the body turns to the camera: it faces along the track, as after the full intro.</summary>
        public static void SkippedIntroTurnsTheBodyBack()
        {
            Session session = Stage(2);
            session.Wait(1.7f);
            Game.BeginMusicSelect();
            session.Wait(3);
            Ball ball = Game.ballController.ball;
            Assert.Equal(ball.transform.rotation.eulerAngles.y, ball.Base.localRotation.eulerAngles.y, 1);
        }

        /// <summary>A column of tiles on layer 1 is drawn as one column, its lower tile hidden.</summary>
        public static void ColumnsOnAnotherLayerAreJoined()
        {
            Stage(2);
            Level level = Game.levelController.level;
            level.LevelData.CreateTile(new TileData(3, 2, 1, TileType.Basic));
            level.LevelData.CreateTile(new TileData(3, 1, 1, TileType.Basic));
            level.Beautify();
            Assert.Equal(2, level.Tiles[new Position(3, 2, 1)].beautifyColoumnHeight);
            Assert.True(level.Tiles[new Position(3, 1, 1)].hiddenByBeautify);
        }

        /// <summary>A comment database placed in the scene gives daily comments too.</summary>
        public static void CommentsOfADatabaseInTheScene()
        {
            Menu();
            var database = new GameObject("Comments").AddComponent<SatiricCommentDatabase>();
            foreach (var entry in new[] { database.dailyStageFinished, database.normalStageFinished, database.diedOnDailyStage, database.diedOnNormalStage })
            {
                entry.key = "Satiric.DiedOnDailyStage";
                entry.count = 2;
            }
            Assert.NotEmpty(SatiricCommentDatabase.Instance.GetDailyStageComment(true));
            Assert.NotEmpty(SatiricCommentDatabase.Instance.GetDailyStageComment(false));
        }

        /// <summary>
        /// A character with no sounds listed before the default one, and one without jumps up, take
        /// the default character's sounds.
        /// </summary>
        public static void MissingCharacterSoundsFallBackToTheDefault()
        {
            new Session();
            var sounds = new GameObject("Sounds").AddComponent<CharacterSoundsManager>();
            var over = new CharacterSound { eventType = BallActionType.JumpForward, sound = new[] { SoundType.JumpOver01 }, pitchList = new float[0] };
            var up = new CharacterSound { eventType = BallActionType.JumpUp, sound = new[] { SoundType.JumpUpA01 }, pitchList = new float[0] };
            sounds.characterSoundsList = new[]
            {
                new CharacterSounds { characterID = CharacterId.Chloe, characterSoundList = new CharacterSound[0] },
                new CharacterSounds { characterID = CharacterId.Daddy, characterSoundList = new[] { over } },
                new CharacterSounds { characterID = CharacterId.Blob, characterSoundList = new[] { over, up } }
            };
            Assert.Equal(SoundType.JumpOver01, sounds.GetSoundType(CharacterId.Chloe, new BallAction(BallActionType.JumpForward, 1), out float pitch));
            Assert.Equal(SoundType.JumpUpA01, sounds.GetSoundType(CharacterId.Daddy, new BallAction(BallActionType.JumpUp, 3), out pitch));
        }
    }
}
