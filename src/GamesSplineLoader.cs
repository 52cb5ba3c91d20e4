/*
 * Spawns a copy of the GameSpline prefab and rebuilds its points from the given data; null data
 * keeps the prefab's own points.
 */
using UnityEngine;


public class GamesSplineLoader : MonoBehaviour
{
    public GameSpline gameSplinePrefab = null;
    public string splineLayerName = "Default";

    public GameSpline InstantiateGameSpline(GameSplineData data)
    {
        var gameSpline = Instantiate(gameSplinePrefab);

        gameSpline.Initialize(data);

        return gameSpline;
    }
}
