/*
 * Six xUnit facts each pass one Scenarios member's name to Isolated.Run through nameof, so the
 * scenario bodies live outside this class. A renamed or removed scenario stops this file compiling
 * instead of failing at run time.
 */
using Xunit;

namespace Game.Tests
{
    public class UncalledApiTests
    {
        [Fact]
        public void TextListCloneFlatLevelEncryptionAndWavHelpersWork()
        {
            // One scenario name covers all four helper areas the test name lists, so they pass or
            // fail together as a single fact.
            Isolated.Run(nameof(Scenarios.TextListAndDataHelpers));
        }

        [Fact]
        public void DeviceChecksAnswerOffTheDeviceAndTheBusyPopupCountsItsWaits()
        {
            Isolated.Run(nameof(Scenarios.DeviceChecksAndTheBusyPopup));
        }

        [Fact]
        public void MusicSelectLevelFallAndLevelFilesByNameWorkInAStage()
        {
            Isolated.Run(nameof(Scenarios.MusicSelectFallDownAndLevelFiles));
        }

        [Fact]
        public void ADailyFileBuiltOfflineIsTheTrackTheDailyRunPlays()
        {
            Isolated.Run(nameof(Scenarios.DailyFilesBuiltOfflineArePlayed));
        }

        [Fact]
        public void SegmentListsComeFromTheLevelFilesAndASplineEditsPointByPointAndLoadsBack()
        {
            Isolated.Run(nameof(Scenarios.SegmentListsAndSplineEditing));
        }

        [Fact]
        public void TheRuntimeEditorSavesAndLoadsItsProjectResourcesAndASceneWithItsSelection()
        {
            Isolated.Run(nameof(Scenarios.RuntimeEditorProjectSceneAndFiles));
        }
    }
}
