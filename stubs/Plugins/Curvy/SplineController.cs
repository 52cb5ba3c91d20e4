/*
 * Stand-in for the Curvy spline asset's spline controller (see CurvySpline.cs): while playing, it
 * moves its object along Spline at Speed each frame and turns it along the tangent, and it stays
 * at the end once RelativePosition reaches 1. Looping, ping-pong and connections are left out.
 */
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
    public class SplineController : CurvyController
    {
        public CurvySpline Spline;

        private void Update()
        {
            if (!playing) return;
            float length = Spline.Length;
            RelativePosition = Mathf.Clamp01(RelativePosition + Speed * Time.deltaTime / length);
            transform.position = Spline.InterpolateByDistance(RelativePosition * length);
            transform.rotation = Quaternion.LookRotation(Spline.GetTangentByDistance(RelativePosition * length));
        }
    }
}
