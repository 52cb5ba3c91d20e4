/*
 * Stand-in for the Curvy spline asset, written from the game's calls. A CurvySpline is a component
 * whose control points are the CurvySplineSegment components on its child objects, in child order.
 * The curve is an open Catmull-Rom spline through the control points' positions, its ends
 * continued by mirroring the next point. TF runs 0..1 over the whole spline, every segment taking
 * an equal share, so a control point's TF is its index over the segment count; a table of sampled
 * arc lengths turns distances into TF. Points are kept in the spline's local space and given back
 * in world space, so the curve moves with the spline's transform.
 * Refresh rebuilds the table; so do the spline's Update and the first query after Add, Delete,
 * SetPosition, SetDirty or SetDirtyAll. A control point moved through its transform counts only
 * after one of those. IsInitialized is true from the first refresh on.
 * Left out: other interpolation modes and Bezier handles (Interpolation, HandleIn, HandleOut and
 * AutoHandles are kept as values only), UpdateIn (kept; the refresh runs in Update), closed
 * splines, the spline's scale, orientation other than along the tangent, connections, the
 * generator and the editor tools.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        private const int SamplesPerSegment = 32;

        public CurvyInterpolation Interpolation = CurvyInterpolation.CatmullRom;
        public CurvyUpdateMethod UpdateIn = CurvyUpdateMethod.Update;

        private Vector3[] points;
        private float[] distances;
        private bool upToDate;
        private bool initialized;

        public ReadOnlyCollection<CurvySplineSegment> ControlPointsList
        {
            get
            {
                var list = new List<CurvySplineSegment>();
                foreach (Transform child in transform)
                {
                    CurvySplineSegment controlPoint = child.GetComponent<CurvySplineSegment>();
                    if (controlPoint != null) list.Add(controlPoint);
                }
                return list.AsReadOnly();
            }
        }

        public int ControlPointCount
        {
            get { return ControlPointsList.Count; }
        }

        public bool IsInitialized
        {
            get { return initialized; }
        }

        public float Length
        {
            get
            {
                RefreshIfDirty();
                return distances[distances.Length - 1];
            }
        }

        private int SegmentCount
        {
            get { return Mathf.Max(1, points.Length - 1); }
        }

        private void Update()
        {
            RefreshIfDirty();
        }

        /// <summary>Adds a control point at the spline's origin as the last child.</summary>
        public CurvySplineSegment Add()
        {
            var go = new GameObject("CP" + ControlPointCount);
            go.transform.SetParent(transform, false);
            upToDate = false;
            return go.AddComponent<CurvySplineSegment>();
        }

        /// <summary>Takes the control point out of the spline at once and destroys it at the end of the frame.</summary>
        public void Delete(CurvySplineSegment segment, bool refresh)
        {
            segment.transform.SetParent(null);
            Destroy(segment.gameObject);
            upToDate = false;
            if (refresh) Refresh();
        }

        public int GetSegmentIndex(CurvySplineSegment segment)
        {
            return ControlPointsList.IndexOf(segment);
        }

        public void Refresh()
        {
            ReadOnlyCollection<CurvySplineSegment> controlPoints = ControlPointsList;
            points = new Vector3[controlPoints.Count];
            for (int i = 0; i < points.Length; i++) points[i] = controlPoints[i].transform.localPosition;
            int samples = points.Length == 0 ? 0 : SegmentCount * SamplesPerSegment;
            distances = new float[samples + 1];
            for (int k = 1; k <= samples; k++)
            {
                distances[k] = distances[k - 1] + Vector3.Distance(LocalPoint((k - 1f) / samples), LocalPoint((float)k / samples));
            }
            upToDate = true;
            initialized = true;
        }

        public void SetDirty(CurvySplineSegment segment, SplineDirtyingType dirtyingType)
        {
            upToDate = false;
        }

        public void SetDirtyAll()
        {
            upToDate = false;
        }

        public Vector3 Interpolate(float tf)
        {
            RefreshIfDirty();
            return transform.position + transform.rotation * LocalPoint(tf);
        }

        public Vector3 InterpolateByDistance(float distance)
        {
            return Interpolate(DistanceToTF(distance));
        }

        /// <summary>The normalized direction of the spline at tf, in world space.</summary>
        public Vector3 GetTangent(float tf)
        {
            RefreshIfDirty();
            int segment;
            float t = SegmentT(tf, out segment);
            Vector3 p0 = Point(segment - 1), p1 = Point(segment), p2 = Point(segment + 1), p3 = Point(segment + 2);
            Vector3 derivative = 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * t) + (3f * p1 - p0 - 3f * p2 + p3) * (3f * t * t));
            return transform.rotation * derivative.normalized;
        }

        public Vector3 GetTangentByDistance(float distance)
        {
            return GetTangent(DistanceToTF(distance));
        }

        internal float ControlPointTF(CurvySplineSegment controlPoint)
        {
            RefreshIfDirty();
            return (float)GetSegmentIndex(controlPoint) / SegmentCount;
        }

        internal float ControlPointDistance(CurvySplineSegment controlPoint)
        {
            RefreshIfDirty();
            return distances[GetSegmentIndex(controlPoint) * SamplesPerSegment];
        }

        private void RefreshIfDirty()
        {
            if (!upToDate) Refresh();
        }

        /// <summary>Distance from the start (clamped to 0..Length) to TF through the sampled table.</summary>
        private float DistanceToTF(float distance)
        {
            RefreshIfDirty();
            int samples = distances.Length - 1;
            float d = Mathf.Clamp(distance, 0f, distances[samples]);
            int lo = 0, hi = samples;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (distances[mid] <= d) lo = mid;
                else hi = mid;
            }
            float span = distances[hi] - distances[lo];
            return (lo + (span > 0f ? (d - distances[lo]) / span : 0f)) / samples;
        }

        /// <summary>The Catmull-Rom point at tf (clamped to 0..1) in the spline's local space.</summary>
        private Vector3 LocalPoint(float tf)
        {
            int segment;
            float t = SegmentT(tf, out segment);
            Vector3 p0 = Point(segment - 1), p1 = Point(segment), p2 = Point(segment + 1), p3 = Point(segment + 2);
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }

        private float SegmentT(float tf, out int segment)
        {
            float f = Mathf.Clamp01(tf) * SegmentCount;
            segment = Mathf.Min(Mathf.FloorToInt(f), SegmentCount - 1);
            return f - segment;
        }

        /// <summary>Control point i; one step before the first or after the last is the mirror of its neighbour.</summary>
        private Vector3 Point(int i)
        {
            int last = points.Length - 1;
            if (i < 0) return 2f * points[0] - points[Mathf.Min(1, last)];
            if (i > last) return 2f * points[last] - points[Mathf.Max(0, last - 1)];
            return points[i];
        }
    }
}
