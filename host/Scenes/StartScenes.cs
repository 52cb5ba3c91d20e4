/*
 * The scenes of the start: Splash (0), Init (1) and the loading screen (4).
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds scene 0 with a canvas as the root and the game's SplashScreen object as its child.
    /// </summary>
    public static class SplashScene
    {
        public static void Build()
        {
            Canvas canvas = Ui.Canvas("Canvas");
            Ui.Add<SplashScreen>("Splash Screen", canvas.transform);
        }
    }

    public static class InitScene
    {
        public static void Build()
        {
            // The quality objects are created before the game's Init object, in the same scene.
            Quality();
            // The global:: prefix picks the game's own InitScene class rather than this builder of
            // the same name.
            Ui.Add<global::InitScene>("Init");
        }

        /// <summary>The quality presets and the first-play hardware detection, held by the Init and main menu scenes.</summary>
        public static void Quality()
        {
            // The returned manager is not needed here; the call only places it in the scene.
            QualityManager();
            Ui.Add<QualityHardwareDetection>("Quality Hardware Detection");
        }

        /// <summary>The quality presets (the in-game scene's prefab has the same).</summary>
        public static QualityManager QualityManager()
        {
            QualityManager quality = Ui.Add<QualityManager>("Quality Manager");
            // The low preset halves the resolution, caps the frame rate at 30 and turns off every
            // listed effect flag.
            quality.lowPreset = new QualitySettingsData
            {
                preset = QualityPreset.Low, targetFPS = 30, resolutionMultiplier = 0.5f, outline = false, useRamp = false, showBlur = false,
                showMenuParticles = false, showMenuAnimations = false, showBlobParticles = false, showBlobBirthDeathParticles = false, animatePickups = false,
                platformParticles = false, cameraInGameParticle = false, showEnvironmentParticles = false, showEnvironmentAnimations = false, coinParticle = false,
                environmentLOD = 2, tileLOD = 1, glowMaxDistanceSqr = 100, glowFadeDistanceSqr = 64
            };
            // The medium preset sets only some fields, so every field it leaves out keeps whatever
            // default QualitySettingsData gives it.
            quality.mediumPreset = new QualitySettingsData
            {
                preset = QualityPreset.Medium, targetFPS = 45, resolutionMultiplier = 0.75f, showMenuParticles = false, showBlobBirthDeathParticles = false,
                cameraInGameParticle = false, showEnvironmentParticles = false, environmentLOD = 1
            };
            // The high preset sets only its preset tag, so all of its other values are the type's
            // defaults.
            quality.highPreset = new QualitySettingsData { preset = QualityPreset.High };
            return quality;
        }
    }

    public static class LoadingScene
    {
        public static void Build()
        {
            Canvas canvas = Ui.Canvas("Canvas");
            Ui.Text("Loading Text", canvas.transform);
            // The loading text starts empty, because Ui.Text defaults its text to "", and global::
            // picks the game's LoadingScene class.
            Ui.Add<global::LoadingScene>("Loading Scene");
        }
    }
}
