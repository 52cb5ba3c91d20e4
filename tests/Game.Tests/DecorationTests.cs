/*
 * Each fact runs one decoration scenario through Isolated.Run, naming it by nameof.
 * FlyersMoveAlongFreePaths runs two scenarios in turn: first the flyers on free paths, then the
 * case with one path more than there are flyers.
 */
using Xunit;

namespace Game.Tests
{
    public class DecorationTests
    {
        [Fact]
        public void ATilesPadSetsLandWithDustWhenTheBallLandsAndJumpWhenItLeaves()
        {
            Isolated.Run(nameof(Scenarios.LandingPadsOnTheTiles));
        }

        [Fact]
        public void TheCharacterListIsRenderedIntoItsViewAndBlurredAsThePresetSays()
        {
            Isolated.Run(nameof(Scenarios.CharacterListBlurFollowsTheQuality));
        }

        [Fact]
        public void TwentyShapesDriftFromTheStartAndMoreFollow()
        {
            Isolated.Run(nameof(Scenarios.DriftingShapes));
        }

        [Fact]
        public void FlyersMoveAlongFreePaths()
        {
            Isolated.Run(nameof(Scenarios.FlyersOnTheirPaths));
            Isolated.Run(nameof(Scenarios.MorePathsThanFlyers));
        }

        [Fact]
        public void FloorsGlideAlongTheirPath()
        {
            Isolated.Run(nameof(Scenarios.FloorsAlongTheirPath));
        }

        [Fact]
        public void TheLampIsMadeOnItsSpot()
        {
            Isolated.Run(nameof(Scenarios.LampOnItsSpot));
        }
    }
}
