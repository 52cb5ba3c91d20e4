/*
 * Runs each editor scenario as its own xUnit fact by handing its method name, taken with nameof,
 * to Isolated.Run. Most facts run one scenario with no folder given. The key binding fact runs two
 * scenarios in order against one fresh folder, so the second starts from what the first saved. The
 * class holds no fields, so nothing passes between facts here except through that folder.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each fact; with no fields, each fact depends only on the
    /// scenario it runs.
    /// </summary>
    public class EditorTests
    {
        [Fact]
        public void TheEditorOpensWithItsPalettePropertyRowsInfoAndSavedKeyProfile()
        {
            // nameof keeps the name string in step with the method in Scenarios, so a rename there
            // cannot leave a stale name here.
            Isolated.Run(nameof(Scenarios.EditorOpens));
        }

        [Fact]
        public void AClickGivesAViewTheInputAndTheNextOneSelects()
        {
            Isolated.Run(nameof(Scenarios.ClickFocusesThenSelects));
        }

        [Fact]
        public void TheInfoFollowsTheSelection()
        {
            Isolated.Run(nameof(Scenarios.SelectionShowsInTheInfo));
        }

        [Fact]
        public void TilesArePlacedByPaletteClickOrNumberDeletedAndPlacedOnAnotherLayer()
        {
            Isolated.Run(nameof(Scenarios.PlaceDeleteAndChangeLayer));
        }

        [Fact]
        public void CheckpointGrowthMovingAndPickupAreSetInThePropertyRows()
        {
            Isolated.Run(nameof(Scenarios.EditTileProperties));
        }

        [Fact]
        public void CopyCutAndPasteAreUndoneAndRedone()
        {
            Isolated.Run(nameof(Scenarios.CopyCutPasteUndoRedo));
        }

        [Fact]
        public void AKeyBindingIsEditedUsedKeptAfterARestartAndReset()
        {
            // A GUID in "N" form, 32 hex digits without hyphens, under the system temp path gives
            // the two runs below a folder no other fact uses.
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            // Order matters: this run saves the P binding into the folder, and the next run's
            // check that the key editor opens with P depends on getting the same folder.
            Isolated.Run(nameof(Scenarios.RebindAKey), folder);
            // Starting from the saved P binding, this run checks it and then resets it back to
            // Return.
            Isolated.Run(nameof(Scenarios.RebindingKeptThenReset), folder);
        }

        [Fact]
        public void ViewsPanZoomResetAndChangeLayoutAspectTooltipsTabAndTheme()
        {
            Isolated.Run(nameof(Scenarios.ArrangeTheViews));
        }

        [Fact]
        public void F12WritesAScreenshot()
        {
            Isolated.Run(nameof(Scenarios.ScreenshotOnF12));
        }

        [Fact]
        public void KeyCombinationsAndMouseInputsRaiseTheirActionsOnlyInTheirModules()
        {
            Isolated.Run(nameof(Scenarios.KeysRaiseActionsInTheirModules));
        }

        [Fact]
        public void SelectionAddsCellsRectanglesAndArrowSteps()
        {
            Isolated.Run(nameof(Scenarios.SelectionAddsRectanglesAndArrows));
        }

        [Fact]
        public void PlacingAndDeletingAreUndoneAndRedone()
        {
            Isolated.Run(nameof(Scenarios.PlaceAndDeleteUndoneAndRedone));
        }

        [Fact]
        public void ColumnsShiftRightAndLeftAndAColumnIsDeletedOnItsOwnLayer()
        {
            Isolated.Run(nameof(Scenarios.ColumnsShiftAndDeleteOnTheirLayer));
        }

        [Fact]
        public void PasteBeforeACopyDoesNothingAndPasteTakesTheLatestCopy()
        {
            Isolated.Run(nameof(Scenarios.PasteTakesTheLatestCopy));
        }

        [Fact]
        public void PropertyRowsChangeEveryTileOfAMultiSelectionAndOnlyWhenEdited()
        {
            Isolated.Run(nameof(Scenarios.PropertyRowsOnAMultiSelection));
        }
    

        [Fact]
        public void ThePaletteIsBuiltOnceOnAReopenAndSplittersKeepTheirLayerOrder()
        {
            Isolated.Run(nameof(Scenarios.PaletteReopenedAndSplittersInAnyOrder));
        }

        [Fact]
        public void TheUndoMemoryComesFromItsPrefabWhenTheSceneHasNone()
        {
            Isolated.Run(nameof(Scenarios.UndoMemoryFromItsPrefab));
        }

        [Fact]
        public void LevelFilesAreRefusedSavedOverwrittenOnOkSavedAsRenamedOpenedAndDeleted()
        {
            Isolated.Run(nameof(Scenarios.LevelFiles));
        }

        [Fact]
        public void SavesLeaveTimestampedBackupsThatAreRecoveredAndDeleted()
        {
            Isolated.Run(nameof(Scenarios.BackupsAndRecovery));
        }

        [Fact]
        public void ATestFromTheSelectionPlaysTheLevelInItsThemeAndReturnsToTheEditor()
        {
            Isolated.Run(nameof(Scenarios.TestPlayAndBack));
        }

        [Fact]
        public void ACancelledOverwriteBeforeATestStartsNoTestOnALaterSave()
        {
            Isolated.Run(nameof(Scenarios.CancelledTestNotRunByALaterSave));
        }

        [Fact]
        public void TheEnvironmentIsGeneratedAlongTheLoadedSplineSavedClearedAndBackWithItsSplines()
        {
            Isolated.Run(nameof(Scenarios.EnvironmentAndSplines));
        }

        [Fact]
        public void AShippedLevelOpensInTheEditorWithItsEnvironmentAndItsStagePlacesIt()
        {
            Isolated.Run(nameof(Scenarios.ShippedLevelEnvironment));
        }

        [Fact]
        public void AnEnvironmentOfTwoLayersOpensWithEachLayersAssistantSplines()
        {
            Isolated.Run(nameof(Scenarios.EnvironmentOfTwoLayers));
        }
    }
}
