/*
 * Supplies tile and pickup prefabs from the 3D prefab database singleton: tile prefabs come from
 * its tile prefab data, and pickups come straight from the database.
 */
using UnityEngine;

public class Tile3DPrefabProvider : ITilePrefabProvider
{
    private ThemeId themeId;
    public Tile3DPrefabProvider(ThemeId themeId)
    {
        this.themeId = themeId;
    }
	public Pickup GetPickupPrefab(PickupType pickupType)
	{
		return PrefabDatabase.Instance.GetPickupPrefab(pickupType);
	}

	public Tile GetTilePrefab(TileType tileType)
	{
		return PrefabDatabase.Instance.tilePrefabsData.GetTilePrefab(tileType);
	}
}
