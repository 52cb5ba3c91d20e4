/*
 * Xunit facts for the character, hat, music, voice maker and video reward features. Each fact runs
 * one or more Scenarios methods through Isolated.Run, so every run starts from a freshly loaded
 * game. Facts that check that something survives a restart pass several scenario names to
 * RunInOneSaveFolder. It runs them in order against the same save folder, so the first writes the
 * save and each later run, a new launch, reads it back. Facts with a single run get a new empty
 * folder from Isolated.Run itself.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class ExtrasTests
    {
        /// <summary>
        /// Builds one unique temporary folder path and runs each named scenario in it, in the order
        /// given. The order matters because later scenarios assert on what earlier ones saved. The
        /// path only has to be unique here, since Isolated.Run creates the folder.
        /// </summary>
        private static void RunInOneSaveFolder(params string[] scenarios)
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            foreach (string scenario in scenarios) Isolated.Run(scenario, folder);
        }

        [Fact]
        public void CharactersScrollAreBoughtAndTheChoiceIsKept()
        {
            RunInOneSaveFolder(nameof(Scenarios.CharactersScrollBuyAndSelect), nameof(Scenarios.CharacterChoiceKeptAfterRestart));
        }

        [Fact]
        public void BuyingTakesThePriceOrShowsThatCurrencysShortfall()
        {
            Isolated.Run(nameof(Scenarios.BuyingNeedsThePriceInItsCurrency));
        }

        [Fact]
        public void HatsAreTriedOnAndBoughtAndResetEndsTheTryOn()
        {
            Isolated.Run(nameof(Scenarios.CustomiseTryOnBuyEquipAndReset));
        }

        [Fact]
        public void HeldRotateButtonsAndADragTurnTheShownCharacter()
        {
            Isolated.Run(nameof(Scenarios.RotateControlsTurnTheCharacter));
        }

        [Fact]
        public void HatsWornOrTakenOffAreKeptPerCharacter()
        {
            RunInOneSaveFolder(nameof(Scenarios.HatsEquippedAndTakenOffPerCharacter), nameof(Scenarios.HatsKeptPerCharacterAfterRestart));
        }

        [Fact]
        public void MusicDisksPlaySamplesAndTheChoiceIsKept()
        {
            RunInOneSaveFolder(nameof(Scenarios.MusicScrollSampleAndSelect), nameof(Scenarios.MusicChoiceKeptAfterRestart));
        }

        [Fact]
        public void ALockedDiskStaysLockedUntilItsVideoIsWatched()
        {
            Isolated.Run(nameof(Scenarios.LockedMusicOnlyUnlocksByTheVideo));
        }

        [Fact]
        public void VoiceMakerRecordsPlaysDeletesAndPagesItsInfo()
        {
            Isolated.Run(nameof(Scenarios.VoiceMakerRecordPlayDeleteAndInfo));
        }

        [Fact]
        public void ARecordedVoiceIsTrimmedAndNormalized()
        {
            Isolated.Run(nameof(Scenarios.RecordedVoiceIsTrimmedAndNormalized));
        }

        [Fact]
        public void AStereoClipIsSavedWholeAndNativeClipsLoadOnlyByLoad()
        {
            Isolated.Run(nameof(Scenarios.StereoWavAndNativeClips));
        }

        [Fact]
        public void AVideoGivesRandomCoinsOrDiamonds()
        {
            Isolated.Run(nameof(Scenarios.WatchAdForARandomReward));
        }

        [Fact]
        public void VideosStopAtTheDailyCapUntilANewDay()
        {
            // Three launches share one folder, so the count of watched videos written by the first
            // is what the second and third start from.
            RunInOneSaveFolder(nameof(Scenarios.AdsWatchedUpToTheDailyCap), nameof(Scenarios.AdCapKeptOnTheSameDay), nameof(Scenarios.AdCapResetOnANewDay));
        }

        [Fact]
        public void TheRareVideoGivesDiamondsOnlyInItsWindow()
        {
            Isolated.Run(nameof(Scenarios.RareVideoWaitAndWatchWindows));
        }
    }
}
