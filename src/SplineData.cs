using FullSerializer;
using UnityEngine;

[fsObject]
public struct SplineData
{
    public string prefabName;


    public SplineData(string prefabPath)
    {
        this.prefabName = prefabPath;
    }
}
