/*
 * Test bodies of the quality presets: the options selector, the first launch and the debug
 * hardware detection reach the frame rate, the shader LOD and keywords and every quality check on
 * the menu's and the game's objects.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        private static GameObject Found(string path)
        {
            return Engine.AllGameObjects().First(go => PathTo(go.transform) == path);
        }

        private static string PathTo(Transform t)
        {
            return t.parent == null ? t.name : PathTo(t.parent) + "/" + t.name;
        }

        /// <summary>The menu's particles are shown and its logo animated as the preset says.</summary>
        private static void AssertMenuQuality(int fps, int lod, bool ramp, bool particles, bool animations)
        {
            Assert.Equal(fps, Application.targetFrameRate);
            Assert.Equal(lod, Shader.globalMaximumLOD);
            Assert.Equal(ramp, Shader.IsKeywordEnabled("USE_RAMP"));
            Assert.Equal(particles, Found(MainPanel + "/Top Particles/Particle System").activeSelf);
            Assert.Equal(particles, Found(MainPanel + "/Shine/Particle System").activeSelf);
            Assert.Equal(animations, Found(MainPanel + "/Logo").GetComponent<Animator>().enabled);
        }

        public static void QualityPresetsFromTheOptions()
        {
            Session session = Menu();
            Assert.True(Shader.IsKeywordEnabled("QUALITY_HIGH"));
            AssertMenuQuality(60, 10000, true, true, true);
            session.Type("click Options", "wait 1", "click Quality");
            AssertMenuQuality(30, 1000, false, false, false);
            session.Type("click Quality");
            AssertMenuQuality(45, 10000, true, false, true);
            session.Type("click Quality");
            AssertMenuQuality(60, 10000, true, true, true);
        }

        /// <summary>
        /// Each preset's switches on the game's objects, saved before the stage or changed in it: the ball's particles and its
        /// birth and death splash, the splash before the camera, the tiles' dust, the coin display's particle, the coins' and the scenery's animators.
        /// </summary>
        public static void QualityPresetsInAStage()
        {
            Session session = Stage(2, () => SaveManager.Instance.SetQualityPreset(QualityPreset.Low));
            GameObject cameraSplash = Object.Instantiate(Game.ballController.ball.splashCamPs);
            OnTriggerAnim[] pads = Object.FindObjectsOfType<OnTriggerAnim>();
            EnvironmentItem[] scenery = Object.FindObjectsOfType<EnvironmentItem>();
            Assert.NotEmpty(pads);
            Assert.NotEmpty(scenery);
            foreach (QualityPreset preset in new[] { QualityPreset.Low, QualityPreset.Medium, QualityPreset.High })
            {
                if (preset != QualityPreset.Low) QualityManager.Instance.SetQuality(preset);
                session.Frames(1);
                QualitySettingsData data = QualityManager.Instance.GetQuality();
                Assert.Equal(preset, data.preset);
                Assert.Equal(data.showBlobParticles, Game.ballController.ball.transform.Find("Particles").gameObject.activeSelf);
                Assert.Equal(data.showBlobBirthDeathParticles, Game.ballController.ball.transform.Find("Blob Splash(Clone)").gameObject.activeSelf);
                Assert.Equal(data.cameraInGameParticle, cameraSplash.activeSelf);
                Assert.All(pads, pad => Assert.Equal(data.platformParticles, pad.particle.gameObject.activeSelf));
                Assert.Equal(data.coinParticle, Found("Canvas/Ingame/Ingame Panel/Coins/Coin Particle").activeSelf);
                Assert.All(scenery, item => Assert.Equal(data.showEnvironmentAnimations, item.GetComponent<Animator>().enabled));
                Pickup[] coins = Object.FindObjectsOfType<Pickup>();
                Assert.NotEmpty(coins);
                Assert.All(coins, coin => Assert.Equal(data.animatePickups, coin.animator.enabled));
            }
        }

        /// <summary>The first launch applies the detected quality once; the debug button applies it again.</summary>
        public static void QualityFromTheHardwareDetection()
        {
            Session session = Menu();
            Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay_HardwareDetection", 0));
            session.Type("click Options", "wait 1", "click Quality", "wait 1");
            Assert.Equal(QualityPreset.Low, SaveManager.Instance.GetQualityPreset());
            session.Type("click Hardware Detection", "wait 1");
            Assert.Equal(QualityPreset.High, SaveManager.Instance.GetQualityPreset());
            AssertMenuQuality(60, 10000, true, true, true);
        }

        /// <summary>
        /// The QUALITY_* keywords follow the menu camera's ShaderQuality, set by name through Parse;
        /// nothing in the game links them to the presets, so a preset leaves them as they are.
        /// </summary>
        public static void ShaderQualityKeywords()
        {
            Session session = Menu();
            ShaderQuality shaderQuality = Object.FindObjectOfType<ShaderQuality>();
            shaderQuality.Parse("low");
            session.Frames(1);
            Assert.True(Shader.IsKeywordEnabled("QUALITY_LOW"));
            Assert.False(Shader.IsKeywordEnabled("QUALITY_HIGH"));
            QualityManager.Instance.SetQuality(QualityPreset.High);
            session.Frames(1);
            Assert.True(Shader.IsKeywordEnabled("QUALITY_LOW"));
            Assert.Equal(TypeShaderQuallity.low, shaderQuality.quallityType);
        }

        /// <summary>A ShaderQuality given its camera switches on the list's first quality and reaches the camera's bloom.</summary>
        public static void AShaderQualityWithItsCamera()
        {
            Session session = Menu();
            ShaderQuality quality = new GameObject("Quality").AddComponent<ShaderQuality>();
            quality.cam = Found("Main Camera").GetComponent<Camera>();
            session.Frames(1);
            Assert.True(Shader.IsKeywordEnabled("QUALITY_ULTRAHIGH"));
            quality.ToggleBloom(false);
            Assert.False(quality.cam.GetComponent<Bloom>().enableBloom);
        }
    }
}
