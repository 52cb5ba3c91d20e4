/*
 * Resolves the tile prefab for each TileType at the current LOD. SetLodLevel stores the level,
 * PopulateDictionaries reads it to fill the lookup and GetTilePrefab answers from that lookup, so
 * a LOD change takes effect only after repopulating.
 */
using System.Collections.Generic;

[System.Serializable]
public class TilePrefabData
{
    [System.Serializable]
    public struct TileEntry
    {
        public TileType type;
        public List<Tile> lodPrefabs;
    }

    private Dictionary<TileType, Tile> tilePrefabs = new Dictionary<TileType, Tile>();

    public TileEntry[] tilePrefabEntries;

    private int lod;

    public Tile GetTilePrefab(TileType type)
    {
        Tile ret = null;
        // Empty tiles use the shared empty prefab from PrefabDatabase and bypass the entries.
        if (type == TileType.Empty)
            return PrefabDatabase.Instance.emptyTile;
        
        tilePrefabs.TryGetValue(type, out ret);

        // A type with no entry falls back to the first entry at the clamped LOD.
        if (ret == null)
        {
            //Use the first entry as default type
            int downBoundTileEntryIndex = tilePrefabEntries[0].lodPrefabs.Count > lod ? lod : tilePrefabEntries[0].lodPrefabs.Count - 1;
            ret = tilePrefabEntries[0].lodPrefabs[downBoundTileEntryIndex];
        }

        return ret;
    }

    public void SetLodLevel(int lod)
    {
        this.lod = lod;
    }

    public void PopulateDictionaries()
    {
        //Clear tilePrefabs
        tilePrefabs.Clear();
        for (int i = 0; i < tilePrefabEntries.Length; i++)
        {
            // When a type appears more than once, its first entry is kept.
            if (!tilePrefabs.ContainsKey(tilePrefabEntries[i].type))
            {
                // The LOD clamps to the last prefab, so with two prefabs and LOD 3, index 1 is
                // used.
                int downBoundTileEntryIndex = tilePrefabEntries[i].lodPrefabs.Count > lod ? lod : tilePrefabEntries[i].lodPrefabs.Count - 1;
                tilePrefabs.Add(tilePrefabEntries[i].type, tilePrefabEntries[i].lodPrefabs[downBoundTileEntryIndex]);
            }
        }
    }


}
