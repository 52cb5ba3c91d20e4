/*
 * Records which prefab draws a layer's spline, stored per layer in LevelData.splinesForLayer.
 */
using FullSerializer;
using UnityEngine;

[fsObject]
public struct SplineData
{
    public string prefabName;


    public SplineData(string prefabName)
    {
        this.prefabName = prefabName;
    }
}
