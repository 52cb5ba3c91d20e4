/*
 * Two xUnit facts each pass one Scenarios member's name to Isolated.Run; nameof ties that string
 * to the member at compile time.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartGoesFromSplashThroughInitAndTheLoadingScreenToTheMainMenu()
        {
            Isolated.Run(nameof(Scenarios.StartReachesMainMenu));
        }

        [Fact]
        public void SceneLoaderHandsItsDataToObjectsInTheLoadedScene()
        {
            Isolated.Run(nameof(Scenarios.SceneLoaderHandsDataToLoadedScene));
        }
    }
}
