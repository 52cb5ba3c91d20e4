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
        public void CamerasPushTheirShaderGlobalsAndPropsGetRandomMaterials()
        {
            Isolated.Run(nameof(Scenarios.PostRenderGlobalsAndRandomProps));
        }
    }
}
