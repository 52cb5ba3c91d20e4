using System;
using UnityEngine;

/*
 * The world map (level selection): reacts to a clicked level coin.
 */
public class WorldMapController : MonoBehaviour
{
    public Vector3 offsetForPercent;

    public static void SetLayerRecursive(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayerRecursive(child.gameObject, layer);
    }

    public void PlatformClicked(PlatformCoin coin)
    {
        throw new NotImplementedException();
    }
}
