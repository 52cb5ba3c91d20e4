/*
 * Drives the CurvySpline on the same object. Initialize rebuilds its control points from
 * GameSplineData, ToGameSplineData reads them back, and Save writes the object out as a prefab
 * through FileManager. The add, delete and set methods edit the control point list and mark the
 * spline dirty or refresh it, so later reads see the new shape. The isEditor flag set by
 * ChangeEditorFunctions decides how each new point is handled through CheckExtraComponents. The
 * coroutines must run through StartCoroutine because they wait frames.
 */
using UnityEngine;
using FluffyUnderware.Curvy;
using System.Collections;
using FluffyUnderware.Curvy.Controllers;
using System.Collections.Generic;
using FluffyUnderware.Curvy.Components;
using System;

[RequireComponent(typeof(CurvySpline))]
[DisallowMultipleComponent]
[Serializable]
public class GameSpline : MonoBehaviour
{
    #region Serialized Variables
    public Material controlPointMaterial;
    public Mesh controlPointMesh;
    #endregion

    #region Private Variables
    /// <summary>
    /// Cached in Awake, so Initialize and every edit method must run after Awake.
    /// </summary>
    private CurvySpline spline;
    private GLSlotData glSlotData;
    private string splineName;
    private bool isEditor;
    #endregion
    #region Getters and Setters
    public CurvySpline CurvySpline
    {
        get
        {
            return this.spline;
        }
    }

    public GLSlotData GLSlotData
    {
        get
        {
            return this.glSlotData;
        }
    }

    public string SplineName
    {
        get
        {
            return splineName;
        }
        set
        {
            this.splineName = value;
        }
    }
    #endregion

    #region Initialization Functions
    private void Awake()
    {
        spline = GetComponent<CurvySpline>();
    }

    /// <summary>
    /// Null data leaves the current points untouched. Otherwise every existing point is deleted
    /// from the end, then one point is appended per ControlPoint in list order, with its scale,
    /// rotation, handles and auto-handle flag copied.
    /// </summary>
    public void Initialize(GameSplineData data = null)
    {
        // Runs first so that isEditor is false for the points appended below.
        ChangeEditorFunctions(false);
        if (data != null)
        {
            while (spline.ControlPointsList.Count > 0)
            {
                DeleteLastControlPoint();
                StartCoroutine(RefreshAndBakeOrientation());
            }
            foreach (var controlPoint in data.controlPoints)
            {
                CurvySplineSegment tmpControlPoint = AddLastControlPoint(controlPoint.position);
                tmpControlPoint.transform.localScale = controlPoint.localScale;
                tmpControlPoint.transform.rotation = controlPoint.rotation;
                tmpControlPoint.HandleIn = controlPoint.handleIn;
                tmpControlPoint.HandleOut = controlPoint.handleOut;
                tmpControlPoint.AutoHandles = controlPoint.autoHandles;
            }
        }
    }
    #endregion

    #region Save/Load Functions
    /// <summary>
    /// Stores world positions from transform.position, together with the spline's interpolation and
    /// update method.
    /// </summary>
    public GameSplineData ToGameSplineData()
    {
        List<ControlPoint> points = new List<ControlPoint>();
        foreach (var controlPoint in spline.ControlPointsList)
        {
            points.Add(new ControlPoint(controlPoint.transform.position, controlPoint.transform.localScale, controlPoint.transform.rotation, 
                controlPoint.HandleIn, controlPoint.HandleOut, controlPoint.AutoHandles));
        }
        return new GameSplineData(points, spline.Interpolation, spline.UpdateIn);
    }

    public void Save()
    {
        // The component is enabled before saving, and splineName is passed as the prefab name, so
        // it must be set first.
        spline.enabled = true;
        FileManager.SavePrefab(splineName, gameObject, FileManager.FileType.CurvyPrefab);
    }
    #endregion

    #region Public Functions
    public void ChangeEditorFunctions(bool editor)
    {
        this.isEditor = editor;
        // Index 0 always goes through RemoveExtraComponents. Later points get AddExtraComponents
        // only in editor mode.
        for (int i = 0; i < spline.ControlPointsList.Count; i++)
        {
            if(!isEditor || i <= 0)
            {
                RemoveExtraComponents(spline.ControlPointsList[i].gameObject);
            }
            else
            {
                AddExtraComponents(spline.ControlPointsList[i].gameObject);
            }
        }
    }
    #endregion

    #region Controll Point Functions
    void SetGLSlotData(Color splineColor)
    {
        glSlotData = new GLSlotData();
        glSlotData.LineColor = splineColor;
        glSlotData.Spline = spline;
    }

    public CurvySplineSegment AddLastControlPoint(Vector3 position)
    {
        // spline.Add appends, so the last index now refers to the new point, which gets the
        // position and the extra-component handling.
        CurvySplineSegment newCtrlPoint = spline.Add();
        GetCurvySplineSegment(GetLastCurvySplineSegmentIndex()).SetPosition(position);
        CheckExtraComponents(GetCurvySplineSegment(GetLastCurvySplineSegmentIndex()).gameObject);

        RefreshSpline();
        spline.SetDirty(newCtrlPoint, SplineDirtyingType.Everything);
        return newCtrlPoint;
    }

    public CurvySplineSegment AddNextControlPoint(CurvySplineSegment selectedSegment, Vector3 lastPosition)
    {
        int index = selectedSegment.Spline.GetSegmentIndex(selectedSegment);

        // When the selected point is the last one or is not found (index -1), the new point is
        // simply appended at lastPosition.
        if (index >= spline.ControlPointsList.Count - 1 || index < 0)
        {
            return AddLastControlPoint(lastPosition);
        }
        CurvySplineSegment prev = selectedSegment;
        CurvySplineSegment next = spline.ControlPointsList[index + 1];

        // Takes the midpoint by distance: prev at 10 and next at 30 give 20, and last becomes the
        // curve position there.
        float midDistance = (prev.Distance + next.Distance) / 2f;
        Vector3 last = spline.InterpolateByDistance(midDistance);

        CurvySplineSegment lastCtrlPoint = spline.Add();

        if (lastCtrlPoint != null)
        {
            CheckExtraComponents(lastCtrlPoint.gameObject);

            
            // Positions shift one slot toward the end. With points A, B, C and A selected, B moves
            // to the midpoint, C to B's old spot and the appended point to C's, giving A, mid, B,
            // C.
            for (int i = index + 1; i < spline.ControlPointsList.Count; i++)
            {
                Vector3 tmp = spline.ControlPointsList[i].transform.position;

                spline.ControlPointsList[i].transform.position = last;
                last = tmp;
            }

            spline.SetDirty(next, SplineDirtyingType.Everything);
            // next is still the object at index + 1, which now sits at the midpoint.
            return next;
        }
        else
        {
            return null;
        }
    }


    public CurvySplineSegment AddFirstControlPoint()
    {
        CurvySplineSegment lastCtrlPoint = spline.Add();

        if (lastCtrlPoint != null)
        {
            CheckExtraComponents(lastCtrlPoint.gameObject);

            // Needs at least one point. Each TF is read before its point moves, so every point
            // from index 1 on takes its predecessor's curve position, and points 0 and 1 end up
            // together at the start.
            float firstTF = spline.ControlPointsList[0].TF;

            for (int i = 1; i < spline.ControlPointsList.Count; i++)
            {           
                float secondTF = spline.ControlPointsList[i].TF;
                spline.ControlPointsList[i].transform.position = spline.Interpolate(firstTF);
                firstTF = secondTF;
            }

            spline.SetDirty(lastCtrlPoint, SplineDirtyingType.Everything);

            RefreshSpline();

            // Point 0 stayed in place and now overlaps point 1, so callers can move it outward as
            // a new start.
            return spline.ControlPointsList[0];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Needs a non-empty list, since an empty one gives index -1.
    /// </summary>
    public void DeleteLastControlPoint()
    {
        spline.Delete(GetCurvySplineSegment(GetLastCurvySplineSegmentIndex()), false);
        RefreshSpline();
    }

    /// <summary>
    /// Does not refresh, unlike DeleteLastControlPoint.
    /// </summary>
    public void DeleteControlPoint(CurvySplineSegment controlPoint)
    {
        spline.Delete(controlPoint, false);
    }

    /// <summary>
    /// Moves all points by orientation * offset in world space, then adds a first and a last point
    /// pushed along world forward. Each yielded RefreshAndBakeOrientation runs as a nested
    /// coroutine, so every step sees a refreshed, baked spline.
    /// </summary>
    public IEnumerator OffsetControlPointsListWihtTangent(float offset, float firstControlpointOffset, float lastControlpointOffset, Vector3 orientation)
    {
        yield return RefreshAndBakeOrientation();
        yield return RefreshAndBakeOrientation();
        for (int i = 0; i < spline.ControlPointsList.Count; i++)
        {
            spline.ControlPointsList[i].transform.Translate(orientation * offset, Space.World);
        }
        yield return RefreshAndBakeOrientation();
        // End offsets below 1 in magnitude are replaced: a first offset of 0.3 becomes -1 and a
        // last offset of -0.5 becomes 1. This way each added point moves at least one unit off the
        // point it was created on.
        if (Mathf.Abs(firstControlpointOffset) < 1f) firstControlpointOffset = -1;
        if (Mathf.Abs(lastControlpointOffset) < 1f) lastControlpointOffset = 1;
        CurvySplineSegment first = AddFirstControlPoint();
        yield return RefreshAndBakeOrientation();
        first.transform.Translate(Vector3.forward * firstControlpointOffset, Space.World);
        CurvySplineSegment last = AddLastControlPoint(spline.ControlPointsList[spline.ControlPointsList.Count - 1].transform.position);
        yield return RefreshAndBakeOrientation();

        last.transform.Translate(Vector3.forward * lastControlpointOffset, Space.World);
        yield return RefreshAndBakeOrientation();
    }

    public void SetLastControlPointPosition(Vector3 position)
    {
        SetControlPointPositionWihtIndex(GetLastCurvySplineSegmentIndex(), position);
    }

    /// <summary>
    /// The index must lie in 0 to Count - 1.
    /// </summary>
    public void SetControlPointPositionWihtIndex(int index, Vector3 position)
    {
        spline.ControlPointsList[index].SetPosition(position);
        RefreshSpline();
    }

    public Vector3 GetCurvySplineLastSegmentPosition()
    {
        return GetCurvySplineSegment(GetLastCurvySplineSegmentIndex()).transform.position;
    }

    public CurvySplineSegment GetLastSegment()
    {
        return spline.ControlPointsList[spline.ControlPointCount - 1];
    }
    #endregion

    #region Additional Component Functions
    /// <summary>
    /// Applies the current isEditor mode to one point, so points added later match the ones
    /// ChangeEditorFunctions already handled.
    /// </summary>
    public void CheckExtraComponents(GameObject controlPoint)
    {
        if (isEditor)
        {
            AddExtraComponents(controlPoint);
        }
        else
        {
            RemoveExtraComponents(controlPoint);
        }
    }
    #endregion

    #region Private Functions
    #region Coroutines
    /// <summary>
    /// Waits for IsInitialized, refreshes, waits a frame, then bakes each point's orientation into
    /// its transform and waits one more frame.
    /// </summary>
    public IEnumerator RefreshAndBakeOrientation()
    {
        while (!spline.IsInitialized)
            yield return null;
        RefreshSpline();
        yield return null;
        foreach (var controlPoint in spline.ControlPointsList)
        {
            controlPoint.BakeOrientationToTransform();
        }
        yield return null;
    }
    #endregion

    #region Sphere Controll Points Functions
    void AddExtraComponents(GameObject controlPoint, bool isSelected = true)
    {


    }

    void RemoveExtraComponents(GameObject controlPoint)
    {
    }

    void RefreshSpline()
    {
        // Marking every segment dirty makes Refresh recalculate the whole spline.
        spline.SetDirtyAll();
        spline.Refresh();
    }

    CurvySplineSegment GetCurvySplineSegment(int index)
    {
        return spline.ControlPointsList[index];
    }

    int GetLastCurvySplineSegmentIndex()
    {
        return spline.ControlPointsList.Count - 1;
    }
    #endregion
    #endregion
}
