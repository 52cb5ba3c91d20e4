/*
 * Each xUnit fact runs one or two stage scenarios by name through Isolated.Run. Facts that pass a
 * folder from NewSaveFolder run two scenarios against the same saves, and the second reads what
 * the first stored, so the order of their lines must stay. Facts without a folder give no second
 * argument and leave the save location to Run.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class StageTests
    {
        /// <summary>
        /// Builds a new path under the system temp folder on each call. The Guid in "N" format is
        /// 32 hex digits without hyphens, so a pair of runs shares its saves only with each other.
        /// </summary>
        private static string NewSaveFolder()
        {
            return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void The3DMenuAndTheLevelSelectionPanelStartAStageThroughTheLoadingScreen()
        {
            // The two ways into a stage are separate runs, one after the other; the second opens
            // its own menu before choosing a level.
            Isolated.Run(nameof(Scenarios.StageFromThe3DMenu));
            Isolated.Run(nameof(Scenarios.StageFromTheLevelSelectionPanel));
        }

        [Fact]
        public void AStageIsPlayedToItsEndAndItsProgressCoinsAndUnlockAreSaved()
        {
            Isolated.Run(nameof(Scenarios.PlayAStage));
        }

        [Fact]
        public void WithNoTapTheMachineDropsTheBallAndAtTheEndTakesItIn()
        {
            Isolated.Run(nameof(Scenarios.IntroAndOutroByTheMachinesClips));
        }

        [Fact]
        public void TheIntroGivesEachAccessoryItsOwnScaleAndASkipTurnsTheBodyBack()
        {
            // Accessory scales and the turned-back body are checked in separate runs, each
            // starting its own stage.
            Isolated.Run(nameof(Scenarios.IntroGivesEachAccessoryItsScale));
            Isolated.Run(nameof(Scenarios.SkippedIntroTurnsTheBodyBack));
        }

        [Fact]
        public void AColumnOnAnotherLayerIsDrawnAsOne()
        {
            Isolated.Run(nameof(Scenarios.ColumnsOnAnotherLayerAreJoined));
        }

        [Fact]
        public void ACommentDatabaseInTheSceneGivesDailyComments()
        {
            Isolated.Run(nameof(Scenarios.CommentsOfADatabaseInTheScene));
        }

        [Fact]
        public void TheHudFollowsTheRunAndAPauseStopsItUntilResumed()
        {
            Isolated.Run(nameof(Scenarios.HudAndPause));
        }

        [Fact]
        public void TheDeadPanelContinuesFromTheCheckpointForCoinsElseItsCountdownEndsInTheResults()
        {
            Isolated.Run(nameof(Scenarios.DeadPanelContinuesForCoins));
        }

        [Fact]
        public void ResultsDoubleTheCoinsAndRestartInTheSameSceneAndAfterARestartOfTheGameNextStartsTheUnlockedLevel()
        {
            string folder = NewSaveFolder();
            // ResultsDoubleCoinsAndRestart leaves 15 coins and level index 2 of the first pack
            // unlocked in this folder. CoinsKeptAndNextLevel checks both on its fresh start before
            // playing, so swapping these two lines fails the second run.
            Isolated.Run(nameof(Scenarios.ResultsDoubleCoinsAndRestart), folder);
            Isolated.Run(nameof(Scenarios.CoinsKeptAndNextLevel), folder);
        }

        [Fact]
        public void OkayOnTheResultsGoesBackToTheMenu()
        {
            Isolated.Run(nameof(Scenarios.BackToTheMenu));
        }

        [Fact]
        public void TheGamePlaysTheSelectedMusicAndItsSoundsAndARecordedVoiceForTheJump()
        {
            Isolated.Run(nameof(Scenarios.GameAudio));
        }

        [Fact]
        public void MissingCharacterSoundsFallBackToTheDefaultCharacters()
        {
            Isolated.Run(nameof(Scenarios.MissingCharacterSoundsFallBackToTheDefault));
        }

        [Fact]
        public void ATapWithinTheWindowAroundTheBeatJumpsOneTooEarlyOrTooLateDoesNot()
        {
            Isolated.Run(nameof(Scenarios.TapWindowAroundTheBeat));
        }

        [Fact]
        public void TheBallDiesOnASpikeAndInFrontOfAWallWhenNotTapped()
        {
            Isolated.Run(nameof(Scenarios.DeathOnASpikeAndOnAWall));
        }

        [Fact]
        public void ACoinIsCountedOnce()
        {
            Isolated.Run(nameof(Scenarios.ACoinIsCountedOnce));
        }

        [Fact]
        public void GoingOnFromTheCheckpointRestoresTheTiles()
        {
            Isolated.Run(nameof(Scenarios.CheckpointRestartRestoresTheTiles));
        }

        [Fact]
        public void ThePercentIsShownAndTheBestKeptOverAWorseRunAndARestart()
        {
            string folder = NewSaveFolder();
            // PercentAndBest ends with a best of 72%, which is 13 of 18 tiles (13 / 18 = 0.722).
            // BestKeptAfterRestart reads that exact fraction back from the shared save.
            Isolated.Run(nameof(Scenarios.PercentAndBest), folder);
            Isolated.Run(nameof(Scenarios.BestKeptAfterRestart), folder);
        }

        [Fact]
        public void TheNextLevelIsUnlockedOnlyOnTheFirstFinish()
        {
            Isolated.Run(nameof(Scenarios.NoNewUnlockOnASecondFinish));
        }

        [Fact]
        public void ALevelFileRoundTrips()
        {
            Isolated.Run(nameof(Scenarios.LevelFileRoundTrip));
        }
    }
}
