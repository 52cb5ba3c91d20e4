/*
 * The scenery the scenes and prefabs carry, with blank placeholder art: a box mesh for what is
 * batched into combined meshes, the BatchConfig asset, the quality switches on particles,
 * animators and the world map's environment, the cameras' post-render effects and the
 * decorations placed on them, the tiles' landing pads, the character list's blurred view and the
 * game's moving decorations.
 */
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenery
    {
        private static Mesh box;
        private static Material tileBase;

        /// <summary>A unit box centred on its origin: four vertices a face with their normals and uvs.</summary>
        public static Mesh Box
        {
            get
            {
                if (box != null) return box;
                var vertices = new List<Vector3>();
                var normals = new List<Vector3>();
                var uvs = new List<Vector2>();
                var triangles = new List<int>();
                foreach (Vector3 n in new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, -Vector3.forward })
                {
                    // Two axes across the face, so that its corners wind clockwise seen from outside.
                    Vector3 u = n.y != 0 ? Vector3.right : Vector3.up;
                    Vector3 v = Vector3.Cross(n, u);
                    int start = vertices.Count;
                    foreach (Vector2 c in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) })
                    {
                        vertices.Add(n * 0.5f + u * (c.x * 0.5f) + v * (c.y * 0.5f));
                        normals.Add(n);
                        uvs.Add(new Vector2((c.x + 1) / 2, (c.y + 1) / 2));
                    }
                    triangles.AddRange(new[] { start, start + 1, start + 2, start, start + 2, start + 3 });
                }
                box = new Mesh { name = "Box", vertices = vertices.ToArray(), normals = normals.ToArray(), uv = uvs.ToArray(), triangles = triangles.ToArray() };
                return box;
            }
        }

        /// <summary>The material every tile's base shares, so that the bases batch together.</summary>
        public static Material TileBase
        {
            get { return tileBase ?? (tileBase = new Material(Shader.Find("Tile Base")) { name = "Tile Base" }); }
        }

        /// <summary>A still box that batches into its tag's combined meshes.</summary>
        public static Batchable Batched(string name, Transform parent, Material material, string tag)
        {
            GameObject go = Ui.Object(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshFilter>().sharedMesh = Box;
            go.GetComponent<MeshRenderer>().sharedMaterial = material;
            Batchable batchable = go.AddComponent<Batchable>();
            batchable.batchingTag = tag;
            return batchable;
        }

        /// <summary>The batching grids: the level's tiles in wide cells, anything else in the default.</summary>
        public static Object BatchConfigAsset()
        {
            var config = new BatchConfig
            {
                name = "BatchConfig",
                defaultConfig = new BatchConfig.Config { name = "", width = 40, height = 20, angle = 30 },
                config = new List<BatchConfig.Config> { new BatchConfig.Config { name = "Level", width = 60, height = 20, angle = 0 } }
            };
            return config;
        }

        /// <summary>A particle system under a holder whose quality check shows or hides it.</summary>
        public static QualityCheckParticles Particles(string name, Transform parent, QualityCheckParticles.ParticleEnum type)
        {
            QualityCheckParticles check = Ui.Add<QualityCheckParticles>(name, parent);
            check.particleType = type;
            Ui.Particles("Particle System", check.transform);
            return check;
        }

        /// <summary>A particle system whose own quality check shows or hides it.</summary>
        public static ParticleSystem CheckedParticles(string name, Transform parent, QualityCheckParticles.ParticleEnum type)
        {
            ParticleSystem particles = Ui.Particles(name, parent);
            particles.gameObject.AddComponent<QualityCheckParticles>().particleType = type;
            return particles;
        }

        /// <summary>The quality check of an animator on the object or below it.</summary>
        public static QualityCheckAnimator AnimatorCheck(GameObject go, QualityCheckAnimator.AnimatorEnum type)
        {
            QualityCheckAnimator check = go.AddComponent<QualityCheckAnimator>();
            check.animatorType = type;
            return check;
        }

        /// <summary>The menu's top, bottom and shine particles and its animated logo.</summary>
        public static void MenuDecorations(Transform panel)
        {
            Particles("Top Particles", panel, QualityCheckParticles.ParticleEnum.mainMenuTopBottomAndShineParticles);
            Particles("Bottom Particles", panel, QualityCheckParticles.ParticleEnum.mainMenuTopBottomAndShineParticles);
            Particles("Shine", panel, QualityCheckParticles.ParticleEnum.mainMenuTopBottomAndShineParticles);
            AnimatorCheck(Ui.Animator("Logo", panel).gameObject, QualityCheckAnimator.AnimatorEnum.mainMenuAnimations);
        }

        /// <summary>The props before the menu camera, each given one of the menu's materials at random.</summary>
        public static void MenuProps()
        {
            GameObject holder = Ui.Object("Menu Props");
            holder.SetActive(false);
            Random_Color props = holder.AddComponent<Random_Color>();
            foreach (string name in new[] { "Crate", "Barrel", "Lamp" })
            {
                props.meshes.Add(Ui.Model(name, props.transform, Color.white));
            }
            foreach (Color color in new[] { new Color(0.9f, 0.4f, 0.4f, 1), new Color(0.4f, 0.7f, 0.9f, 1), new Color(0.5f, 0.85f, 0.45f, 1) })
            {
                props.materials.Add(new Material(Shader.Find("Prop")) { color = color });
            }
            holder.SetActive(true);
        }

        /// <summary>A camera's post-render effect: its overlay, colour, fog and light values and its fog for each quality.</summary>
        public static PostRenderEffect Effect(Camera camera, Color ambient, float fogEnd)
        {
            PostRenderEffect effect = camera.gameObject.AddComponent<PostRenderEffect>();
            effect.effectParams.animType = AnimType.step;
            effect.effectParams.texSegmentsX = 4;
            effect.effectParams.texSegmentsY = 2;
            Ui.Set(effect, "ambientColor", ambient);
            Ui.Set(effect, "fogStart", 2f);
            Ui.Set(effect, "fogEnd", 12f);
            Ui.Set(effect, "FogCamStart", fogEnd / 2);
            Ui.Set(effect, "FogCamEnd", fogEnd);
            Ui.Set(effect, "FogCamStartLow", fogEnd / 4);
            Ui.Set(effect, "FogCamEndLow", fogEnd / 2);
            Ui.Set(effect, "FogCamStartMedium", fogEnd / 3);
            Ui.Set(effect, "FogCamEndMedium", fogEnd * 3 / 4);
            Ui.Set(effect, "FogCamStartHigh", fogEnd / 2);
            Ui.Set(effect, "FogCamEndHigh", fogEnd);
            return effect;
        }

        /// <summary>
        /// The world map's scenery, one prefab a level of detail: its still rocks (batched) under
        /// "Static", its particles and, from the middle level up, a chance of an extra effect.
        /// </summary>
        public static void WorldMapEnvironment(Transform parent)
        {
            QualityCheckEnvironmentLOD lod = Ui.Add<QualityCheckEnvironmentLOD>("Environment", parent);
            GameObject rock = Engine.CreateAsset(() => Batched("Rock", null, new Material(Shader.Find("Rock")) { name = "Rock" }, "World Map").gameObject);
            GameObject effect = Engine.CreateAsset(() => Ui.Particles("Fireflies", null).gameObject);
            for (int level = 0; level < 3; level++)
            {
                int rocks = 8 - level * 3;
                lod.worldmapEnvLODLevels.Add(Engine.CreateAsset(() =>
                {
                    GameObject env = Ui.Object("Environment LOD " + level);
                    Transform still = Ui.Object("Static", env.transform).transform;
                    for (int i = 0; i < rocks; i++)
                    {
                        RockInitaliazer spot = Ui.Add<RockInitaliazer>("Rock Spot " + i, still);
                        spot.rocks = new[] { rock };
                        spot.transform.localPosition = new Vector3(i * 2.5f, 0, 4);
                    }
                    Particles("Particles", env.transform, QualityCheckParticles.ParticleEnum.environmentPrefabParticles);
                    RandomEnvEffectInit extra = Ui.Add<RandomEnvEffectInit>("Effect Spot", env.transform);
                    extra.effects = new[] { effect };
                    return env;
                }));
            }
        }

        /// <summary>
        /// A tile's landing pad: a trigger on the tile's top, its animator told when the ball lands
        /// on it and jumps off, and its dust.
        /// </summary>
        public static OnTriggerAnim LandingPad(Transform tile)
        {
            OnTriggerAnim pad = Ui.Add<OnTriggerAnim>("Pad", tile);
            pad.transform.localScale = new Vector3(0.5f, 0.2f, 0.5f);
            pad.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            pad.animator = pad.gameObject.AddComponent<Animator>();
            pad.particle = CheckedParticles("Dust", pad.transform, QualityCheckParticles.ParticleEnum.platformParticles);
            return pad;
        }

        /// <summary>The ball's body for the landing pads: a small collider on a Rigidbody.</summary>
        public static void BallBody(GameObject ball)
        {
            ball.AddComponent<Rigidbody>();
            Ui.Add<SphereCollider>("Collider", ball.transform).transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }

        /// <summary>
        /// A list shown through a camera: the camera renders into the view's texture and blurs it
        /// while the quality shows blur.
        /// </summary>
        public static curvedListStuff CurvedList(string name, Transform parent)
        {
            curvedListStuff view = Ui.Element<RawImage>(name, parent).gameObject.AddComponent<curvedListStuff>();
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 400);
            view.camera = Ui.Add<Camera>(name + " Camera");
            view.camera.gameObject.AddComponent<CurvedListRawImage>().material = new Material(Shader.Find("Curved List Blur")) { name = "Curved List Blur" };
            view.camera.gameObject.AddComponent<QualityCheckBlur>();
            return view;
        }

        /// <summary>
        /// The game's moving decorations around the track: shapes drifting out of a ring, flyers
        /// on free paths, floors gliding along a path, and a lamp set on its spot.
        /// </summary>
        public static void Decorations(Transform parent)
        {
            PsychoObjectSpawner drift = Ui.Add<PsychoObjectSpawner>("Drifting Shapes", parent);
            drift.poolObjects = new[]
            {
                new PsychoPoolObjects { prefabs = Engine.CreateAsset(() => Ui.Model("Shape Cube", null, new Color(0.6f, 0.4f, 0.9f, 1)).gameObject), randomWeight = 2 },
                new PsychoPoolObjects { prefabs = Engine.CreateAsset(() => Ui.Model("Shape Ring", null, new Color(0.4f, 0.9f, 0.8f, 1)).gameObject), randomWeight = 1 }
            };

            MoveCurvyController flyers = Ui.Add<MoveCurvyController>("Flyers", parent);
            for (int i = 0; i < 2; i++)
            {
                flyers.splines.Add(Path("Flyer Path " + i, flyers.transform, new Vector3(-20, 6 + i * 3, 12), new Vector3(0, 8 + i * 3, 16), new Vector3(20, 6 + i * 3, 12)));
                SplineController flyer = Ui.Add<SplineController>("Flyer " + i, flyers.transform);
                Ui.Model("Body", flyer.transform, Color.white).gameObject.AddComponent<Animator>();
                flyers.curvyControllers.Add(flyer);
            }

            MoveOnCurvySpline floors = Ui.Add<MoveOnCurvySpline>("Moving Floors", parent);
            floors.speed = 0.25f;
            floors.gapObjects = 0.1f;
            floors.splines = new List<CurvySpline> { Path("Floor Path", floors.transform, new Vector3(-10, -3, 6), new Vector3(0, -2, 8), new Vector3(10, -3, 6)) };
            floors.objectsToMove = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                floors.objectsToMove.Add(Ui.Model("Floor " + i, floors.transform, new Color(0.5f, 0.5f, 0.6f, 1)).gameObject);
            }

            ObjectSpawner lamp = Ui.Add<ObjectSpawner>("Lamp Spot", parent);
            lamp.prefabToInstantiate = Engine.CreateAsset(() => Ui.Model("Lamp", null, new Color(1f, 0.9f, 0.6f, 1)).gameObject);
            lamp.localPosition = new Vector3(0, 2, 10);
            lamp.localScale = new Vector3(1, 3, 1);
        }

        /// <summary>A spline through the given points, relative to its parent.</summary>
        private static CurvySpline Path(string name, Transform parent, params Vector3[] points)
        {
            CurvySpline spline = Ui.Add<CurvySpline>(name, parent);
            for (int i = 0; i < points.Length; i++)
            {
                Ui.Add<CurvySplineSegment>("CP" + i, spline.transform).transform.localPosition = points[i];
            }
            return spline;
        }
    }
}
