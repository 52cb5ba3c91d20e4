/*
 * Each fact passes a scenario's name to Isolated.Run and holds no test logic of its own. The
 * scenario bodies, in the partial Scenarios class, do the driving and asserting. A fact's long
 * name states the behaviour, and its scenario method carries the steps.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Takes each scenario name through nameof, so renaming a scenario method also changes the
    /// string given to Isolated.Run and the two cannot drift apart.
    /// </summary>
    public class ModesTests
    {
        [Fact]
        public void TheWorldMapShowsTheTutorialCoinLocksAndTheRoadBlockAndPlaysAnOpenCoin()
        {
            // The string handed over is only the method name, such as
            // "WorldMapCoinsPopupsAndPlay", never a delegate, so the scenario must stay a public
            // static member of Scenarios.
            Isolated.Run(nameof(Scenarios.WorldMapCoinsPopupsAndPlay));
        }

        [Fact]
        public void ALevelsLockBreaksOnceTheLevelBeforeIsFinished()
        {
            Isolated.Run(nameof(Scenarios.NextCoinOpensWhenTheLevelBeforeIsFinished));
        }

        [Fact]
        public void TheTutorialIsFailedRetriedAndFinishedSectionBySection()
        {
            Isolated.Run(nameof(Scenarios.TutorialFailRetryAndFinish));
        }

        [Fact]
        public void ATutorialSectionNeedsItsJumpsAdvancesAndFailsBackToItsCheckpoint()
        {
            Isolated.Run(nameof(Scenarios.TutorialSectionsAdvanceAndFail));
        }

        [Fact]
        public void TheDailyPanelShowsLocksCountsAndTheCountdownAndTheDebugUnlockOpensAll()
        {
            Isolated.Run(nameof(Scenarios.DailyPanelLocksCountsAndDebugUnlock));
        }

        [Fact]
        public void ADailyRunSavesItsCoinsAndPercentForThePanelAndTheMenu()
        {
            Isolated.Run(nameof(Scenarios.DailyRunSavesCoinsAndPercent));
        }

        [Fact]
        public void TheDailyTrackIsTheSameAllDayAndChangesWithTheDayAndTheDifficulty()
        {
            Isolated.Run(nameof(Scenarios.DailyTrackFollowsDayAndDifficulty));
        }

        [Fact]
        public void MediumAndHardOpenAfterThreeDaysCompletedBelowThem()
        {
            Isolated.Run(nameof(Scenarios.MediumAndHardOpenAfterTheirCompletions));
        }

        [Fact]
        public void ANewDayClearsTheDaysDailyProgress()
        {
            Isolated.Run(nameof(Scenarios.ANewDayClearsTheDaysProgress));
        }

        [Fact]
        public void TheEndlessSegmentTestAddsSegmentsAheadAndRemovesOldTiles()
        {
            Isolated.Run(nameof(Scenarios.TestSegmentGrowsAheadAndDropsBehind));
        }
    }
}
