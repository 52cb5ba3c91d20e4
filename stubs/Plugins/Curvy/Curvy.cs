/*
 * Stand-in for the Curvy spline asset: a CurvySpline is a component whose control points are
 * CurvySplineSegment children; controllers move along a spline. Declarations for now: the spline
 * math throws NotImplementedException until the in-game job that needs it is worked on.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        public CurvyInterpolation Interpolation { get; set; }
        public CurvyUpdateMethod UpdateIn { get; set; }

        public ReadOnlyCollection<CurvySplineSegment> ControlPointsList
        {
            get { return new ReadOnlyCollection<CurvySplineSegment>(GetComponentsInChildren<CurvySplineSegment>(true)); }
        }

        public int ControlPointCount
        {
            get { return ControlPointsList.Count; }
        }

        public bool IsInitialized
        {
            get { throw new NotImplementedException(); }
        }

        public float Length
        {
            get { throw new NotImplementedException(); }
        }

        public CurvySplineSegment Add()
        {
            throw new NotImplementedException();
        }

        public void Delete(CurvySplineSegment segment, bool refresh)
        {
            throw new NotImplementedException();
        }

        public int GetSegmentIndex(CurvySplineSegment segment)
        {
            return ControlPointsList.IndexOf(segment);
        }

        public void Refresh()
        {
            throw new NotImplementedException();
        }

        public void SetDirty(CurvySplineSegment segment, SplineDirtyingType dirtyingType)
        {
            throw new NotImplementedException();
        }

        public void SetDirtyAll()
        {
            throw new NotImplementedException();
        }

        public Vector3 Interpolate(float tf)
        {
            throw new NotImplementedException();
        }

        public Vector3 InterpolateByDistance(float distance)
        {
            throw new NotImplementedException();
        }

        public Vector3 GetTangent(float tf)
        {
            throw new NotImplementedException();
        }

        public Vector3 GetTangentByDistance(float distance)
        {
            throw new NotImplementedException();
        }
    }

    public class CurvySplineSegment : MonoBehaviour
    {
        public bool AutoHandles { get; set; } = true;
        public Vector3 HandleIn { get; set; }
        public Vector3 HandleOut { get; set; }

        public CurvySpline Spline
        {
            get { return GetComponentInParent<CurvySpline>(); }
        }

        public float TF
        {
            get { throw new NotImplementedException(); }
        }

        public float Distance
        {
            get { throw new NotImplementedException(); }
        }

        public void SetPosition(Vector3 position)
        {
            throw new NotImplementedException();
        }

        public void BakeOrientationToTransform()
        {
            throw new NotImplementedException();
        }
    }
}

namespace FluffyUnderware.Curvy.Components
{
    public class GLSlotData
    {
        public CurvySpline Spline;
        public Color LineColor = Color.white;
    }
}

namespace FluffyUnderware.Curvy.Controllers
{
    public class CurvyController : MonoBehaviour
    {
        public float Speed { get; set; }
        public float RelativePosition { get; set; }

        public void Play()
        {
            throw new NotImplementedException();
        }

        public void Stop()
        {
            throw new NotImplementedException();
        }
    }

    public class SplineController : CurvyController
    {
        public CurvySpline Spline { get; set; }
    }
}
