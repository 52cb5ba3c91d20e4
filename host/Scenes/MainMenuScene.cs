/*
 * The main menu scene (2): the cameras, the quality settings, the MenuController with its preloader
 * and the prefabs it instantiates (databases, audio, beat), and the UI canvas whose
 * MainMenuGuiManager finds every panel and popup below it by its id. Buttons carry readable names,
 * so that a player can click them by name.
 */
using System.Linq;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class MainMenuScene
    {
        /// <summary>
        /// Builds the menu in a fixed order. The cameras come first, because the canvas later takes
        /// the GUI camera as its world camera. Then come the menu controller and its prefab list,
        /// then every panel and popup under the canvas, and last the two blanket animators handed
        /// to the manager.
        /// </summary>
        public static void Build()
        {
            Camera main = Ui.Add<Camera>("Main Camera");
            // The "MainCamera" tag is what Unity's Camera.main looks up, so other scripts reach
            // this camera through it.
            main.gameObject.tag = "MainCamera";
            main.gameObject.AddComponent<Bloom>();
            // quallityType is the component's own field name; high is the only quality value set
            // here.
            main.gameObject.AddComponent<ShaderQuality>().quallityType = TypeShaderQuallity.high;
            Scenery.Effect(main, new Color(0.4f, 0.4f, 0.45f, 1), 30);
            Scenery.MenuProps();
            Camera gui = Ui.Add<Camera>("Gui Camera");
            // Orthographic projection gives the GUI camera no perspective, so canvas elements keep
            // their size whatever their depth.
            gui.orthographic = true;
            // The GuiCamera component is handed a reference to the very camera it sits on.
            gui.gameObject.AddComponent<GuiCamera>().guiCamera = gui;
            InitScene.Quality();

            MenuController menu = Ui.Add<MenuController>("Menu Controller");
            // The preloader is built with the controller's transform as its parent and stored in
            // the controller's preloader field. It gets the same character and accessory container
            // prefabs that the selection and customization panels use further down.
            menu.preloader = Ui.Add<Preloader>("Preloader", menu.transform);
            menu.preloader.characterContainerPrefab = Prefabs.CharacterContainer;
            menu.preloader.accessoryContainerPrefab = Prefabs.AccessoryContainer;
            // The list receives eight prefabs in this order. The first is read from Resources by
            // path; Resources.Load gives null when nothing is found there, and the cast throws if
            // the asset is not a GameObject.
            menu.prefabsToInstantiate.AddRange(new[]
            {
                (GameObject)Resources.Load("Prefab Database"), Prefabs.ConfigDatabase, Prefabs.AccesoriesDatabase, Prefabs.SegmentDatabase,
                Prefabs.ColorDatabase, Prefabs.BeatController, Prefabs.AudioListenerManager, Prefabs.AudioEvents
            });

            Canvas canvas = Ui.Canvas("Canvas");
            // The canvas renders through the GUI camera, which must already exist when it is
            // assigned here.
            canvas.worldCamera = gui;
            MainMenuGuiManager manager = canvas.gameObject.AddComponent<MainMenuGuiManager>();
            // This id must match, character for character, the name that MainMenuPanel gives its
            // panel.
            manager.initiallyOpen.id = "Main Menu Controller Panel";
            Transform root = canvas.transform;
            // The main menu's OpenPanel buttons refer to panels built by the later calls, and they
            // refer to them only through name strings.
            MainMenuPanel(root);
            WorldMapPanel(root);
            DailyChallengePanel(root);
            CharacterSelectionPanel(root);
            CharacterCustomizationPanel(root);
            OptionsPanel(root);
            ShopPanel(root);
            MusicSelectPanel(root);
            VoicemakerPanel(root);
            LevelSelectionPanel(root);
            Popups(root);
            manager.blanketAnimator = Ui.Animator("Blanket", root);
            manager.whiteBlanketAnimator = Ui.Animator("White Blanket", root);
        }

        /// <summary>
        /// Fills the starting panel. It holds the currency counters, the four mode toggles, Play,
        /// the daily challenge button with its texts, the buttons that open other panels by name,
        /// the ad buttons and a debug group. Each text or object assigned to a panel field is
        /// stored so the panel can reach it.
        /// </summary>
        private static void MainMenuPanel(Transform root)
        {
            var panel = Ui.Panel<MainMenuControllerPanel>(root, "Main Menu Controller Panel");
            Transform p = panel.transform;
            Currencies(p);
            Scenery.MenuDecorations(p);
            panel.gameModeText = Ui.Text("Mode", p);
            // The mode toggles are built under the toggle group's own transform rather than the
            // panel's.
            panel.playToggleGroup = Ui.Element<MyToggleGroup>("Modes", p);
            Transform modes = panel.playToggleGroup.transform;
            // The four calls differ only in label and GameMode value; for example, "Endless" pairs
            // with GameMode.endless.
            panel.raceModeToggle = ModeToggle(modes, "Race", MainMenuControllerPanel.GameMode.race);
            panel.adventureModeToggle = ModeToggle(modes, "Adventure", MainMenuControllerPanel.GameMode.adventure);
            panel.endlessModeToggle = ModeToggle(modes, "Endless", MainMenuControllerPanel.GameMode.endless);
            panel.relayModeToggle = ModeToggle(modes, "Relay", MainMenuControllerPanel.GameMode.relay);
            Ui.Button("Play", p, panel.Play);
            panel.selectedCharacterPosition = Ui.Object("Character", p).transform;

            // The daily challenge button is also the parent of its three texts, which go into the
            // panel's daily challenge fields.
            Transform daily = Ui.Button("Daily Challenge", p, panel.PlayDailyChallenge).transform;
            panel.dailyChallengeDifficultyText = Ui.Text("Difficulty", daily);
            panel.dailyChallengePercentText = Ui.Text("Percent", daily);
            panel.dailyChallengeCountdownText = Ui.Text("Countdown", daily);

            // These targets must match the names the panel builders use: "Character Selection
            // Controller Panel", "MusicSelectPanel", "Voicemaker Panel" and "Options Controller
            // Panel".
            Ui.GuiButton("Characters", p, GuiButton.SpecialFunction.OpenPanel, "Character Selection Controller Panel");
            Transform music = Ui.GuiButton("Music", p, GuiButton.SpecialFunction.OpenPanel, "MusicSelectPanel").transform;
            // newMusicText holds the GameObject of an image under the music button, not a text
            // component.
            panel.newMusicText = Ui.Image("New Music", music).gameObject;
            Ui.GuiButton("Voice Maker", p, GuiButton.SpecialFunction.OpenPanel, "Voicemaker Panel");
            Ui.GuiButton("Options", p, GuiButton.SpecialFunction.OpenPanel, "Options Controller Panel");
            // Shop is built without an action argument. A Clickshop is added to the button's own
            // object, and its Onclickshop is then wired to onClick by hand.
            Button shop = Ui.Button("Shop", p);
            shop.onClick.AddListener(shop.gameObject.AddComponent<Clickshop>().Onclickshop);
            Ui.Button("Watch Ad", p, panel.onWatchAd);
            // The rare video button is kept so that its Time text can be built under it; that text
            // goes into rareAdTime.
            panel.watchRareAdButton = Ui.Button("Rare Video", p, panel.onWatchRareAd);
            panel.rareAdTime = Ui.Text("Time", panel.watchRareAdButton.transform);

            // The three debug buttons are grouped under their own "Debug" object and call panel
            // methods directly.
            Transform debug = Ui.Object("Debug", p, typeof(RectTransform)).transform;
            Ui.Button("Give Money", debug, panel.DEBUG_GiveMoney);
            Ui.Button("Unlock Levels", debug, panel.UnlockLevels);
            Ui.Button("Test Segment", debug, panel.SelectSegment);
        }

        /// <summary>A game mode: a button with its highlight animation and the laser shown while it is chosen.</summary>
        private static MenuToggle ModeToggle(Transform parent, string name, MainMenuControllerPanel.GameMode mode)
        {
            // The Animator and the MenuToggle share the button's GameObject. Yellow is stored as
            // the selected colour and white as the normal one.
            GameObject go = Ui.Button(name, parent).gameObject;
            go.AddComponent<Animator>();
            MenuToggle toggle = go.AddComponent<MenuToggle>();
            toggle.gameMode = mode;
            toggle.selected = Color.yellow;
            toggle.normal = Color.white;
            toggle.laser = Ui.Object("Laser", go.transform);
            // The beam sits under the laser, not the button, so deactivating the laser in Unity
            // also hides the beam.
            Ui.Particles("Beam", toggle.laser.transform);
            return toggle;
        }

        /// <summary>The coin and diamond counters.</summary>
        private static void Currencies(Transform parent)
        {
            // The same pair of counters is built in four panels: the main menu, character
            // selection, customization and the shop.
            Ui.Element<CurrencyDisplay>("Coins", parent).currency = CurrencyDisplay.CurrencyType.Coin;
            Ui.Element<CurrencyDisplay>("Diamonds", parent).currency = CurrencyDisplay.CurrencyType.Diamond;
        }

        /// <summary>
        /// The world map: a coin a level of the Prefab Database's packs, named after its level file,
        /// in a row along the road, then the road block at the end of the road.
        /// </summary>
        private static void WorldMapPanel(Transform root)
        {
            var panel = Ui.Panel<GiuPanel>(root, "WorldMapPanel");
            // The map controller sits on the panel's own GameObject, and each coin is built under
            // the controller's transform.
            WorldMapController map = panel.gameObject.AddComponent<WorldMapController>();
            map.offsetForPercent = new Vector3(0, 0.5f, 0);
            // The asset is read from Resources again. If it is missing, the cast yields null and
            // the GetComponent call then throws.
            LevelPackData[] packs = ((GameObject)Resources.Load("Prefab Database")).GetComponent<PrefabDatabase>().levelPacks;
            // place counts coins across all packs, so positions carry on without restarting at
            // each pack. For example, packs of 3 and 2 levels give places 0 to 4, with coins at x
            // 0, 3, 6, 9 and 12, and place ends at 5.
            int place = 0;
            for (int pack = 0; pack < packs.Length; pack++)
            {
                for (int level = 0; level < packs[pack].levelResources.Length; level++)
                {
                    // place++ passes the current value and then advances it.
                    Coin(map, packs[pack].levelResources[level], pack, level, place++);
                }
            }
            RoadBlock road = Ui.Add<RoadBlock>("Road Block", panel.transform);
            road.gameObject.AddComponent<BoxCollider>();
            // After the loops, place equals the total coin count, so the road block lands one
            // spacing past the last coin. With the example above, that is x 15.
            road.transform.localPosition = new Vector3(place * 3, 0, 0);
            road.why = "The road to the next theme is still being built.";
            Scenery.Effect(Ui.Add<Camera>("menu Main Camera", panel.transform), new Color(0.5f, 0.45f, 0.35f, 1), 60);
            Scenery.WorldMapEnvironment(panel.transform);
            Ui.Back(panel.transform);
        }

        /// <summary>
        /// A level coin: its stamp (the model whose colour marks the pack or the selection), the glow
        /// while selected, the level number as the results show it (none on the tutorial's), the
        /// percent label (moved while selected), the lock that breaks when the level unlocks, and
        /// the collider that takes the clicks.
        /// </summary>
        private static void Coin(WorldMapController map, string levelResource, int pack, int level, int place)
        {
            PlatformCoin coin = Ui.Object(levelResource, map.transform, typeof(SphereCollider), typeof(Animator)).AddComponent<PlatformCoin>();
            // Coins are spaced three units apart on x, the same spacing the road block uses.
            coin.transform.localPosition = new Vector3(place * 3, 0, 0);
            coin.controller = map;
            coin.levelResource = levelResource;
            // Both indices are zero-based, as they come from the loops.
            coin.levelPackNumber = pack;
            coin.levelNumber = level;
            Ui.Model("Stamp", coin.transform, Color.white);
            // A single default colour is given, whatever pack the coin is in.
            coin.themeDefaultColors = new[] { new Color(0.4f, 1f, 0.9f, 1) };
            coin.selectedColor = Color.yellow;
            coin.selectedGlow = Ui.Model("Selected Glow", coin.transform, Color.yellow).gameObject;
            // Only place 0, the first coin overall, gets no number. The shown number is the
            // running place, not the level index. For example, with a first pack of 3 levels, the
            // second pack's first coin shows "3".
            if (place > 0)
            {
                coin.levelIndexText = Ui.Add<TextMesh>("Level", coin.transform);
                coin.levelIndexText.text = place.ToString();
            }
            Transform label = Ui.Object("Percent Label", coin.transform).transform;
            label.localPosition = new Vector3(0, 1, 0);
            // position is the world position, read after the coin was placed and after the label's
            // local offset was set, so it reflects both. Reading it before either step would store
            // another point.
            coin.originalPos = label.position;
            coin.percentText = Ui.Add<TextMesh>("Percent", label);
            // The gradient has red at 0 and green at 1; evaluating it at 0.5 gives an even blend
            // of the two.
            coin.grad = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) } };
            coin.destructor = Ui.Add<LockDestruct>("Lock", coin.transform);
            Ui.Add<TextMesh>("Sign", coin.destructor.transform).text = "LOCKED";
            // lockObject is the destructor's own GameObject, so the lock, its LOCKED sign and
            // lockObject are one object.
            coin.lockObject = coin.destructor.gameObject;
        }

        private static void DailyChallengePanel(Transform root)
        {
            // Each of the three difficulty tiles is returned into the panel's easy, medium or hard
            // lock field, with its Play button wired to the matching panel method.
            var panel = Ui.Panel<DailyChallengeControllerPanel>(root, "Daily Challenge Controller Panel");
            Transform p = panel.transform;
            panel.chooseDifficultyForTheDayText = Ui.Text("Choose Difficulty", p);
            panel.timeRemainingText = Ui.Text("Time Remaining", p);
            panel.easyLock = Difficulty(p, "Easy", panel.PlayEasy);
            panel.mediumLock = Difficulty(p, "Medium", panel.PlayMedium);
            panel.hardLock = Difficulty(p, "Hard", panel.PlayHard);
            Transform debug = Ui.Object("Debug", p, typeof(RectTransform)).transform;
            Ui.Button("Unlock All Difficulty", debug, panel.DEBUG_UnlockAllDifficulty);
            Ui.Button("Next Day", debug, panel.DEBUG_TimeTravelOneDayForward);
            Ui.Button("Always Random", debug, panel.DebugAlwaysRandom);
            Ui.Back(p);
        }

        /// <summary>A difficulty tile: its play button, reward, lock, unlock progress and the day's progress.</summary>
        private static DailyChallengeDifficultyObject Difficulty(Transform parent, string name, UnityAction play)
        {
            var tile = Ui.Element<DailyChallengeDifficultyObject>(name, parent);
            Transform t = tile.transform;
            tile.button = Ui.Button("Play", t, play);
            tile.coinText = Ui.Text("Coins", t);
            tile.percentText = Ui.Text("Percent", t);
            tile.lockImage = Ui.Image("Lock", t);
            tile.completionText = Ui.Text("Completions", t);
            // The description text sits one level deeper than the tile's other texts, under its
            // own Description holder.
            tile.completeDescriptionText = Ui.Text("Text", Ui.Object("Description", t, typeof(RectTransform)).transform);
            tile.disabledObject = Ui.Image("Disabled", t).gameObject;
            // The disabled overlay starts inactive; it is the only tile part switched off while
            // the scene is built.
            tile.disabledObject.SetActive(false);
            return tile;
        }

        private static void CharacterSelectionPanel(Transform root)
        {
            var panel = Ui.Panel<CharacterSelectionPanelController>(root, "Character Selection Controller Panel");
            Transform p = panel.transform;
            Currencies(p);
            panel.scrollRectSnap = Ui.Element<ScrollRectSnap>("Characters", p);
            // The grid content is built under the scroll snap, and the curved list view is a
            // separate object beside it.
            panel.content = Ui.Object("Grid", panel.scrollRectSnap.transform, typeof(RectTransform));
            Scenery.CurvedList("Character List View", p);
            panel.characterContainerPrefab = Prefabs.CharacterContainer;
            panel.tapiPrefab = Prefabs.EdgePad;
            panel.mid = Vector3.zero;
            panel.radius = 1000;
            panel.rotationRate = 90;
            panel.characterNameText = Ui.Text("Name", p);
            // Passing the panel's fields as out arguments lets Rarities fill all three in one
            // call.
            Rarities(p, out panel.rarityCommonObject, out panel.rarityRareObject, out panel.rarityLegendaryObject);
            panel.usingTextObject = Ui.Image("Using", p).gameObject;
            panel.selectButtonGameobject = Ui.Button("Select", p, panel.SetUsedCharacter).gameObject;
            panel.unlockObject = Ui.Image("Locked", p).gameObject;
            panel.colorPickerHolder = Ui.Object("Colors", p, typeof(RectTransform));
            panel.accessoryButtonHolder = Ui.Object("Accessories", p, typeof(RectTransform));
            // The lambdas capture the panel and fixed indices: 0 for hats and 1 for hands.
            Ui.Button("Hats", panel.accessoryButtonHolder.transform, () => panel.OpenPanel(0));
            Ui.Button("Hands", panel.accessoryButtonHolder.transform, () => panel.OpenPanel(1));
            panel.unlockedByHolder = Ui.Object("Unlock", p, typeof(RectTransform));
            panel.unlockButton = Ui.Element<UnlockedByButton>("Unlock Button", panel.unlockedByHolder.transform);
            // The unlock button is given its panel before UnlockButtons adds its five buttons.
            panel.unlockButton.panel = panel;
            UnlockButtons(panel.unlockButton);
            RotateButtons(p, panel.StartRotateLeft, panel.EndRotateLeft, panel.StartRotateRight, panel.EndRotateRight);
            Ui.Back(p);
        }

        /// <summary>
        /// The held buttons that turn the shown character, each an event trigger calling its start on
        /// pointer down and its end on pointer up.
        /// </summary>
        private static void RotateButtons(Transform parent, UnityAction startLeft, UnityAction endLeft, UnityAction startRight, UnityAction endRight)
        {
            // The EventTrigger is added to the button's own GameObject, so presses on the button
            // reach it.
            EventTrigger left = Ui.Button("Rotate Left", parent).gameObject.AddComponent<EventTrigger>();
            Trigger(left, EventTriggerType.PointerDown, e => startLeft());
            Trigger(left, EventTriggerType.PointerUp, e => endLeft());
            EventTrigger right = Ui.Button("Rotate Right", parent).gameObject.AddComponent<EventTrigger>();
            Trigger(right, EventTriggerType.PointerDown, e => startRight());
            Trigger(right, EventTriggerType.PointerUp, e => endRight());
        }

        private static void Trigger(EventTrigger trigger, EventTriggerType id, UnityAction<BaseEventData> call)
        {
            // The event type and listener are wrapped in one entry and appended. EventTrigger only
            // dispatches what is in its triggers list, so an entry that is built but not added
            // never fires.
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(call);
            trigger.triggers.Add(entry);
        }

        private static void Rarities(Transform parent, out GameObject common, out GameObject rare, out GameObject legendary)
        {
            // All three images are assigned before returning, as out requires; the order is
            // common, rare, then legendary.
            common = Ui.Image("Common", parent).gameObject;
            rare = Ui.Image("Rare", parent).gameObject;
            legendary = Ui.Image("Legendary", parent).gameObject;
        }

        /// <summary>
        /// The ways to unlock an item (an UnlockedByButton or UnlockedByButtonForAccessories, which
        /// name their fields alike): each a button of its own; the coin and diamond ones show the price.
        /// </summary>
        private static void UnlockButtons(Component unlock)
        {
            // kinds and names are parallel arrays read at the same index, so they must keep the
            // same length and order.
            string[] kinds = { "achi", "video", "box", "soft", "hard" };
            string[] names = { "Achievement", "Unlock By Video", "Box", "Buy With Coins", "Buy With Diamonds" };
            for (int i = 0; i < kinds.Length; i++)
            {
                Button button = Ui.Button(names[i], unlock.transform);
                // Field names are put together from the kind. For i = 3, kind "soft", the button
                // is "Buy With Coins" and the names are "btn_softObject" and "softObject". These
                // are plain strings, so the compiler does not check them against either unlock
                // class.
                Ui.Set(unlock, "btn_" + kinds[i] + "Object", button);
                Ui.Set(unlock, kinds[i] + "Object", button.gameObject);
                // Only the coin (soft) and diamond (hard) kinds get a Price text, set as softText
                // or hardText.
                if (kinds[i] == "soft" || kinds[i] == "hard") Ui.Set(unlock, kinds[i] + "Text", Ui.Text("Price", button.transform));
            }
        }

        private static void CharacterCustomizationPanel(Transform root)
        {
            var panel = Ui.Panel<CharacterCustomizationPanelUpgraded>(root, "Character Customization Controller Panel");
            Transform p = panel.transform;
            Currencies(p);
            // Tab 0 is hats and tab 1 is hands, the same indices the character selection panel
            // passes to OpenPanel.
            panel.hatButton = AccessoryTab(p, "Hat Tab", () => panel.ChangeToPanel(0));
            panel.handButton = AccessoryTab(p, "Hand Tab", () => panel.ChangeToPanel(1));
            panel.hatScrollRectSnap = Ui.Element<ScrollRectSnap>("Hat List", p);
            panel.hatContent = Ui.Object("Grid", panel.hatScrollRectSnap.transform, typeof(RectTransform));
            panel.handScrollRectSnap = Ui.Element<ScrollRectSnap>("Hand List", p);
            panel.handContent = Ui.Object("Grid", panel.handScrollRectSnap.transform, typeof(RectTransform));
            panel.selectedCharacterPosition = Ui.Object("Character", p);
            panel.accessoryContainerPrefab = Prefabs.AccessoryContainer;
            panel.accessoryNameText = Ui.Text("Name", p);
            Rarities(p, out panel.rarityCommonObject, out panel.rarityRareObject, out panel.rarityLegendaryObject);
            panel.lockedObject = Ui.Image("Locked", p).gameObject;
            panel.warningObject = Ui.Image("Trying On", p).gameObject;
            panel.selectButton = Ui.Button("Select", p, panel.EquipOrTryOnAccessory);
            // Select and Deselect both call EquipOrTryOnAccessory.
            panel.deselectButton = Ui.Button("Deselect", p, panel.EquipOrTryOnAccessory);
            panel.unlockByButtonHolder = Ui.Object("Unlock", p, typeof(RectTransform));
            panel.unlockByButton = Ui.Element<UnlockedByButtonForAccessories>("Unlock Button", panel.unlockByButtonHolder.transform);
            panel.unlockByButton.panel = panel;
            UnlockButtons(panel.unlockByButton);
            Ui.Button("Reset", p, panel.Reset);
            RotateButtons(p, panel.StartRotateLeft, panel.EndRotateLeft, panel.StartRotateRight, panel.EndRotateRight);
            // Every drag on the rotate area goes straight to panel.Rotate, which must accept
            // BaseEventData to fit this delegate.
            Trigger(Ui.Image("Rotate Area", p).gameObject.AddComponent<EventTrigger>(), EventTriggerType.Drag, panel.Rotate);
            Ui.Back(p);
        }

        /// <summary>A tab button of the accessory kinds, highlighted by its animator while open.</summary>
        private static AccessoryPanel AccessoryTab(Transform parent, string name, UnityAction open)
        {
            // The AccessoryPanel and its Animator are both added to the tab button's own
            // GameObject.
            AccessoryPanel tab = Ui.Button(name, parent, open).gameObject.AddComponent<AccessoryPanel>();
            tab.animator = tab.gameObject.AddComponent<Animator>();
            return tab;
        }

        private static void OptionsPanel(Transform root)
        {
            var panel = Ui.Panel<OptionsControllerPanel>(root, "Options Controller Panel");
            Transform p = panel.transform;
            panel.musicOptionsItem = Switch(p, "Music");
            panel.tapOptionsItem = Switch(p, "Tap Indicator");
            panel.languageButton = Selector(p, "Language");
            panel.qualityButton = Selector(p, "Quality");
            panel.credits = Ui.Element<CreditsController>("Credits", p);
            // The ScrollRect goes on the credits object itself, and its content is the
            // RectTransform of the Content child.
            panel.credits.scrollRect = panel.credits.gameObject.AddComponent<ScrollRect>();
            panel.credits.scrollRect.content = Ui.Object("Content", panel.credits.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            Transform debug = Ui.Object("Debug", p, typeof(RectTransform)).transform;
            Ui.Button("Tutorial Done", debug, panel.DebugTutorialDone);
            Ui.Button("Hardware Detection", debug, panel.DebugHardwareDetection);
            Ui.Button("Reset Save", debug, panel.DebugResetSave);
            Ui.Back(p);
        }

        /// <summary>An on/off switch: a button with its "ON" and "OFF" labels.</summary>
        private static OptionsItem Switch(Transform parent, string name)
        {
            Button button = Ui.Button(name, parent);
            OptionsItem item = button.gameObject.AddComponent<OptionsItem>();
            item.button = button;
            // Both labels are built, and only their GameObjects are kept, in onObject and
            // offObject.
            item.onObject = Ui.Text("On", button.transform, "ON").gameObject;
            item.offObject = Ui.Text("Off", button.transform, "OFF").gameObject;
            return item;
        }

        /// <summary>A button that cycles through values, showing the current one.</summary>
        private static CycleThroughButton Selector(Transform parent, string name)
        {
            CycleThroughButton selector = Ui.Button(name, parent).gameObject.AddComponent<CycleThroughButton>();
            selector.dynamicText = Ui.Text("Value", selector.transform);
            return selector;
        }

        private static void ShopPanel(Transform root)
        {
            Transform p = Ui.Panel<ShopControllerPanel>(root, "Shop Controller Panel").transform;
            Currencies(p);
            // One Clickshop on the panel serves both buy buttons. It is a separate instance from
            // the one on the main menu's shop button.
            Clickshop shop = p.gameObject.AddComponent<Clickshop>();
            Ui.Button("Buy Coins", p, shop.Onclickshop);
            Ui.Button("Buy Diamonds", p, shop.Onclickshop);
            Ui.Back(p);
        }

        private static void MusicSelectPanel(Transform root)
        {
            var panel = Ui.Panel<MusicSelectPanel>(root, "MusicSelectPanel");
            Transform p = panel.transform;
            panel.radius = 1000;
            panel.mid = Vector3.zero;
            panel.musicPrefab = Prefabs.Disk;
            panel.scrollRectSnap = Ui.Element<ScrollRectSnap>("Disks", p);
            // parentForDisks gets the transform of the Grid under the scroll snap.
            panel.parentForDisks = Ui.Object("Grid", panel.scrollRectSnap.transform, typeof(RectTransform)).transform;
            panel.nameText = Ui.Text("Name", p);
            panel.descriptionText = Ui.Text("Description", p);
            Ui.Button("Preview", p, panel.PlayPreview);
            panel.usingMusicObj = Ui.Image("Using", p).gameObject;
            // Select and Unlock store only their GameObjects, not their Button components.
            panel.selectButton = Ui.Button("Select", p, panel.OnSelectPressed).gameObject;
            panel.buyButton = Ui.Button("Unlock", p, panel.OnBuySelectedPressed).gameObject;
            Ui.Button("Unlock All Music", Ui.Object("Debug", p, typeof(RectTransform)).transform, panel.DEBUG_UnlockAllMusicMethod);
            Ui.Back(p);
        }

        private static void VoicemakerPanel(Transform root)
        {
            var panel = Ui.Panel<VoicemakerPanelController>(root, "Voicemaker Panel");
            Transform p = panel.transform;
            panel.defaultVoiceType = VoiceType.BallKilled;
            panel.audioSource = Ui.Add<AudioSource>("Voice Player", p);
            // With playOnAwake off, the source makes no sound when it becomes active; it plays
            // only when called.
            panel.audioSource.playOnAwake = false;
            panel.categoryNameText = Ui.Text("Category", p);
            Transform categories = Ui.Object("Categories", p, typeof(RectTransform)).transform;
            // The voices array sets the order of the category buttons, one per entry. Each button
            // is named by the enum's ToString, for example "Jump001", and keeps its own VoiceType.
            VoiceType[] voices = { VoiceType.Jump001, VoiceType.Jump002, VoiceType.Jump003, VoiceType.Jump004, VoiceType.BallBorn, VoiceType.BallKilled };
            panel.selectorButtons = voices.Select(voice =>
            {
                GameObject go = Ui.Button(voice.ToString(), categories).gameObject;
                go.AddComponent<Animator>();
                VoiceMakerCategoryButton category = go.AddComponent<VoiceMakerCategoryButton>();
                category.voiceType = voice;
                return category;
            }).ToArray();
            Ui.Button("Record", p, panel.ButtonRecordSelectedVoice);
            Ui.Button("Play", p, panel.ButtonPlayOrStopSelectedVoice);
            Ui.Button("Delete", p, panel.ButtonRemoveVoiceFile);
            Ui.Button("Info", p, panel.ButtonVoiceMakerInfoPopup);
            Ui.Back(p);
        }

        /// <summary>
        /// The level select in its folder: a button a level pack, a button a level of the pack. No
        /// code of the game opens it, so no button leads to it.
        /// </summary>
        private static void LevelSelectionPanel(Transform root)
        {
            var panel = Ui.Panel<LevelSelectionControllerPanel>(root, "Level Selection/Level Selection Controller Panel");
            LevelPackData[] packs = ((GameObject)Resources.Load("Prefab Database")).GetComponent<PrefabDatabase>().levelPacks;
            // Pack numbers start at 1: with three packs, the buttons run from "Pack 1" to "Pack 3"
            // and call LevelPack(1) to LevelPack(3).
            for (int pack = 1; pack <= packs.Length; pack++)
            {
                // Each lambda needs its own copy. Capturing the for variable itself would give
                // every button the value it has after the loop, one past the last.
                int number = pack;
                Ui.Button("Pack " + number, panel.transform, () => panel.LevelPack(number));
            }
            // Level buttons run up to the longest pack's count; for example, packs of 5 and 8
            // levels give 8 buttons. Max throws on an empty pack array, and the loop condition
            // evaluates it again on each pass.
            for (int level = 1; level <= packs.Max(p => p.levelResources.Length); level++)
            {
                int number = level;
                Ui.Button("Level " + number, panel.transform, () => panel.LoadLevel(number));
            }
        }

        private static void Popups(Transform root)
        {
            GenericPopup(root);
            MessagePopup(root);

            // Every popup here is built as PanelType.PopupPanel.
            var watchAd = Ui.Panel<WatchAd>(root, "WatchAd", PanelType.PopupPanel);
            watchAd.coinsReward = Ui.Text("Reward", watchAd.transform);
            // Watch calls the popup's own onWatchAd, not the main panel's method of the same name.
            Ui.Button("Watch", watchAd.transform, watchAd.onWatchAd);
            Ui.Close(watchAd.transform);

            var reward = Ui.Panel<WatchAdReward>(root, "WatchAdReward", PanelType.PopupPanel);
            reward.coins = Ui.Image("Coins", reward.transform).gameObject;
            reward.coinsValue = Ui.Text("Value", reward.coins.transform);
            reward.diamonds = Ui.Image("Diamonds", reward.transform).gameObject;
            reward.diamondsValue = Ui.Text("Value", reward.diamonds.transform);
            Ui.Close(reward.transform);

            var wait = Ui.Panel<WaitPopupWithRotation>(root, "WaitPopup", PanelType.PopupPanel);
            wait.objToRotate = Ui.Image("Spinner", wait.transform).gameObject;
            wait.speed = -360;

            var character = Ui.Panel<CharacterInformationPopup>(root, "CharacterInformationPopup", PanelType.PopupPanel);
            Transform c = character.transform;
            character.titleText = Ui.Text("Title", c);
            character.descriptionText = Ui.Text("Description", c);
            character.yes = Ui.Button("Yes", c);
            // No and OK are built through the close builder, and their Button components are
            // fetched from what it returns. Yes and Debug Unlock are built without an action.
            character.noButton = Ui.Close(c, "No").GetComponent<Button>();
            character.ok = Ui.Close(c, "OK").GetComponent<Button>();
            character.debugUnlockButton = Ui.Button("Debug Unlock", c);

            var accessory = Ui.Panel<AccessoryInformationPopup>(root, "AccessoryInformationPopup", PanelType.PopupPanel);
            Transform a = accessory.transform;
            accessory.titleText = Ui.Text("Title", a);
            accessory.descriptionText = Ui.Text("Description", a);
            accessory.yesButton = Ui.Button("Yes", a);
            accessory.noButton = Ui.Close(a, "No").GetComponent<Button>();
            accessory.okButton = Ui.Close(a, "OK").GetComponent<Button>();
            accessory.debugUnlockButton = Ui.Button("Debug Unlock", a);

            var files = Ui.Panel<OpenFilePopup>(root, "LevelEditor/OpenFilePopupOnNewCanvas", PanelType.PopupPanel);
            // A MyToggleGroup is added to the file popup itself.
            files.gameObject.AddComponent<MyToggleGroup>();
            // These two fields are set through name strings rather than direct assignment, so
            // renaming them on OpenFilePopup is not caught by the compiler.
            Ui.Set(files, "listElementPrefab", Prefabs.FileListElement);
            Ui.Set(files, "parentOfListelements", Ui.Object("List", files.transform, typeof(RectTransform)));
            Ui.Button("Okay", files.transform, files.OnOkayClick);
            Ui.Close(files.transform);
        }

        /// <summary>The generic message popup (also in the in-game scene).</summary>
        public static void GenericPopup(Transform root)
        {
            var generic = Ui.Panel<GenericMessagePopup>(root, "GenericPopup", PanelType.PopupPanel);
            Transform g = generic.transform;
            // Every part is stored in a popup field, and none of the buttons is built with an
            // action.
            generic.headerText = Ui.Text("Header", g);
            generic.icon = Ui.Image("Icon", g);
            generic.messageText = Ui.Text("Message", g);
            generic.pageLeft = Ui.Button("Page Left", g);
            generic.pageRight = Ui.Button("Page Right", g);
            generic.yesButton = Ui.Button("Yes", g);
            generic.noButton = Ui.Button("No", g);
            generic.okayButton = Ui.Button("Okay", g);
            generic.shopButton = Ui.Button("Shop", g);
            generic.closeButton = Ui.Button("Close", g);
        }

        /// <summary>The simple message popup (also in the in-game scene).</summary>
        public static void MessagePopup(Transform root)
        {
            var message = Ui.Panel<MessagePopup>(root, "MessagePopup", PanelType.PopupPanel);
            // The message popup has just one text and a close control.
            message.messageText = Ui.Text("Message", message.transform);
            Ui.Close(message.transform);
        }
    }
}
