/*
 * Stand-in for the Curvy spline asset's controller base (see CurvySpline.cs): a speed in world
 * units a second, a relative position from 0 (start) to 1 (end) of the length, and Play and Stop.
 * Moving is done by SplineController.
 */
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
    public class CurvyController : MonoBehaviour
    {
        public float Speed;
        public float RelativePosition;

        protected bool playing;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
