/*
 * Maps tile and pickup types to the prefabs configured in the inspector, and holds tile size
 * values and a list of tile data entries. Awake registers the instance and builds one dictionary
 * per kind, keeping the first prefab for each type. Tile lookups fall back to the first tile
 * entry, while pickup lookups return null on a miss.
 */
using System.Collections.Generic;
using UnityEngine;

public class Prefab2DDatabase : MonoBehaviour
{
    [System.Serializable]
    public struct TileDataEntry
    {
        public TileType type;
        public PickupData pickupData;
        public CheckpointData checkpointData;
        public MovingTileData movingTileData;
        public GrowingTileData growingTileData;

        public string editorOnlyText;
    }

    [System.Serializable]
    public struct TileEntry
    {
        public string name;
        public TileType type;
        public Tile prefab;
    }

    [System.Serializable]
    public struct PickupEntry
    {
        public PickupType type;
        public Pickup prefab;
    }

    public List<TileDataEntry> entriesForEditor;

    public TileEntry[] tilePrefabEntries;
    public PickupEntry[] pickupPrefabEntries;


    public float tileWidth = 100;
    public float tileHeight = 90;
    public float smallHeight = 45;

    private Dictionary<TileType, Tile> tilePrefabs = new Dictionary<TileType, Tile>();
    private Dictionary<PickupType, Pickup> pickupPrefabs = new Dictionary<PickupType, Pickup>();

    private static Prefab2DDatabase instance;

    // make this component like a singleton
    public static Prefab2DDatabase Instance
    {
        get
        {
            if (null == instance)
            {
                // Finds the scene component if accessed before Awake; stays null when none exists.
                instance = FindObjectOfType<Prefab2DDatabase>();
            }

            return instance;
        }
    }

    private void PopulateDictionaries()
    {
        for(int i=0; i<tilePrefabEntries.Length; i++)
        {
            // Duplicate types keep the first listed prefab; later entries for the same type are
            // ignored.
            if(!tilePrefabs.ContainsKey(tilePrefabEntries[i].type))
            {
                tilePrefabs.Add(tilePrefabEntries[i].type, tilePrefabEntries[i].prefab);
            }
            
        }
        
        for(int i=0; i<pickupPrefabEntries.Length; i++)
        {
            if(!pickupPrefabs.ContainsKey(pickupPrefabEntries[i].type))
            {
                pickupPrefabs.Add(pickupPrefabEntries[i].type, pickupPrefabEntries[i].prefab);
            }
            
        }
    }

    private void Awake()
    {
        instance = this;
        PopulateDictionaries();
    }

    public Tile GetTilePrefab(TileType type)
    {
        Tile prefab = null;
        tilePrefabs.TryGetValue(type, out prefab);

        // Also covers a type that is registered with an unassigned prefab; tilePrefabEntries must
        // not be empty for this fallback.
        if (prefab == null)
        {
            prefab = tilePrefabEntries[0].prefab;
        }

        return prefab;
    }

    public Pickup GetPickupPrefab(PickupType type)
        {
            Pickup prefab = null;
            // No fallback here: an unknown type yields null, so callers must check the result.
            pickupPrefabs.TryGetValue(type, out prefab);

            return prefab;
        }
}
