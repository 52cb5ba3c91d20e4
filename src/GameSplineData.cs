/*
 * Holds a spline's control points, interpolation and update method as serializable data. A shared
 * FullSerializer instance turns LevelEnvironmentData into compressed JSON and back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameSplineData
{
    public List<ControlPoint> controlPoints;
    /// <summary>
    /// The defaults, CatmullRom and LateUpdate, match the constructor's optional parameters.
    /// </summary>
    public FluffyUnderware.Curvy.CurvyInterpolation interpolation = FluffyUnderware.Curvy.CurvyInterpolation.CatmullRom;
    public FluffyUnderware.Curvy.CurvyUpdateMethod updateMethod = FluffyUnderware.Curvy.CurvyUpdateMethod.LateUpdate;

    public GameSplineData(List<ControlPoint> controlPoints, FluffyUnderware.Curvy.CurvyInterpolation interpolation = FluffyUnderware.Curvy.CurvyInterpolation.CatmullRom,
        FluffyUnderware.Curvy.CurvyUpdateMethod updateMethod = FluffyUnderware.Curvy.CurvyUpdateMethod.LateUpdate)
    {
        this.controlPoints = controlPoints;
        this.interpolation = interpolation;
        this.updateMethod = updateMethod;
    }

    /// <summary>
    /// One serializer shared by every Serialize and Deserialize call.
    /// </summary>
    private static FullSerializer.fsSerializer serializer = new FullSerializer.fsSerializer();

    /// <summary>
    /// Results are asserted only when ALLETOR.DebugMode.IsDebug is set. Otherwise a failed
    /// serialization is not reported here, and whatever data holds is printed.
    /// </summary>
    public static string Serialize(LevelEnvironmentData serializedData)
    {
        FullSerializer.fsData data;
        FullSerializer.fsResult result = serializer.TrySerialize<LevelEnvironmentData>(serializedData, out data);
        if (ALLETOR.DebugMode.IsDebug)
        {
            result.AssertSuccessWithoutWarnings();
        }
        return FullSerializer.fsJsonPrinter.CompressedJson(data);
    }

    /// <summary>
    /// Parses the JSON into an fsData tree, then fills a new LevelEnvironmentData. Outside debug
    /// mode, failures are not asserted and the returned value may stay null.
    /// </summary>
    public static LevelEnvironmentData Deserialize(string content)
    {
        FullSerializer.fsData data;
        FullSerializer.fsResult result = FullSerializer.fsJsonParser.Parse(content, out data);
        if (ALLETOR.DebugMode.IsDebug)
        {
            result.AssertSuccessWithoutWarnings();
        }
        LevelEnvironmentData deserializedData = null;
        result = serializer.TryDeserialize(data, ref deserializedData);
        if (ALLETOR.DebugMode.IsDebug)
        {
            result.AssertSuccessWithoutWarnings();
        }
        return deserializedData;
    }
}

/// <summary>
/// One control point's world position, local scale, rotation, handles and auto-handle flag, as
/// captured by GameSpline.ToGameSplineData.
/// </summary>
[System.Serializable]
public struct ControlPoint
{
    public Vector3 position;
    public Vector3 localScale;
    public Quaternion rotation;
    public Vector3 handleIn;
    public Vector3 handleOut;
    public bool autoHandles;

    public ControlPoint(Vector3 position, Vector3 localScale, Quaternion rotation, Vector3 handleIn, Vector3 handleOut, bool autoHandles = false)
    {
        this.position = position;
        this.localScale = localScale;
        this.rotation = rotation;
        this.handleIn = handleIn;
        this.handleOut = handleOut;
        this.autoHandles = autoHandles;
    }
}
