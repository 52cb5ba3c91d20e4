/*
 * Stand-in for the Curvy spline asset's line-drawing slot (see CurvySpline.cs): a spline and the
 * colour to draw it in. Nothing is drawn.
 */
using UnityEngine;

namespace FluffyUnderware.Curvy.Components
{
    public class GLSlotData
    {
        public CurvySpline Spline;
        public Color LineColor = Color.white;
    }
}
