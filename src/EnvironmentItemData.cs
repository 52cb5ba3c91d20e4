/*
 * One placed scenery item of an editor level: its prefab name, position, scale, scale multiplier
 * and rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class EnvironmentItemData
{
    public string environmentType;
    public Vector3 position;
    public Vector3 scale;
    public float scaleMultiplier;
    public Quaternion rotation;

    public EnvironmentItemData()
    {
    }

    public EnvironmentItemData(string environmentType, Vector3 position, Vector3 scale, float scaleMultiplier, Quaternion rotation)
    {
        this.environmentType = environmentType;
        this.position = position;
        this.scale = scale;
        this.scaleMultiplier = scaleMultiplier;
        this.rotation = rotation;
    }
}
