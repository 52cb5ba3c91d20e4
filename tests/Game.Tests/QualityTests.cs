/*
 * Each xUnit fact passes the name of one quality scenario to Isolated.Run. Every check of presets,
 * hardware detection and shader keywords therefore runs in its own player. nameof ties each string
 * to its Scenarios method, so renaming a method breaks the build instead of failing at run time.
 */
using Xunit;

namespace Game.Tests
{
    public class QualityTests
    {
        [Fact]
        public void TheOptionsQualityPresetsSwitchFrameRateShaderLodRampAndTheMenusParticlesAndAnimators()
        {
            Isolated.Run(nameof(Scenarios.QualityPresetsFromTheOptions));
        }

        [Fact]
        public void EachPresetSwitchesTheBallsParticlesAndTheCoinsAnimatorsInAStage()
        {
            Isolated.Run(nameof(Scenarios.QualityPresetsInAStage));
        }

        [Fact]
        public void TheFirstLaunchAndTheDebugButtonApplyTheDetectedQuality()
        {
            Isolated.Run(nameof(Scenarios.QualityFromTheHardwareDetection));
        }

        [Fact]
        public void TheShaderQualityKeywordsFollowTheirComponentAndNotThePresets()
        {
            Isolated.Run(nameof(Scenarios.ShaderQualityKeywords));
        }

        [Fact]
        public void AShaderQualityWithItsCameraSwitchesTheFirstQualityAndTogglesBloom()
        {
            Isolated.Run(nameof(Scenarios.AShaderQualityWithItsCamera));
        }
    }
}
