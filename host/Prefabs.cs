/*
 * The prefabs of the game with blank placeholder art: those it loads from Resources, registered
 * under their Resources paths (among them the splines the level files name), and those the scenes
 * hold (databases, characters, containers, list items, the level with its tiles, pickups and
 * machines), each built once a session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Two routes produce prefabs. Register hands the Resources registry a builder for each path,
    /// and those builders run whenever that registry calls them. The public properties and the
    /// private helpers instead go through Asset, which builds each named prefab on first request
    /// and returns the same component from then on. Many Resources builders also reach Asset for
    /// their shared parts, such as ball curves, tiles and disks, so those parts are shared across
    /// calls.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// The scene prefab cache, keyed only by name. Two builders that use the same name get
        /// whichever component was built first, so every name must map to one prefab and one
        /// component type. Register empties this cache.
        /// </summary>
        private static readonly Dictionary<string, Component> assets = new Dictionary<string, Component>();

        /// <summary>The character colours, one a character in turn.</summary>
        private static readonly Color[] palette =
        {
            new Color(0.95f, 0.35f, 0.35f, 1), new Color(0.35f, 0.75f, 0.95f, 1), new Color(0.45f, 0.85f, 0.4f, 1), new Color(0.95f, 0.8f, 0.3f, 1),
            new Color(0.7f, 0.45f, 0.9f, 1), new Color(0.95f, 0.6f, 0.25f, 1), new Color(0.9f, 0.5f, 0.75f, 1), new Color(0.5f, 0.9f, 0.8f, 1)
        };

        /// <summary>
        /// Call this at the start of each session, before any prefab is asked for. It only
        /// registers builders and builds nothing itself. Each loop's lambda captures its own
        /// iteration variable, because a C# foreach variable is fresh on every pass, so every path
        /// builds its own hat, hand or item.
        /// </summary>
        public static void Register()
        {
            // Dropping the cached components makes every Asset call rebuild in the new session.
            // Objects still holding components from the previous session keep those old instances.
            assets.Clear();
            Resources.Register("Font Manager", FontManagerPrefab);
            Resources.Register("Save Manager", SaveManagerPrefab);
            Resources.Register("Prefab Database", PrefabDatabasePrefab);
            Resources.Register("Daily Event Controller", () => Ui.Add<DailyEventController>("Daily Event Controller").gameObject);
            Resources.Register("SatiricCommentDatabase", SatiricCommentDatabasePrefab);
            Resources.Register("Environment Manager", EnvironmentManagerPrefab);
            Resources.Register("BatchConfig", Scenery.BatchConfigAsset);
            // The control points lie in the x–z plane. Curve_01 runs 48 units along x and swings 3
            // units either side in z. The endless start piece is straight, 6 units long. The two
            // endless pieces are 18 units long and are mirror images in z: one swings 1 unit out,
            // the other 1.5 units.
            Resources.Register("Splines/Curve_01", () => Spline("Curve_01", new Vector3(0, 0, 0), new Vector3(12, 0, 3), new Vector3(24, 0, 0), new Vector3(36, 0, -3), new Vector3(48, 0, 0)));
            Resources.Register("Splines/Curve_endless_start", () => Spline("Curve_endless_start", new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(6, 0, 0)));
            Resources.Register("Splines/Curve_endless_01", () => Spline("Curve_endless_01", new Vector3(0, 0, 0), new Vector3(6, 0, 1), new Vector3(12, 0, 0), new Vector3(18, 0, -1)));
            Resources.Register("Splines/Curve_endless_02", () => Spline("Curve_endless_02", new Vector3(0, 0, 0), new Vector3(6, 0, -1.5f), new Vector3(12, 0, 0), new Vector3(18, 0, 1.5f)));
            // Enum.GetValues includes HatId.None, so "Accessories/Head/None" is registered too.
            // AccessoryModel gives that path an empty object instead of a model.
            foreach (HatId hat in Enum.GetValues(typeof(HatId)))
            {
                Resources.Register("Accessories/Head/" + hat, () => AccessoryModel(hat.ToString()));
            }
            foreach (HandId hand in Enum.GetValues(typeof(HandId)))
            {
                // Each hand id gets a left path and a right path. The "_L"/"_R" suffixes must
                // match the prefLeftHand and prefRightHand strings that AccesoriesDatabase writes
                // for the same id.
                Resources.Register("Accessories/Hand/" + hand + "_L", () => AccessoryModel(hand + "_L"));
                Resources.Register("Accessories/Hand/" + hand + "_R", () => AccessoryModel(hand + "_R"));
            }
            // The scenery names are registered as bare paths with no folder prefix, for example
            // "Laboratory_Bush".
            foreach (string item in EnvironmentItems)
            {
                Resources.Register(item, () => EnvironmentItem(item));
            }
        }

        /// <summary>Every value of an enum but None (0).</summary>
        private static IEnumerable<T> Ids<T>() where T : Enum
        {
            // The filter compares the numeric value, not the name. It drops whichever member
            // equals 0, and an enum with no zero member passes through whole. Convert.ToInt32
            // throws for an underlying value outside the int range.
            return Enum.GetValues(typeof(T)).Cast<T>().Where(id => Convert.ToInt32(id) != 0);
        }

        /// <summary>A prefab a scene holds, built once a session.</summary>
        private static T Asset<T>(string name, Func<T> build) where T : Component
        {
            // On a miss, the builder runs through Engine.CreateAsset and the result is stored
            // under the name. On a hit, the cached component comes back and the build function
            // passed in is ignored.
            if (!assets.TryGetValue(name, out Component asset))
            {
                asset = Engine.CreateAsset(build);
                assets[name] = asset;
            }
            // The cast throws InvalidCastException if a name is requested with a different
            // component type than the one first built under it.
            return (T)asset;
        }

        private static GameObject Load(string path)
        {
            return (GameObject)Resources.Load(path);
        }

        private static Object FontManagerPrefab()
        {
            // The default font and the "en" entry are the same font. Only "zh-CHS" gets a
            // different one.
            FontManager manager = Ui.Add<FontManager>("Font Manager");
            manager.defaultFont = Fonts.Default;
            manager.fonts = new[]
            {
                new FontManager.FontEntry { languageCode = "en", font = Fonts.Default },
                new FontManager.FontEntry { languageCode = "zh-CHS", font = Fonts.Chinese }
            };
            return manager.gameObject;
        }

        private static Object SaveManagerPrefab()
        {
            SaveManager manager = Ui.Add<SaveManager>("Save Manager");
            // The save database is added fresh each time this builder runs; it does not go through
            // the Asset cache.
            manager.saveDatabasePrefab = Ui.Add<SaveDatabase>("Save Database");
            return manager.gameObject;
        }

        #region Characters, accessories and music

        private static Object PrefabDatabasePrefab()
        {
            PrefabDatabase database = Ui.Add<PrefabDatabase>("Prefab Database");
            // The counter is bumped inside the Select lambda. ToArray enumerates the query once
            // and in order, so the first CharacterId gets index 0, the next gets 1, and so on.
            // BallEntry derives rarity and colour from that index.
            int i = 0;
            database.ballPrefabEntries = Enum.GetValues(typeof(CharacterId)).Cast<CharacterId>().Select(id => BallEntry(id, i++)).ToArray();
            // The range depends on the enum's numeric order. Only values from Laboratory001 up to,
            // but not including, Sample_Laboratory001 become music entries, so menu tracks and
            // samples are left out.
            database.musicList = Enum.GetValues(typeof(MusicType)).Cast<MusicType>().Where(m => m >= MusicType.Laboratory001 && m < MusicType.Sample_Laboratory001).Select(MusicEntry).ToList();
            database.levelPacks = new[]
            {
                new LevelPackData { theme = ThemeId.Laboratory, levelResources = new[] { "Tutorial", "Laboratory_01", "Laboratory_02", "Laboratory_03" } }
            };
            // Ids already drops the zero value. The extra test drops None by name as well, so None
            // is excluded whatever its value. Each remaining tile type gets a single LOD, its
            // cached 3D tile.
            database.tilePrefabsData.tilePrefabEntries = Ids<TileType>().Where(type => type != TileType.None).Select(type => new TilePrefabData.TileEntry
            {
                type = type,
                lodPrefabs = new List<Tile> { Tile(type) }
            }).ToArray();
            // The empty tile has its own cache name, so it is never the same object as any "Tile
            // <type>" prefab.
            database.emptyTile = Asset("Empty Tile", () => Ui.Add<Tile>("Empty Tile"));
            // The game's pickups are cached as "Coin" and "Point". The editor's marks use "2D
            // Coin" and "2D Point", so the two never share an object.
            database.pickupPrefabEntries = new[]
            {
                new PrefabDatabase.PickupEntry { type = PickupType.Coin, prefab = Pickup("Coin", new Color(1f, 0.85f, 0.2f, 1)) },
                new PrefabDatabase.PickupEntry { type = PickupType.Point, prefab = Pickup("Point", new Color(0.4f, 0.8f, 1f, 1)) }
            };
            database.checkpointPrefab = Asset("Checkpoint", () =>
            {
                // The green model becomes the checkpoint's root, and the Animator and particle
                // system are attached to it.
                Checkpoint checkpoint = Ui.Model("Checkpoint", null, Color.green).gameObject.AddComponent<Checkpoint>();
                checkpoint.animator = checkpoint.gameObject.AddComponent<Animator>();
                checkpoint.particle = Ui.Particles("Particle", checkpoint.transform);
                return checkpoint;
            });
            // The glows have distinct cache names, so the floor spike and the ceiling spike get
            // two separate objects of the same build.
            database.spikeGlowPrefab = SpikeGlow("Spike Glow");
            database.ceilingSpikeGlowPrefab = SpikeGlow("Ceiling Spike Glow");
            database.themeEntries = new[]
            {
                new ThemeData
                {
                    // There is one theme entry, Laboratory, matching the single level pack above.
                    // Its camera is cached, but a new platform glow material is created every time
                    // this builder runs.
                    theme = ThemeId.Laboratory,
                    gameCamera = Asset("Laboratory Camera", GameCamera),
                    platformGlow = new Material(Shader.Find("Platform Glow")) { color = new Color(0.4f, 1f, 0.9f, 1) }
                }
            };
            return database.gameObject;
        }

        /// <summary>The theme's game camera: the main camera in game, with its bloom and post-render effect.</summary>
        private static Camera GameCamera()
        {
            Camera camera = Ui.Add<Camera>("Laboratory Camera");
            // The MainCamera tag is what lets Unity's Camera.main find this camera once it is in
            // the scene.
            camera.gameObject.tag = "MainCamera";
            camera.gameObject.AddComponent<Bloom>();
            Scenery.Effect(camera, new Color(0.3f, 0.35f, 0.4f, 1), 40);
            return camera;
        }

        /// <summary>Blob is everyone's from the start; the others are bought with coins or diamonds, or unlocked by a video, by rarity.</summary>
        private static PrefabDatabase.BallPrefabEntry BallEntry(CharacterId id, int index)
        {
            // Rarity cycles through the first three Rarity values by position. Worked case: index
            // 4 gives 4 % 3 = 1, so (Rarity)1, and palette[4]. With eight colours, index 9 wraps
            // to palette[1] and index 8 to palette[0].
            var rarity = (Rarity)(index % 3);
            // The default price is 500 coins. Blob's check comes first, so Blob is free whatever
            // rarity its index gives. A Rare character costs diamonds, and the diamond price of 50
            // is stored in coinValue. A Legendary character is unlocked by a video ad.
            var unlock = new PrefabDatabase.BallUnlokcedBy { type = UnlockType.Coin, coinValue = 500 };
            if (id == CharacterId.Blob) unlock = new PrefabDatabase.BallUnlokcedBy { type = UnlockType.UnlockedByDefault };
            else if (rarity == Rarity.Rare) unlock = new PrefabDatabase.BallUnlokcedBy { type = UnlockType.Diamond, coinValue = 50 };
            else if (rarity == Rarity.Legendary) unlock = new PrefabDatabase.BallUnlokcedBy { type = UnlockType.VideoAd };
            return new PrefabDatabase.BallPrefabEntry
            {
                id = id,
                prefab = Ball(id, palette[index % palette.Length]),
                rarity = rarity,
                ifUsing = true,
                unlockedBy = new List<PrefabDatabase.BallUnlokcedBy> { unlock }
            };
        }

        /// <summary>A character: its animator with its sound events, its body, the spots its accessories sit on, its particles, its collider for the landing pads, and the Ball, which the game enables in play.</summary>
        private static Ball Ball(CharacterId id, Color color)
        {
            // The root carries the Animator and the CallAudioEvent component. The body model is a
            // child named Base.
            GameObject go = Ui.Object(id.ToString(), null, typeof(Animator), typeof(CallAudioEvent));
            MeshRenderer body = Ui.Model("Base", go.transform, color);
            MovableAccessories accessories = go.AddComponent<MovableAccessories>();
            accessories.thisCharacter = id;
            // All four spots are children of the body rather than the root, so they follow the
            // body's transform.
            accessories.headSpot.Spot = Ui.Object("Head Spot", body.transform);
            accessories.faceSpot.Spot = Ui.Object("Face Spot", body.transform);
            accessories.handLeftSpot.Spot = Ui.Object("Left Hand Spot", body.transform);
            accessories.handRightSpot.Spot = Ui.Object("Right Hand Spot", body.transform);
            // This entry links the character's colour to the body renderer, with saturation and
            // brightness left at 1.
            accessories.colorWithFloatList.Add(new ColorWithFloat { color = color, saturation = 1, brightness = 1, meshRendererList = new List<MeshRenderer> { body } });
            Scenery.CheckedParticles("Particles", go.transform, QualityCheckParticles.ParticleEnum.blobJumpingParticles);
            Scenery.BallBody(go);
            Ball ball = go.AddComponent<Ball>();
            // The component is added disabled, so building the prefab does not start any play
            // logic.
            ball.enabled = false;
            ball.Base = body.transform;
            // The curves, the splash and the camera splash are cached under fixed names, so every
            // character shares the same three objects.
            ball.curvesPrefab = Asset("Ball Curves", BallCurves);
            // All three curves rise straight from 0 to 1 over one unit of time.
            ball.scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            ball.scaleCurveOutro = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            ball.positionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            ball.BlobSplashPs = Asset("Blob Splash", () => Scenery.CheckedParticles("Blob Splash", null, QualityCheckParticles.ParticleEnum.blobBirthAndDeathParticles)).gameObject;
            ball.splashCamPs = Asset("Splash Cam", () => Scenery.CheckedParticles("Splash Cam", null, QualityCheckParticles.ParticleEnum.cameraInGameParticle)).gameObject;
            return ball;
        }

        /// <summary>
        /// The ball's height over a move, in tiles (a hop, higher for jumps; none for Appear, the
        /// move a new ball holds until it first steps), and its squash and stretch on landing.
        /// </summary>
        private static BallCurves BallCurves()
        {
            BallCurves curves = Ui.Add<BallCurves>("Ball Curves");
            curves.entries = new[]
            {
                Hop(BallActionType.Appear, 0), Hop(BallActionType.Step, 0.5f), Hop(BallActionType.JumpForward, 1.5f), Hop(BallActionType.JumpUp, 1.5f),
                Hop(BallActionType.SpringNext, 0.5f), Hop(BallActionType.SpringNow, 3f)
            };
            // On landing, the scale dips to 0.8 at 0.1, overshoots to 1.1 at 0.3 and settles back
            // to 1 at 1.
            curves.boingScaleCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.1f, 0.8f), new Keyframe(0.3f, 1.1f), new Keyframe(1, 1));
            return curves;
        }

        private static BallCurves.Entry Hop(BallActionType action, float height)
        {
            // Keyframe(time, value) has zero tangents, so the curve is flat at take-off, at the
            // peak and on landing, with the peak at half time. Appear's height of 0 gives a flat
            // line. SpringNow's height of 3 is six times a Step.
            return new BallCurves.Entry { action = action, curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, height), new Keyframe(1, 0)) };
        }

        /// <summary>A hat or hand model, tinted to its character's colour; None's is empty (the lists' "no hat" and "no hands" page).</summary>
        private static Object AccessoryModel(string name)
        {
            // StartsWith matches "None", "None_L" and "None_R" alike, so the hat path and both
            // hand paths for None get an empty object.
            GameObject go = name.StartsWith("None") ? Ui.Object(name) : Ui.Model(name, null, Color.white).gameObject;
            go.AddComponent<AccessoryColorHelper>();
            return go;
        }

        /// <summary>The first pack's tracks are free; every other theme's tracks come with finishing its pack.</summary>
        private static PrefabDatabase.MusicPrefabEntry MusicEntry(MusicType music)
        {
            // Integer division groups the tracks in blocks of 100 per theme. A value of 105 gives
            // theme 1, which unlocks with pack 1. Any value below 100 gives theme 0, which is
            // free.
            int theme = (int)music / 100;
            // This shifts the track by the gap between the first game track and the first sample,
            // so the nth game track maps to the nth sample. If no sample has that value,
            // sampleType falls back to the track itself.
            var sample = (MusicType)((int)music + MusicType.Sample_Laboratory001 - MusicType.Laboratory001);
            return new PrefabDatabase.MusicPrefabEntry
            {
                musicType = music,
                sampleType = Enum.IsDefined(typeof(MusicType), sample) ? sample : music,
                name = music.ToString(),
                prefab = Asset("Disk " + music, () => Ui.Object(music.ToString(), null, typeof(Animator)).GetComponent<Animator>()).gameObject,
                unlock = theme == 0 ? PrefabDatabase.MusicUnlock.Default : PrefabDatabase.MusicUnlock.LevelPackCompleteion,
                unlockedByPack = theme
            };
        }

        public static GameObject CharacterContainer
        {
            // The RectTransform component makes the container a UI element. The property returns
            // its GameObject.
            get { return Asset("Character Container", () => Ui.Object("Character Container", null, typeof(RectTransform)).transform).gameObject; }
        }

        /// <summary>The accessory container: its first child carries the BoundingCalculator.</summary>
        public static GameObject AccessoryContainer
        {
            get
            {
                return Asset("Accessory Container", () =>
                {
                    Transform container = Ui.Object("Accessory Container", null, typeof(RectTransform)).transform;
                    // The container is created empty, so this Transformer is its only child and
                    // therefore its first.
                    Ui.Add<BoundingCalculator>("Transformer", container);
                    return container;
                }).gameObject;
            }
        }

        /// <summary>A music disk of the carousel: the rendered track sits under Render, the lock over it.</summary>
        public static Disk Disk
        {
            get
            {
                return Asset("Disk", () =>
                {
                    Disk disk = Ui.Element<Disk>("Disk", null);
                    disk.render = Ui.Object("Render", disk.transform).transform;
                    // The lock is added after Render. Unity UI draws later siblings on top, which
                    // is why the lock shows over the track.
                    disk.lockObject = Ui.Image("Lock", disk.transform).gameObject;
                    return disk;
                });
            }
        }

        /// <summary>The touch pad at each end of the character list.</summary>
        public static GameObject EdgePad
        {
            get { return Asset("Edge Pad", () => Ui.Element<ScrollListTouchyToEdge>("Edge Pad", null)).gameObject; }
        }

        /// <summary>A row of the file list popup.</summary>
        public static FileListElement FileListElement
        {
            get
            {
                return Asset("File List Element", () =>
                {
                    Button row = Ui.Button("File", null);
                    FileListElement element = row.gameObject.AddComponent<FileListElement>();
                    // The toggle sits on the row's own GameObject and tints yellow when selected,
                    // white otherwise. The name text and the delete button are child elements of
                    // the row.
                    element.toggle = row.gameObject.AddComponent<MyToggle>();
                    element.toggle.selected = Color.yellow;
                    element.toggle.normal = Color.white;
                    element.text = Ui.Text("Name", row.transform);
                    element.deleteButton = Ui.Button("Delete", row.transform);
                    return element;
                });
            }
        }

        #endregion

        #region Level, tiles and machines

        /// <summary>
        /// A tile of the given type: its column model, coloured by type, its bounce, the glow below
        /// its platform, its still base, batched once the level stands, and its landing pad; a
        /// spike's column and glow pulse.
        /// </summary>
        private static Tile Tile(TileType type)
        {
            // One tile is cached per type. Building the PrefabDatabase creates one for every type
            // except None.
            return Asset("Tile " + type, () =>
            {
                Tile tile = Ui.Add<Tile>("Tile " + type);
                // Floor and ceiling spikes are red, Checkpoint is green, End is yellow, and every
                // other type, Start and Basic among them, is white.
                Color color = type == TileType.Spike || type == TileType.CeilingSpike ? Color.red : type == TileType.Checkpoint ? Color.green : type == TileType.End ? Color.yellow : Color.white;
                tile.cylinder = Ui.Model("Cylinder", tile.transform, color).transform;
                // When landed on, the column sinks to -0.15 at 0.2 and returns to rest at 1.
                tile.boingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, -0.15f), new Keyframe(1, 0));
                tile.belowPlatformGlow = Ui.Add<BelowPlatformGlow>("Below Platform Glow", tile.transform);
                // The glow model is a child of the BelowPlatformGlow object and takes the tile's
                // colour.
                MeshRenderer glow = Ui.Model("Glow", tile.belowPlatformGlow.transform, color);
                // The base is scaled to one fifth of its height. It is built by Scenery.Batched
                // with the "Level" argument.
                Scenery.Batched("Base", tile.transform, Scenery.TileBase, "Level").transform.localScale = new Vector3(1, 0.2f, 1);
                Scenery.LandingPad(tile.transform);
                if (type == TileType.Spike || type == TileType.CeilingSpike)
                {
                    SpikeTileGlowEmission pulse = tile.gameObject.AddComponent<SpikeTileGlowEmission>();
                    pulse.spike = tile.cylinder.GetComponent<MeshRenderer>();
                    pulse.glow = glow;
                    // These values are set on sharedMaterial, so they change the material itself
                    // and reach every renderer that uses it. The property name is passed exactly
                    // as written: the spike starts at 1 and its glow at 0.5.
                    pulse.spike.sharedMaterial.SetFloat("_Emmision", 1);
                    glow.sharedMaterial.SetFloat("_Emmision", 0.5f);
                }
                return tile;
            });
        }

        /// <summary>A pickup: its graphics with the material it fades, the particle shown when picked up, its animator.</summary>
        private static Pickup Pickup(string name, Color color)
        {
            return Asset(name, () =>
            {
                Pickup pickup = Ui.Add<Pickup>(name);
                pickup.meshRenderer = Ui.Model("Graphics", pickup.transform, color);
                pickup.pickupGraphics = pickup.meshRenderer.gameObject;
                // The faded material is the renderer's shared material, the same one its colour
                // was set on.
                pickup.coinMaterial = pickup.meshRenderer.sharedMaterial;
                pickup.pickupParticle = Ui.Particles("Particle", pickup.transform).gameObject;
                pickup.animator = pickup.gameObject.AddComponent<Animator>();
                // The quality check is tagged as the coin animation for every pickup built here,
                // including "Point".
                Scenery.AnimatorCheck(pickup.gameObject, QualityCheckAnimator.AnimatorEnum.coinAnimation);
                return pickup;
            });
        }

        /// <summary>A spike's glow: the child it turns toward the camera carries the renderer it fades.</summary>
        private static SpikeGlow SpikeGlow(string name)
        {
            return Asset(name, () =>
            {
                SpikeGlow glow = Ui.Add<SpikeGlow>(name);
                // The red glow model is the only child, so it is the child the summary refers to.
                Ui.Model("Glow", glow.transform, Color.red);
                return glow;
            });
        }

        /// <summary>A spline prefab of the Splines folder: its control points in order.</summary>
        private static Object Spline(string name, params Vector3[] points)
        {
            GameObject go = Ui.Object(name, null, typeof(CurvySpline));
            go.AddComponent<GameSpline>();
            // Control points are added as children named CP0, CP1 and so on, in array order, at
            // local positions under the spline root. Curve_endless_start, for example, gets CP0 at
            // x 0, CP1 at x 3 and CP2 at x 6.
            for (int i = 0; i < points.Length; i++)
            {
                Ui.Add<CurvySplineSegment>("CP" + i, go.transform).transform.localPosition = points[i];
            }
            return go;
        }

        /// <summary>The scenery manager: the ground it lays along the track, one piece a tile.</summary>
        private static Object EnvironmentManagerPrefab()
        {
            EnvironmentManager manager = Ui.Add<EnvironmentManager>("Environment Manager");
            // The ground piece is a grey model, cached once and shared by every Environment
            // Manager this builder makes.
            manager.groundPrefab = Asset("Ground", () => Ui.Model("Ground", null, new Color(0.5f, 0.5f, 0.5f, 1)).transform).gameObject;
            return manager.gameObject;
        }

        /// <summary>The level: the roots of the tiles that stand still and of those that move or grow.</summary>
        public static Level Level
        {
            get
            {
                return Asset("Level", () =>
                {
                    Level level = Ui.Add<Level>("Level");
                    level.staticTileRoot = Ui.Object("Static Tiles", level.transform).transform;
                    level.dynamicTileRoot = Ui.Object("Dynamic Tiles", level.transform).transform;
                    // Six types are listed as static: Basic, Start, End, both spikes and
                    // Checkpoint.
                    level.staticTileTypes = new[] { TileType.Basic, TileType.Start, TileType.End, TileType.Spike, TileType.CeilingSpike, TileType.Checkpoint };
                    return level;
                });
            }
        }

        /// <summary>
        /// The machine that brings the ball in at the start and takes it at the end. Its clips' events
        /// splash and drop the ball when it comes in full, and suck the ball in when it comes in empty;
        /// a skip of the intro enters a state with none.
        /// </summary>
        public static StartMachine StartMachine
        {
            get
            {
                return Asset("Start Machine", () =>
                {
                    StartMachine machine = Ui.Model("Start Machine", null, new Color(0.5f, 0.5f, 0.5f, 1)).gameObject.AddComponent<StartMachine>();
                    machine.animator = machine.gameObject.AddComponent<Animator>();
                    // The "full" clip lasts 5. RotateShootPS fires at 4 and GameControllerDropBall
                    // fires at 5, at the clip's very end. "empty" lasts 7: Suckin fires at 1,
                    // BallSuckin at 1.5 and StopSuckin at 7. "skipIntro" has length 0 and no
                    // events.
                    machine.animator.AddClip("full", 5, ("RotateShootPS", 4), ("GameControllerDropBall", 5));
                    machine.animator.AddClip("skipIntro", 0);
                    machine.animator.AddClip("empty", 7, ("Suckin", 1), ("BallSuckin", 1.5f), ("StopSuckin", 7));
                    machine.splashParticle = Ui.Particles("Splash", machine.transform);
                    machine.suckInParticle = Ui.Particles("Suck In", machine.transform);
                    machine.spawnPoint = Ui.Object("Spawn Point", machine.transform).transform;
                    // The ball spawns one unit above the machine's origin.
                    machine.spawnPoint.localPosition = new Vector3(0, 1, 0);
                    return machine;
                });
            }
        }

        public static EndlessController EndlessController
        {
            get { return Asset("Endless Controller", () => Ui.Add<EndlessController>("Endless Controller")); }
        }

        public static TutorialController TutorialController
        {
            get { return Asset("Tutorial Controller", () => Ui.Add<TutorialController>("Tutorial Controller")); }
        }

        public static QualityManager QualityManager
        {
            // The manager is built by InitScene and then cached here under this name.
            get { return Asset("Quality Manager", () => InitScene.QualityManager()); }
        }

        #endregion

        #region Databases

        public static GameObject ConfigDatabase
        {
            get
            {
                return Asset("Config Database", () =>
                {
                    ConfigDatabase config = Ui.Add<ConfigDatabase>("Config Database");
                    // The prices: a character from the slot machine costs 500, and a checkpoint
                    // costs 10, 20 or 30, with 10 as the default.
                    config.slotmachineConfig.characterCost = 500;
                    config.checkpointConfig.defaultCost = 10;
                    config.checkpointConfig.checkpointCosts = new[] { 10, 20, 30 };
                    config.dailyCoinsConfig = new global::ConfigDatabase.DailyCoinsConfig { easyCoins = 50, mediumCoins = 100, hardCoins = 200 };
                    config.dailyDifficultyTileConfig = new global::ConfigDatabase.DailyDifficultyTileConfig { easyTiles = 100, mediumTiles = 150, hardTiles = 200 };
                    // Three completions are needed at easy and three at medium, set through the
                    // fields of this nested object.
                    config.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfEasy = 3;
                    config.dailyNumberOfCompletionNeededToUnlockNextDifficulty.noOfMedium = 3;
                    config.watchAdConfig = new global::ConfigDatabase.WatchAdConfig
                    {
                        // Five ads a day. The reward chances, 70 for coins and 30 for diamonds,
                        // add up to 100. The remaining numbers are stored as given.
                        dailyCount = 5,
                        adRewards = new[]
                        {
                            new global::ConfigDatabase.AdReward { chance = 70, type = global::ConfigDatabase.AdRewardType.COINS, reward = 100 },
                            new global::ConfigDatabase.AdReward { chance = 30, type = global::ConfigDatabase.AdRewardType.DIAMOND, reward = 5 }
                        },
                        rareDiamondsReward = 10,
                        rareWaitTime = 3000,
                        rareWatchTime = 600,
                        forceCountMin = 3,
                        forceTimeSpan = 10
                    };
                    return config;
                }).gameObject;
            }
        }

        /// <summary>The None entries come first: the lookups fall back to entry 0.</summary>
        public static GameObject AccesoriesDatabase
        {
            get
            {
                return Asset("Accesories Database", () =>
                {
                    AccesoriesDatabase database = Ui.Add<AccesoriesDatabase>("Accesories Database");
                    // The select index i gives rarity by position. Since None is the first enum
                    // value, it takes index 0 and is passed as free. Every hat sinks 0.1 into the
                    // head.
                    database.hatAccesoryEntries = Enum.GetValues(typeof(HatId)).Cast<HatId>().Select((id, i) => new AccesoriesDatabase.HatAccesoryPrefabEntry
                    {
                        name = id.ToString(),
                        id = id,
                        pref = id.ToString(),
                        sinkToHeadValue = 0.1f,
                        rarity = (Rarity)(i % 3),
                        unlockedBy = AccessoryPrice(id == HatId.None, (Rarity)(i % 3))
                    }).ToArray();
                    // The only face entry is None, which is free.
                    database.faceAccesoryEntries = new[] { new AccesoriesDatabase.FaceAccesoryPrefabEntry { name = "None", id = FaceId.None, unlockedBy = AccessoryPrice(true, Rarity.Common) } };
                    database.handAccesoryEntries = Enum.GetValues(typeof(HandId)).Cast<HandId>().Select((id, i) => new AccesoriesDatabase.HandAccesoryPrefabEntry
                    {
                        name = id.ToString(),
                        id = id,
                        prefLeftHand = id + "_L",
                        prefRightHand = id + "_R",
                        rarity = (Rarity)(i % 3),
                        unlockedBy = AccessoryPrice(id == HandId.None, (Rarity)(i % 3))
                    }).ToArray();
                    return database;
                }).gameObject;
            }
        }

        private static List<AccesoriesDatabase.UnlockedBy> AccessoryPrice(bool free, Rarity rarity)
        {
            // Common costs 100 coins and every other rarity 300. Being free overrides rarity.
            // Legendary is paid in diamonds instead, at 30. Worked case: a non-free Rare ends up
            // at 300 coins.
            var price = new AccesoriesDatabase.UnlockedBy { unlock = UnlockType.Coin, coinValue = rarity == Rarity.Common ? 100 : 300 };
            if (free) price = new AccesoriesDatabase.UnlockedBy { unlock = UnlockType.UnlockedByDefault };
            else if (rarity == Rarity.Legendary) price = new AccesoriesDatabase.UnlockedBy { unlock = UnlockType.Diamond, coinValue = 30 };
            return new List<AccesoriesDatabase.UnlockedBy> { price };
        }

        /// <summary>
        /// The endless and daily difficulty settings and the segment files (level files named
        /// endless_&lt;difficulty&gt;_&lt;n&gt;) of each difficulty, all of them in the debug list.
        /// </summary>
        public static GameObject SegmentDatabase
        {
            get
            {
                return Asset("Segment Database", () =>
                {
                    SegmentDatabase database = Ui.Add<SegmentDatabase>("Segment Database");
                    // Very easy has two files, endless_very_easy_1 and endless_very_easy_2. Each
                    // other difficulty has a single _1 file.
                    database.veryEasySegments.AddRange(Segments("very_easy", 2));
                    database.easySegments.AddRange(Segments("easy", 1));
                    database.meduimSegments.AddRange(Segments("medium", 1));
                    database.hardSegments.AddRange(Segments("hard", 1));
                    database.veryHardSegments.AddRange(Segments("very_hard", 1));
                    // The full list is assembled from very easy to very hard, in that order.
                    foreach (var list in new[] { database.veryEasySegments, database.easySegments, database.meduimSegments, database.hardSegments, database.veryHardSegments })
                    {
                        database.segments.AddRange(list);
                    }
                    // Difficulty rises linearly from 0 to 1 over 0 to 500 on the curve's axis.
                    database.difficultyCurves.Add(new DifficultyCurve { curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(500, 1)), difficulty = 0.5f });
                    database.noiseEntries.Add(new NoiseEntry { amplitude = 0.1f, frequency = 0.05f });
                    // Each row holds the chances at one point of the curve and sums to 1. At 0 the
                    // chances are 0.5 very easy, 0.4 easy and 0.1 medium. At 1 they are 0 very
                    // easy, 0.1 easy, 0.3 medium, 0.4 hard and 0.2 very hard.
                    database.weightEntries.Add(Weight(0f, 0.5f, 0.4f, 0.1f, 0f, 0f));
                    database.weightEntries.Add(Weight(0.5f, 0.1f, 0.3f, 0.4f, 0.2f, 0f));
                    database.weightEntries.Add(Weight(1f, 0f, 0.1f, 0.3f, 0.4f, 0.2f));
                    // The daily rows are the same as the endless rows.
                    database.dailyWeightEntries.Add(Weight(0f, 0.5f, 0.4f, 0.1f, 0f, 0f));
                    database.dailyWeightEntries.Add(Weight(0.5f, 0.1f, 0.3f, 0.4f, 0.2f, 0f));
                    database.dailyWeightEntries.Add(Weight(1f, 0f, 0.1f, 0.3f, 0.4f, 0.2f));
                    return database;
                }).gameObject;
            }
        }

        private static IEnumerable<Segment> Segments(string difficulty, int count)
        {
            // Numbering starts at 1, so a count of 2 yields _1 and _2. The query is lazy and runs
            // when AddRange enumerates it.
            return Enumerable.Range(1, count).Select(n => new Segment { name = "endless_" + difficulty + "_" + n });
        }

        /// <summary>The chances of each difficulty, from very easy to very hard, at a point of the curve.</summary>
        private static Weight Weight(float difficulty, params float[] weights)
        {
            return new Weight
            {
                difficulty = difficulty,
                weights = weights.Select((w, i) => new WeightForDifficulty { difficulty = (Difficulty)i, weight = w }).ToList()
            };
        }

        public static GameObject ColorDatabase
        {
            get
            {
                return Asset("Color Database", () =>
                {
                    ColorDatabase colors = Ui.Add<ColorDatabase>("Color Database");
                    colors.easyDiffColor = new Color(0.3f, 0.85f, 0.35f, 1);
                    colors.mediumDiffColor = new Color(0.95f, 0.75f, 0.2f, 1);
                    colors.hardDiffColor = new Color(0.9f, 0.25f, 0.25f, 1);
                    return colors;
                }).gameObject;
            }
        }

        public static GameObject BeatController
        {
            get { return Asset("Beat Controller", () => Ui.Add<BeatController>("Beat Controller")).gameObject; }
        }

        public static GameObject AudioListenerManager
        {
            get { return Asset("Audio Listener", () => Ui.Add<AudioListenerManager>("Audio Listener")).gameObject; }
        }

        /// <summary>The audio player: the events, the sources it plays through and the audio database it brings.</summary>
        public static GameObject AudioEvents
        {
            get
            {
                return Asset("Audio Events", () =>
                {
                    AudioEvents events = Ui.Add<AudioEvents>("Audio Events");
                    // The source manager and the character sounds manager are components on the
                    // same GameObject as the events.
                    events.player = events.gameObject.AddComponent<NativeSourceManager>();
                    events.characterSoundsManager = events.gameObject.AddComponent<CharacterSoundsManager>();
                    events.characterSoundsManager.characterSoundsList = Enum.GetValues(typeof(CharacterId)).Cast<CharacterId>().Select(CharacterSounds).ToArray();
                    // The audio database is built afresh each time this builder runs, but the
                    // builder runs only once per cache name.
                    events.audioDatabasePrefab = AudioDatabasePrefab();
                    return events;
                }).gameObject;
            }
        }

        /// <summary>
        /// A character's jump sounds: the jumps over in turn, and four groups of jumps up, one
        /// group chosen for a run of jumps up.
        /// </summary>
        private static CharacterSounds CharacterSounds(CharacterId id)
        {
            var sounds = new List<CharacterSound> { JumpSounds(BallActionType.JumpForward, "JumpOver") };
            // Each character of "ABCD" makes one group, with prefixes JumpUpA through JumpUpD.
            sounds.AddRange("ABCD".Select(group => JumpSounds(BallActionType.JumpUp, "JumpUp" + group)));
            return new CharacterSounds { characterID = id, characterSoundList = sounds.ToArray() };
        }

        /// <summary>The sounds whose names start with the prefix, at their own pitch.</summary>
        private static CharacterSound JumpSounds(BallActionType action, string prefix)
        {
            return new CharacterSound
            {
                eventType = action,
                playMode = SoundPlayMode.Normal,
                sound = Ids<SoundType>().Where(sound => sound.ToString().StartsWith(prefix)).ToArray(),
                pitchList = new float[0]
            };
        }

        /// <summary>
        /// An entry for every track, sound and voice: the menu tracks and the environment sounds
        /// loop, the rest play once; the things around the track sound in 3D at random pitches. A
        /// recorded voice stands for a sound: the death, the ball's reveal, the jumps over in turn.
        /// </summary>
        private static AudioDatabase AudioDatabasePrefab()
        {
            AudioDatabase database = Ui.Add<AudioDatabase>("Audio Database");
            database.soundDistanceScale = 1;
            // Volume falls linearly from 1 at distance 0 to 0 at distance 1.
            database.fallOffCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            // Every mixer channel is listed once, at full volume.
            database.Mixer = Enum.GetValues(typeof(AudioDatabase.MixerChannelTypes)).Cast<AudioDatabase.MixerChannelTypes>()
                .Select(channel => new AudioDatabase.MixerChannel { mixerChannelTypes = channel, volume = 1 }).ToList();
            database.musicEntrties = Enum.GetValues(typeof(MusicType)).Cast<MusicType>().Select(music => new AudioDatabase.MusicEntry
            {
                type = music,
                audioClip = Ui.Clip(music.ToString(), music <= MusicType.Menu002 ? 60 : music >= MusicType.Sample_Laboratory001 ? 20 : 180),
                audioSourceData = new AudioDatabase.NativeAudioSourceData { loop = music <= MusicType.Menu002, mixerChannel = AudioDatabase.MixerChannelTypes.Music }
            }).ToArray();
            database.soundEntrties = Ids<SoundType>().Select(sound => new AudioDatabase.SoundEntry
            {
                type = sound,
                audioClip = Ui.Clip(sound.ToString(), sound >= SoundType.LaborEnvironmentLoop ? 10 : 1),
                androidSoundName = sound.ToString(),
                randomPitch = sound >= SoundType.Bubble01,
                audioSourceData = new AudioDatabase.NativeAudioSourceData
                {
                    loop = sound >= SoundType.LaborEnvironmentLoop,
                    _3DSound = sound >= SoundType.Bubble01,
                    mixerChannel = sound >= SoundType.Bubble01 ? AudioDatabase.MixerChannelTypes.Environment : AudioDatabase.MixerChannelTypes.Character
                }
            }).ToArray();
            database.voiceEntrties = Enum.GetValues(typeof(VoiceType)).Cast<VoiceType>().Select(voice => new AudioDatabase.VoiceEntry
            {
                type = voice,
                name = voice == VoiceType.BallKilled ? VoiceName.BallKilled : voice == VoiceType.BallBorn ? VoiceName.BallBorn : VoiceName.BallJump,
                eqvivalentSoundType = voice == VoiceType.BallKilled ? SoundType.Game_Die : voice == VoiceType.BallBorn ? SoundType.Game_Blob_Reveal : SoundType.JumpOver01 + (voice - VoiceType.Jump001),
                clipSize = 5,
                minPitch = 0.9f,
                maxPitch = 1.1f
            }).ToArray();
            return database;
        }

        private static Object SatiricCommentDatabasePrefab()
        {
            SatiricCommentDatabase database = Ui.Add<SatiricCommentDatabase>("SatiricCommentDatabase");
            // Each comment kind is a key with a count of 2.
            database.normalStageFinished = new SatiricCommentDatabase.Entry { key = "Satiric.NormalStageFinished", count = 2 };
            database.dailyStageFinished = new SatiricCommentDatabase.Entry { key = "Satiric.DailyStageFinished", count = 2 };
            database.diedOnNormalStage = new SatiricCommentDatabase.Entry { key = "Satiric.DiedOnNormalStage", count = 2 };
            database.diedOnDailyStage = new SatiricCommentDatabase.Entry { key = "Satiric.DiedOnDailyStage", count = 2 };
            database.continueFromCheckpoint = new SatiricCommentDatabase.Entry { key = "Satiric.ContinueFromCheckpoint", count = 2 };
            return database.gameObject;
        }

        #endregion

        #region Level editor

        /// <summary>
        /// A tile of the editor's 2D grid: its square, coloured by type, and the caption shown only
        /// in the editor (the type, a palette entry's name, a growing tile's height).
        /// </summary>
        public static Tile Tile2D(TileType type)
        {
            return Asset("2D " + type, () =>
            {
                Tile tile = Ui.Add<Tile>("2D " + type);
                // The colour rule is the same as the 3D tile's, so a type looks the same in both
                // views.
                Color color = type == TileType.Spike || type == TileType.CeilingSpike ? Color.red : type == TileType.Checkpoint ? Color.green : type == TileType.End ? Color.yellow : Color.white;
                Ui.Model("Square", tile.transform, color);
                // The caption shows the type's name when built. It is the only object listed as
                // shown only in the editor.
                tile.onlyInEditor = new[] { Ui.Text("Caption", tile.transform, type.ToString()).gameObject };
                return tile;
            });
        }

        /// <summary>A pickup's mark on the 2D grid.</summary>
        public static Pickup Pickup2D(PickupType type)
        {
            // Coin gets gold and every other type gets the point colour. The "2D " prefix keeps
            // these separate from the game's cached pickups.
            return Pickup("2D " + type, type == PickupType.Coin ? new Color(1f, 0.85f, 0.2f, 1) : new Color(0.4f, 0.8f, 1f, 1));
        }

        /// <summary>The frame drawn over a selected cell of the 2D grid.</summary>
        public static GameObject SelectionMark
        {
            get { return Asset("Selection Mark", () => Ui.Model("Selection Mark", null, Color.cyan).transform).gameObject; }
        }

        /// <summary>The number on a palette entry.</summary>
        public static Text IndexText
        {
            get { return Asset("Index", () => Ui.Text("Index", null)); }
        }

        /// <summary>An editor button's tooltip: its first child shows the keys of the button's action.</summary>
        public static GameObject Tooltip
        {
            get
            {
                return Asset("Tooltip", () =>
                {
                    Image tooltip = Ui.Image("Tooltip", null);
                    // The Keys text is the tooltip's only child, so it is the first child.
                    Ui.Text("Keys", tooltip.transform);
                    return tooltip;
                }).gameObject;
            }
        }

        /// <summary>A row of the key bindings popup: the action, its keys, its extra data and its mouse input.</summary>
        public static ShortcutListElement ShortcutListElement
        {
            get
            {
                return Asset("Shortcut List Element", () =>
                {
                    Button row = Ui.Button("Shortcut", null);
                    ShortcutListElement element = row.gameObject.AddComponent<ShortcutListElement>();
                    // The row has four parts: action text, key text, an input field for extra data
                    // and a dropdown for mouse input.
                    element.text = Ui.Text("Action", row.transform);
                    element.keyText = Ui.Text("Keys", row.transform);
                    element.otherData = Ui.Element<InputField>("Other Data", row.transform);
                    element.unityInputDropdown = Ui.Element<Dropdown>("Mouse Input", row.transform);
                    return element;
                });
            }
        }

        #endregion

        /// <summary>The scenery prefabs the editor's theme configs name: a bush, a rock and a tree a theme.</summary>
        public static IEnumerable<string> EnvironmentItems
        {
            // Every ThemeId contributes three names in the order bush, rock, tree. Laboratory, for
            // example, gives Laboratory_Bush, Laboratory_Rock and Laboratory_Tree.
            get { return Enum.GetValues(typeof(ThemeId)).Cast<ThemeId>().SelectMany(theme => new[] { theme + "_Bush", theme + "_Rock", theme + "_Tree" }); }
        }

        /// <summary>A blank scenery prefab, its footprint radius one unit, with its animator and the animator's quality check.</summary>
        private static Object EnvironmentItem(string name)
        {
            GameObject item = Ui.Model(name, null, new Color(0.3f, 0.6f, 0.3f, 1)).gameObject;
            item.AddComponent<Animator>();
            Scenery.AnimatorCheck(item, QualityCheckAnimator.AnimatorEnum.environmentPrefabsAnimations);
            // The EnvironmentItem component is added last, and its GameObject is returned, the
            // same object the animator check was run on.
            return item.AddComponent<EnvironmentItem>().gameObject;
        }
    }
}
