/*
 * Test bodies of the decorations placed on the scenes and prefabs: the tiles' landing pads told
 * by their triggers when the ball lands and jumps off, the character list's blur following the
 * quality, and the game's drifting shapes, flyers, moving floors and lamp.
 */
using System.Linq;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>The first pad after the start's that the ball lands on: "Land" and 15 to 29 dust particles, then "Jump" as it leaves.</summary>
        public static void LandingPadsOnTheTiles()
        {
            Session session = Stage(2);
            OnTriggerAnim[] pads = Object.FindObjectsOfType<OnTriggerAnim>();
            Assert.Equal(Object.FindObjectsOfType<Tile>().Count(tile => tile.transform.Find("Pad") != null), pads.Length);
            session.Go();
            OnTriggerAnim landed = null;
            while (landed == null)
            {
                session.Frames(1);
                landed = pads.FirstOrDefault(pad => pad.transform.parent.position.x > 0.5f && pad.animator.IsTriggerSet("Land"));
            }
            Assert.InRange(landed.particle.particleCount, 15, 29);
            Assert.False(landed.animator.IsTriggerSet("Jump"));
            Assert.All(pads.Where(pad => pad.transform.position.x > landed.transform.position.x + 0.5f), pad => Assert.False(pad.animator.IsTriggerSet("Land")));
            session.Wait(0.3f);
            Assert.True(landed.animator.IsTriggerSet("Jump"));
        }

        /// <summary>The character list's view renders its camera into a texture of its size, blurred as each preset says.</summary>
        public static void CharacterListBlurFollowsTheQuality()
        {
            Session session = Menu();
            session.Type("click Characters", "wait 1");
            curvedListStuff view = Object.FindObjectOfType<curvedListStuff>();
            var texture = (RenderTexture)view.GetComponent<UnityEngine.UI.RawImage>().texture;
            Assert.Same(texture, view.camera.targetTexture);
            Assert.Equal(800, texture.width);
            foreach (QualityPreset preset in new[] { QualityPreset.Low, QualityPreset.Medium, QualityPreset.High })
            {
                QualityManager.Instance.SetQuality(preset);
                session.Frames(1);
                Assert.Equal(QualityManager.Instance.GetQuality().showBlur, view.camera.GetComponent<CurvedListRawImage>().needToBlur);
            }
            Assert.False(QualityManager.Instance.lowPreset.showBlur);
            Assert.True(QualityManager.Instance.highPreset.showBlur);
        }

        /// <summary>Twenty shapes at the start, one more every one to two seconds, each drifting and spinning.</summary>
        public static void DriftingShapes()
        {
            Session session = Stage(2);
            PsychoPooledObject[] shapes = Object.FindObjectsOfType<PsychoPooledObject>();
            Assert.InRange(shapes.Length, 22, 24);
            Vector3 before = shapes[0].transform.position;
            session.Frames(1);
            Assert.NotEqual(before, shapes[0].transform.position);
        }

        /// <summary>A flyer shown on a free path, moving along it; none on a path another uses.</summary>
        public static void FlyersOnTheirPaths()
        {
            Session session = Stage(2);
            session.Wait(1);
            SplineController[] flying = Object.FindObjectsOfType<SplineController>().Where(flyer => flyer.transform.GetChild(0).gameObject.activeSelf).ToArray();
            Assert.NotEmpty(flying);
            Assert.Equal(flying.Length, flying.Select(flyer => flyer.Spline).Distinct().Count());
            SplineController one = flying[0];
            float at = one.RelativePosition;
            session.Frames(1);
            Assert.True(one.RelativePosition > at);
            Assert.True(Vector3.Distance(one.Spline.InterpolateByDistance(one.RelativePosition * one.Spline.Length), one.transform.position) < 0.001f);
        }

        /// <summary>With a path more than there are flyers, every flyer flies and the game goes on.</summary>
        public static void MorePathsThanFlyers()
        {
            Session session = Stage(2);
            Object.FindObjectOfType<MoveCurvyController>().splines.Add(Object.FindObjectOfType<MoveOnCurvySpline>().splines[0]);
            session.Wait(5);
            Assert.Equal(2, Object.FindObjectsOfType<SplineController>().Count(flyer => flyer.transform.GetChild(0).gameObject.activeSelf));
        }

        /// <summary>The floors glide along their path, each shown while on it.</summary>
        public static void FloorsAlongTheirPath()
        {
            Session session = Stage(2);
            MoveOnCurvySpline floors = Object.FindObjectOfType<MoveOnCurvySpline>();
            CurvySpline path = floors.splines[0];
            GameObject floor = floors.objectsToMove.First(o => o.activeSelf);
            Vector3 before = floor.transform.position;
            session.Frames(1);
            Assert.NotEqual(before, floor.transform.position);
            float nearest = Enumerable.Range(0, 1001).Min(i => Vector3.Distance(path.Interpolate(i / 1000f), floor.transform.position));
            Assert.True(nearest < 0.05f);
        }

        /// <summary>The lamp is made on its spot as a child, at its local position and scale, on the spot's layer.</summary>
        public static void LampOnItsSpot()
        {
            Stage(2);
            ObjectSpawner spot = Object.FindObjectOfType<ObjectSpawner>();
            Transform lamp = spot.transform.GetChild(0);
            Assert.Equal("Lamp(Clone)", lamp.name);
            Assert.Equal(new Vector3(0, 2, 10), lamp.localPosition);
            Assert.Equal(new Vector3(1, 3, 1), lamp.localScale);
            Assert.Equal(spot.gameObject.layer, lamp.gameObject.layer);
        }
    }
}
