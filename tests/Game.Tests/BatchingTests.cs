/*
 * Each fact runs one batching scenario through Isolated.Run, passing the scenario's name by nameof
 * so that a renamed scenario no longer compiles here. A fact's own name does not always match its
 * scenario's name: the ground-box fact runs GroundCellsAndCulledChannels, and the camera fact runs
 * PostRenderGlobalsAndRandomProps.
 */
using Xunit;

namespace Game.Tests
{
    public class BatchingTests
    {
        [Fact]
        public void AStagesTilesEndInAFewCombinedMeshesHoldingAllTheirVertices()
        {
            Isolated.Run(nameof(Scenarios.ATileBatchingStage));
        }

        [Fact]
        public void BatchesSplitAtTheVertexLimit()
        {
            Isolated.Run(nameof(Scenarios.BatchesSplitAtTheVertexLimit));
        }

        [Fact]
        public void ADirtyBatchIsRebuiltAfterAnObjectChanges()
        {
            Isolated.Run(nameof(Scenarios.ADirtyBatchIsRebuiltAfterAnObjectChanges));
        }

        [Fact]
        public void BoxesAlongTheGroundBatchApartAndCullingKeepsEveryChannel()
        {
            Isolated.Run(nameof(Scenarios.GroundCellsAndCulledChannels));
        }

        [Fact]
        public void ALevelOfDetailSwitchBatchesOnlyTheStaticPart()
        {
            Isolated.Run(nameof(Scenarios.ALevelOfDetailSwitchBatchesOnlyTheStaticPart));
        }

        [Fact]
        public void ADestroyedEffectLeavesTheBendSwitch()
        {
            Isolated.Run(nameof(Scenarios.ADestroyedEffectLeavesTheBendSwitch));
        }

        [Fact]
        public void CamerasPushTheirShaderGlobalsAndPropsGetRandomMaterials()
        {
            Isolated.Run(nameof(Scenarios.PostRenderGlobalsAndRandomProps));
        }
    }
}
