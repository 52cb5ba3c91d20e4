/*
 * The in-game scene (3): the GameController with the prefabs it instantiates and the controllers
 * it drives (beat, level, ball, input, camera, stats, start machine), the background with its
 * decorations, and the UI canvas whose IngameGuiManager finds the HUD, the dead and results panels
 * and the popups below it by their ids. The HUD holds the pause button with its pause screen and
 * the "video for 100 coins" screen. Started without scene data, the scene plays its default level.
 */
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Build is the only public entry; each private helper below adds one part under the canvas
    /// root and is called only from Build, so the scene's whole hierarchy comes from one pass
    /// through it.
    /// </summary>
    public static class IngameScene
    {
        /// <summary>
        /// The GUI camera comes first because the canvas made near the end takes it as its world
        /// camera; the controllers are created as separate root objects and handed to the
        /// GameController's fields.
        /// </summary>
        public static void Build()
        {
            Camera gui = Ui.Add<Camera>("Gui Camera");
            gui.orthographic = true;
            // GuiCamera's guiCamera points back at the camera on its own object.
            gui.gameObject.AddComponent<GuiCamera>().guiCamera = gui;

            GameController game = Ui.Add<GameController>("Game Controller");
            game.configDatabasePrefab = Prefabs.ConfigDatabase.GetComponent<ConfigDatabase>();
            game.accessoriesDatabasePrefab = Prefabs.AccesoriesDatabase.GetComponent<AccesoriesDatabase>();
            game.audioControllerPrefab = Prefabs.AudioEvents.GetComponent<AudioEvents>();
            game.qualityManagerPrefab = Prefabs.QualityManager;
            // Unlike the other prefabs, this one is loaded by name from Resources; if no such
            // asset exists, Resources.Load returns null and the GetComponent call throws, which
            // stops the rest of Build.
            game.dailyEventControllerPrefab = ((GameObject)Resources.Load("Daily Event Controller")).GetComponent<DailyEventController>();
            game.endlessControllerPrefab = Prefabs.EndlessController;
            game.tutorialControllerPrefab = Prefabs.TutorialController;
            game.overrideTheme = ThemeId.Laboratory;
            game.defaultLevelName = "Laboratory_01";

            game.beatController = Ui.Add<BeatController>("Beat Controller");
            game.levelController = Ui.Add<LevelController>("Level Controller");
            game.levelController.levelPrefab = Prefabs.Level;
            game.ballController = Ui.Add<BallController>("Ball Controller");
            // The ball's local height is the track's less bouncingVerticalOffset.
            game.ballController.transform.position = new Vector3(0, game.ballController.bouncingVerticalOffset, 0);
            game.inputController = Ui.Add<GameInputController>("Game Input Controller");
            game.cameraController = Ui.Add<CameraController>("Camera Controller");
            game.cameraController.cameraOffset = new Vector3(-2, 4, -7);
            game.cameraController.ballPosOffset = new Vector3(2, 1, 0);
            game.playStatsController = Ui.Add<PlayStatsController>("Play Stats Controller");
            game.startMachine = Ui.Add<StartMachineController>("Start Machine Controller");
            game.startMachine.machinePrefab = Prefabs.StartMachine;
            Ui.Add<GodMode>("God Mode");
            Background background = Ui.Add<Background>("Background");
            // An empty child of the background, used only for where it stands.
            background.flarePosObject = Ui.Object("Flare", background.transform);
            // The decorations are parented to the background, so they move with its transform.
            Scenery.Decorations(background.transform);
            // Instantiate names clones with a "(Clone)" suffix; the assignments here replace those
            // names.
            Object.Instantiate(Prefabs.SegmentDatabase).name = "Segment Database";
            Object.Instantiate(Prefabs.ColorDatabase).name = "Color Database";

            Canvas canvas = Ui.Canvas("Canvas");
            // Uses the GUI camera made at the start of Build.
            canvas.worldCamera = gui;
            IngameGuiManager manager = canvas.gameObject.AddComponent<IngameGuiManager>();
            // This id must match the one given to the HUD panel in IngamePanel, since the manager
            // finds its panels by id strings.
            manager.initiallyOpen.id = "Ingame/Ingame Panel";
            Transform root = canvas.transform;
            // The parts are added as siblings in this order, and later siblings draw over earlier
            // ones, so the popups and tap indicator sit above the panels.
            IngamePanel(root);
            DeadPanel(root);
            ResultsPanel(root);
            TutorialPopup(root);
            // The two popups come from the main menu's builder, so both scenes share one layout
            // for them.
            MainMenuScene.GenericPopup(root);
            MainMenuScene.MessagePopup(root);
            TapIndicator(root);
            // Created last, so it is the last sibling under the canvas and draws above every other
            // part.
            manager.blanketAnimator = Ui.Animator("Blanket", root);
        }

        /// <summary>The HUD: objective, tries, percent, coins, "tap to continue", pause, tutorial and debug parts.</summary>
        private static void IngamePanel(Transform root)
        {
            // Same id as initiallyOpen in Build.
            var panel = Ui.Panel<IngameGuiPanel>(root, "Ingame/Ingame Panel");
            Transform p = panel.transform;
            panel.objectiveText = Ui.Text("Objective", Ui.Animator("Objective Banner", p).transform);
            panel.triesText = Ui.Text("Tries", p);
            // PercentProgress goes on the text's own object, and the next line points it at that
            // object's Text.
            panel.percent = Ui.Text("Percent", p).gameObject.AddComponent<PercentProgress>();
            panel.percent.percentageText = panel.percent.GetComponent<Text>();
            panel.coinsCurrencyText = Ui.Text("Coins", p);
            // The coin particles sit under the coins text with a quality check of their own, so
            // they can be hidden without hiding the count.
            Scenery.CheckedParticles("Coin Particle", panel.coinsCurrencyText.transform, QualityCheckParticles.ParticleEnum.coinDisplayParticle);
            panel.tapToContinueObject = Ui.Text("Tap To Continue", p, "TAP TO CONTINUE").gameObject;
            // Given a RectTransform so the holder lays out as UI under the panel.
            panel.tutorialHolder = Ui.Object("Tutorial", p, typeof(RectTransform));
            panel.tutorialText = Ui.Text("Text", panel.tutorialHolder.transform);
            panel.difficultyIndicator = Ui.Element<DailyChallengeDifficultyIndicator>("Difficulty", p);
            // Three arrows, all named "Arrow"; their order in arrowList is the order they are made
            // here.
            for (int i = 0; i < 3; i++)
            {
                panel.difficultyIndicator.arrowList.Add(Ui.Image("Arrow", panel.difficultyIndicator.transform));
            }
            panel.difficultyIndicator.diffText = Ui.Text("Text", panel.difficultyIndicator.transform);
            // The God Mode button and section text are children of this panel, so they appear and
            // disappear with it.
            panel.debugPanel = Ui.Object("Debug", p, typeof(RectTransform)).GetComponent<RectTransform>();
            panel.godModeButton = Ui.Button("God Mode", panel.debugPanel);
            panel.debugDailyChallengeSectionText = Ui.Text("Section", panel.debugPanel);
            // Receives root as well as the panel because the pause screens hang under the canvas
            // root, not under the HUD.
            PauseScreens(root, panel);
        }

        /// <summary>
        /// The pause button (‖, ▶ while paused) opens the pause screen; from there the game resumes,
        /// goes back to the menu, or a video is watched for 100 coins, whose screen resumes the game.
        /// </summary>
        private static void PauseScreens(Transform root, IngameGuiPanel panel)
        {
            Button button = Ui.Button("Pause", panel.transform);
            ButtonPause pause = button.gameObject.AddComponent<ButtonPause>();
            // The click handler is the ButtonPause on the button's own object.
            button.onClick.AddListener(pause.OnPause);
            panel.pauseBtn = button.gameObject;
            pause.liangshu = Ui.Image("liangshu", button.transform).gameObject;
            pause.sanjiao = Ui.Image("sanjiao", button.transform).gameObject;
            // sanjiao starts hidden, so at first only liangshu shows on the button.
            pause.sanjiao.SetActive(false);

            // The guankanshipjiemian component lives on the HUD, but its screens are children of
            // root, so deactivating the HUD object does not hide them.
            var screens = panel.gameObject.AddComponent<guankanshipjiemian>();
            screens.guazai = Ui.Image("guazai", root).gameObject;
            // ButtonPause and guankanshipjiemian refer to the same screen object.
            pause.ingameMenu = screens.guazai;
            Ui.Button("Resume", screens.guazai.transform, pause.OnResume);
            Ui.Button("Watch Video", screens.guazai.transform, screens.guankan);
            // Each button gets the one handler passed as Ui.Button's third argument; "Menu" calls
            // pause.OnRestart.
            Ui.Button("Menu", screens.guazai.transform, pause.OnRestart);
            // The pause screen starts hidden.
            screens.guazai.SetActive(false);
            screens.huode100jinbi = Ui.Image("huode100jinbi", root).gameObject;
            Button ok = Ui.Button("OK", screens.huode100jinbi.transform, screens.zhengque);
            // The OK button gets zhengque through Ui.Button and OnResume added here, so one tap
            // both confirms the coins and resumes.
            ok.onClick.AddListener(pause.OnResume);
            screens.huode100jinbi.SetActive(false);
        }

        /// <summary>The offer to go on from the checkpoint for coins or a video, with its countdown.</summary>
        private static void DeadPanel(Transform root)
        {
            var panel = Ui.Panel<DeadPanel>(root, "Dead Panel");
            Transform p = panel.transform;
            // The gradient runs from white at 0 to red at 1; evaluated at 0.5 it gives (1, 0.5,
            // 0.5), halfway between.
            panel.timerGradient = new Gradient
            {
                colorKeys = new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.red, 1) }
            };
            // The countdown sits on the panel's own object.
            panel.timer = panel.gameObject.AddComponent<CountDown>();
            panel.timerText = Ui.Text("Countdown", p);
            panel.clockMat = new Material(Shader.Find("Clock"));
            panel.descriptionText = Ui.Text("Description", p);
            panel.buyCheckpoint = Ui.Button("Continue For Coins", p);
            // The price text is a child of the buy button, so it shows and hides with it.
            panel.valueText = Ui.Text("Price", panel.buyCheckpoint.transform);
            panel.disableBuyCheckpoint = Ui.Button("Not Enough Coins", p);
            // Turned non-interactable so taps on it do nothing.
            panel.disableBuyCheckpoint.interactable = false;
            panel.videoForCheckpoint = Ui.Button("Continue For Video", p);
            panel.endItAll = Ui.Button("End It All", p);
        }

        /// <summary>The results: level, percent, best, time, comment, double coins, and okay, restart and next.</summary>
        private static void ResultsPanel(Transform root)
        {
            var panel = Ui.Panel<ResultsPanel>(root, "Results Panel");
            Transform p = panel.transform;
            panel.levelNameText = Ui.Text("Level", p);
            // activeIfSuccess and activeIfFail each get one image here.
            panel.activeIfSuccess.Add(Ui.Image("Success", p).gameObject);
            panel.activeIfFail.Add(Ui.Image("Failed", p).gameObject);
            panel.percentText = Ui.Text("Percent", p);
            panel.bestLabel = Ui.Text("Best Label", p, "BEST").gameObject;
            panel.bestPercentText = Ui.Text("Best", p);
            panel.recordText = Ui.Text("Record", p, "NEW RECORD").gameObject;
            panel.timeText = Ui.Text("Time", p);
            panel.bestTimeText = Ui.Text("Best Time", p, "BEST TIME").gameObject;
            panel.satiricCommentText = Ui.Text("Comment", p);
            panel.doubleButton = Ui.Button("Double Coins", p);
            panel.toDoubleCoinText = Ui.Text("Coins", panel.doubleButton.transform);
            panel.activeIfdoubleCoins.Add(Ui.Image("Coin", panel.doubleButton.transform).gameObject);
            panel.okayButton = Ui.Button("Okay", p);
            // restartButton is a list, while the okay and next buttons are single fields.
            panel.restartButton.Add(Ui.Button("Restart", p));
            panel.nextButton = Ui.Button("Next", p);
        }

        /// <summary>The tutorial's message: a picture for each section, success or failure, okay, cancel and back.</summary>
        private static void TutorialPopup(Transform root)
        {
            // Only this panel is built with PanelType.PopupPanel; the others in this scene use
            // Ui.Panel's default type.
            var popup = Ui.Panel<TutorialPopup>(root, "TutorialPopup", PanelType.PopupPanel);
            Transform p = popup.transform;
            popup.bg = popup.gameObject.AddComponent<Image>();
            popup.backgroundButton = Ui.Button("Background", p);
            // Four section animators, kept in animList as sections 0 to 3.
            for (int i = 0; i < 4; i++)
            {
                popup.animList.Add(Ui.Animator("Section " + i, p));
            }
            // The field is spelled succes.
            popup.succes = Ui.Image("Success", p).gameObject;
            popup.failed = Ui.Image("Failed", p).gameObject;
            popup.tutorialText = Ui.Text("Text", p);
            popup.okButton = Ui.Button("OK", p);
            popup.cancelButton = Ui.Button("Cancel", p);
            popup.backButton = Ui.Button("Back", p);
        }

        /// <summary>The ring shown where the screen is tapped, green on the beat and red off it.</summary>
        private static void TapIndicator(Transform root)
        {
            // A model, not a UI element, placed under the canvas root with TapIndicatorImage added
            // to it.
            Ui.Model("Tap Indicator", root, Color.white).gameObject.AddComponent<TapIndicatorImage>();
        }
    }
}
