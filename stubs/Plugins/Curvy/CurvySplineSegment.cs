/*
 * Stand-in for the Curvy spline asset's control point (see CurvySpline.cs): a child object of its
 * spline, placed in world space. Its TF and Distance are where the spline passes it.
 */
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySplineSegment : MonoBehaviour
    {
        public bool AutoHandles = true;
        public Vector3 HandleIn;
        public Vector3 HandleOut;

        public CurvySpline Spline
        {
            get { return GetComponentInParent<CurvySpline>(); }
        }

        public float TF
        {
            get { return Spline.ControlPointTF(this); }
        }

        public float Distance
        {
            get { return Spline.ControlPointDistance(this); }
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            Spline.SetDirty(this, SplineDirtyingType.Everything);
        }

        /// <summary>Turns the control point to look along the spline's tangent where it passes.</summary>
        public void BakeOrientationToTransform()
        {
            transform.rotation = Quaternion.LookRotation(Spline.GetTangent(TF));
        }
    }
}
