/*
 * Supplies tile and pickup prefabs by looking each type up in the 2D prefab database singleton.
 */
using UnityEngine;

public class Tile2DPrefabProvider : ITilePrefabProvider
{
	public Pickup GetPickupPrefab(PickupType pickupType)
	{
		return Prefab2DDatabase.Instance.GetPickupPrefab(pickupType);
	}

	public Tile GetTilePrefab(TileType tileType)
	{
		return Prefab2DDatabase.Instance.GetTilePrefab(tileType);
	}
}
