/*
 * Test bodies of static batching and the cameras' effects: a stage's tiles combined into a few
 * meshes, batches split at the vertex limit and rebuilt when an object changes, the post-render
 * globals and the props' random materials.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        private static BatchFinal[] Batches(string tag)
        {
            return Object.FindObjectsOfType<BatchFinal>().Where(b => b.transform.parent.parent.parent.name == "Batch [" + tag + "]").ToArray();
        }

        public static void ATileBatchingStage()
        {
            Session session = Stage(2);
            Batchable[] bases = Game.levelController.level.staticTileRoot.GetComponentsInChildren<Batchable>();
            Assert.NotEmpty(bases);
            Assert.All(bases, b => Assert.False(b.GetComponent<MeshRenderer>().enabled));
            BatchFinal[] batches = Batches("Level");
            Assert.InRange(batches.Length, 1, 4);
            Assert.All(batches, b => Assert.StartsWith("Level 3 - ", b.name));
            Assert.Equal(bases.Sum(b => b.vertexCount), batches.Sum(b => b.myFilter.sharedMesh.vertexCount));
            // Culled toward the fixed view, a box keeps its top and two sides.
            Assert.All(bases, b => Assert.Equal(12, b.vertexCount));
        }

        /// <summary>Boxes at one place with one material: 1250 fill a batch to the 30,000 vertex limit, the next starts another.</summary>
        public static void BatchesSplitAtTheVertexLimit()
        {
            Session session = Menu();
            var root = new GameObject("Pile");
            Material material = new Material(Shader.Find("Pile"));
            for (int i = 0; i < 1251; i++) Scenery.Batched("Box " + i, root.transform, material, "Pile");
            BatchingUtility.Combine(root);
            session.Frames(2);
            int[] counts = Batches("Pile").Select(b => b.myFilter.sharedMesh.vertexCount).ToArray();
            Assert.Equal(new[] { 30000, 24 }, counts);
        }

        /// <summary>A box that changes its material leaves its batch, which is rebuilt without it, for one of the new material.</summary>
        public static void ADirtyBatchIsRebuiltAfterAnObjectChanges()
        {
            Session session = Menu();
            Material first = new Material(Shader.Find("First")) { name = "First" };
            Material other = new Material(Shader.Find("Other")) { name = "Other" };
            for (int i = 0; i < 3; i++)
            {
                Batchable box = Scenery.Batched("Box " + i, null, first, "Test");
                box.batchOnStart = true;
                box.transform.position = new Vector3(i, 0, 0);
                // Each test component changes its material 0.2 s after the one before: the first keeps its own.
                if (i != 1) box.gameObject.AddComponent<MaterialChangeTest>().otherMat = i == 0 ? first : other;
            }
            session.Frames(3);
            Assert.Equal(new[] { 72 }, Batches("Test").Select(b => b.myFilter.sharedMesh.vertexCount));
            session.Wait(1);
            BatchFinal[] batches = Batches("Test");
            Assert.Equal(48, batches.Single(b => b.data.material == first).myFilter.sharedMesh.vertexCount);
            Mesh moved = batches.Single(b => b.data.material == other).myFilter.sharedMesh;
            Assert.Equal(24, moved.vertexCount);
            Assert.All(moved.vertices, v => Assert.InRange(v.x, 1.5f, 2.5f));
        }

        /// <summary>Boxes along the ground's depth fall in cells of their own; culling keeps every channel as long as the vertices.</summary>
        public static void GroundCellsAndCulledChannels()
        {
            Session session = Menu();
            Material material = new Material(Shader.Find("Ground"));
            Batchable[] boxes = new Batchable[2];
            for (int i = 0; i < 2; i++)
            {
                boxes[i] = Scenery.Batched("Box " + i, null, material, "Level");
                boxes[i].transform.position = new Vector3(0, 0, i * 100);
                Mesh box = Scenery.Box;
                int n = box.vertexCount;
                boxes[i].GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = box.vertices, normals = box.normals, uv = box.uv, triangles = box.triangles, colors = new Color[n], tangents = new Vector4[n], uv2 = new Vector2[n] };
                boxes[i].StartBatching(true);
            }
            session.Frames(2);
            Assert.Equal(2, Batches("Level").Length);
            Assert.All(boxes, b => Assert.Equal(new[] { b.vertexCount, b.vertexCount, b.vertexCount }, new[] { b.colors.Length, b.tangents.Length, b.uv2.Length }));
        }

        /// <summary>A switch of the world map's level of detail batches only the new scenery's Static part, as its first one.</summary>
        public static void ALevelOfDetailSwitchBatchesOnlyTheStaticPart()
        {
            Session session = Menu();
            QualityCheckEnvironmentLOD lod = Found("Canvas/WorldMapPanel/Environment").GetComponent<QualityCheckEnvironmentLOD>();
            foreach (GameObject level in lod.worldmapEnvLODLevels) Scenery.Batched("Windmill", level.transform, new Material(Shader.Find("Mill")), "World Map");
            session.Type("click Adventure", "click Play", "wait 1");
            QualityManager.Instance.SetQuality(QualityPreset.Low);
            session.Frames(1);
            Assert.True(lod.transform.GetChild(0).Find("Windmill").GetComponent<MeshRenderer>().enabled);
        }

        /// <summary>A destroyed camera's effect no longer answers the bend switch.</summary>
        public static void ADestroyedEffectLeavesTheBendSwitch()
        {
            Session session = Menu();
            PostRenderEffect gone = Scenery.Effect(Ui.Add<Camera>("Gone"), Color.white, 10);
            gone.HOff = 7;
            Object.Destroy(gone.gameObject);
            session.Frames(1);
            PostRenderEffect.BendOn();
            Assert.Equal(0f, Shader.GetGlobal("_HOff"));
        }

        /// <summary>Each camera's effect pushes its globals when it is enabled and on the menu's return; the world map's takes over while it is open.</summary>
        public static void PostRenderGlobalsAndRandomProps()
        {
            Session session = Menu();
            Assert.Same(Found("Main Camera").GetComponent<PostRenderEffect>(), PostRenderEffect.normalEffect);
            Assert.Equal(30f, Shader.GetGlobal("FogCamEnd"));
            Assert.Equal((Vector4)new Color(0.4f, 0.4f, 0.45f, 1), (Vector4)(Color)Shader.GetGlobal("_Ambient"));
            session.Type("click Adventure", "click Play", "wait 1");
            Assert.Same(Found("Canvas/WorldMapPanel/menu Main Camera").GetComponent<PostRenderEffect>(), PostRenderEffect.worldmapEffect);
            Assert.Equal(60f, Shader.GetGlobal("FogCamEnd"));
            Assert.NotEmpty(Batches("World Map"));
            session.Type("click Back", "wait 1");
            // Start chose the High fog pair for the menu's camera, pushed by the menu's Refresh.
            Assert.Equal(30f, Shader.GetGlobal("FogCamEnd"));
            Random_Color props = Object.FindObjectOfType<Random_Color>();
            Assert.All(props.meshes, m => Assert.Contains(m.sharedMaterial, props.materials));
        }
    }
}
