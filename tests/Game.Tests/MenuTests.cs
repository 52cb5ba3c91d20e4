/*
 * Xunit facts for the main menu, each running Scenarios methods in a freshly loaded game through
 * Isolated.Run. Facts about saved state make one folder with NewSaveFolder and pass it to every
 * run in order. Each later run is then a restart that reads what the earlier ones wrote. The
 * corrupt save fact chains four runs: options and money are saved, the main save is broken, then
 * its backup too, and after each break the run checks what survives.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Returns only a unique path under the temporary folder; Isolated.Run creates the folder.
        /// </summary>
        private static string NewSaveFolder()
        {
            return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void ModesShowComingSoonAdventureOpensTheWorldMapAndBackOnTheMainPanelAsksToQuit()
        {
            Isolated.Run(nameof(Scenarios.MenuModesWorldMapAndQuit));
        }

        [Fact]
        public void ADifficultyUnlockedOnAnEarlierDayIsAnnouncedOnce()
        {
            string folder = NewSaveFolder();
            // The first run saves the unlock and an earlier launch date; the second, a new launch
            // on the same folder, must announce it once.
            Isolated.Run(nameof(Scenarios.MediumUnlockedOnAnEarlierDay), folder);
            Isolated.Run(nameof(Scenarios.MenuAnnouncesTheUnlockedDifficultyOnce), folder);
        }

        [Fact]
        public void AVideoAccessoryPopupOffersOnlyOkAndTheGenericPopupTellsItsPageListener()
        {
            Isolated.Run(nameof(Scenarios.PopupButtonsAndPageListener));
        }

        [Fact]
        public void LevelDataWithoutAFirstScreenOpensTheMainMenuOnce()
        {
            Isolated.Run(nameof(Scenarios.MenuDataWithoutAFirstScreen));
        }

        [Fact]
        public void PopupsStackOverThePanelAndCloseTopFirstOrAllAtOnce()
        {
            Isolated.Run(nameof(Scenarios.PopupsStackOverPanels));
        }

        [Fact]
        public void OptionsAreSavedOnCloseKeptAfterARestartAndResetByTheDebugButton()
        {
            string folder = NewSaveFolder();
            Isolated.Run(nameof(Scenarios.OptionsChangeAndSave), folder);
            Isolated.Run(nameof(Scenarios.OptionsKeptAfterRestartThenReset), folder);
        }

        [Fact]
        public void DebugMoneyAndUnlockedLevelsAreKeptAfterARestart()
        {
            string folder = NewSaveFolder();
            Isolated.Run(nameof(Scenarios.GiveMoneyAndUnlockLevels), folder);
            Isolated.Run(nameof(Scenarios.MoneyAndLevelsKeptAfterRestart), folder);
        }

        [Fact]
        public void ACorruptSaveFileIsReadFromItsBackup()
        {
            string folder = NewSaveFolder();
            // The options run and the money run fill the folder before the third run breaks the
            // main save and the fourth breaks its backup as well.
            Isolated.Run(nameof(Scenarios.OptionsChangeAndSave), folder);
            Isolated.Run(nameof(Scenarios.GiveMoneyAndUnlockLevels), folder);
            Isolated.Run(nameof(Scenarios.CorruptSaveFallsBackToBackup), folder);
            Isolated.Run(nameof(Scenarios.CorruptSaveAndBackupStartThatSaveEmpty), folder);
        }

        [Fact]
        public void ABackupOfAllSavesIsReadWhenASaveIsCorrupt()
        {
            string folder = NewSaveFolder();
            // Money and levels are saved, then backed up and the main save broken. The third run
            // must still find 1000 coins and the unlocked levels.
            Isolated.Run(nameof(Scenarios.GiveMoneyAndUnlockLevels), folder);
            Isolated.Run(nameof(Scenarios.BackupAllSavesThenCorruptOne), folder);
            Isolated.Run(nameof(Scenarios.MoneyAndLevelsKeptAfterRestart), folder);
        }

        [Fact]
        public void ShopIsComingSoon()
        {
            Isolated.Run(nameof(Scenarios.ShopIsComingSoon));
        }

        [Fact]
        public void TheGamesPauseScreenAndItsVideoScreenOpenAndClose()
        {
            Isolated.Run(nameof(Scenarios.GamePauseScreens));
        }

        [Fact]
        public void MenuMusicAlternatesPausesInTheBackgroundAndFollowsTheMusicSwitch()
        {
            string folder = NewSaveFolder();
            // Two launches on one folder: the first must play Menu001 and the second Menu002.
            Isolated.Run(nameof(Scenarios.FirstMenuMusic), folder);
            Isolated.Run(nameof(Scenarios.SecondMenuMusic), folder);
        }

        [Fact]
        public void MenuAudioStartsWithoutAPanelAndLeavesNoHandlers()
        {
            Isolated.Run(nameof(Scenarios.MenuAudioWithoutAPanelAndAfterItsEnd));
        }

        [Fact]
        public void AStoppedSampleStaysStoppedAndAFadeInEnds()
        {
            Isolated.Run(nameof(Scenarios.StoppedSampleAndFadeIn));
        }
    }
}
