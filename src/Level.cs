/*
 * Keeps the runtime scene for a level: one pooled Tile object per occupied grid Position, plus
 * spline objects per layer that bend the grid along a curve. Initialize must run first because it
 * creates the tile and spline dictionaries. SetLevelData then hooks the data's tile callbacks, and
 * the BuildLevel coroutine loads splines, waits for them to initialise and spawns tiles. Prepare,
 * Beautify and MakeStatic then finish the scene. GetWorldCoordsForPosition turns a grid position
 * into world placement, using the layer spline and any registered RuntimeSegment, and CreateTile
 * uses it for every tile it places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluffyUnderware.Curvy;
using Lean;
using UnityEngine;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Rebuilt by Prepare from the VerticalGrowing tiles present at that moment; tiles created
    /// afterwards are not added.
    /// </summary>
    [HideInInspector] public HashSet<Tile> growingTiles = new HashSet<Tile>();
    public Transform staticTileRoot;
    public Transform dynamicTileRoot;
    /// <summary>
    /// Tiles whose type appears here are parented under staticTileRoot, which MakeStatic batches;
    /// all other types go under dynamicTileRoot.
    /// </summary>
    public TileType[] staticTileTypes;

    private LevelData levelData;
    /// <summary>
    /// Key that the next AddNewSegmentSpline call will use; it equals the number of segments added
    /// so far.
    /// </summary>
    private int lastSegment;
    private ThemeId themeId;
    private bool isInEditor;
    private ITilePrefabProvider tilePrefabProvider;

    public LevelData LevelData { get { return levelData; } }
    /// <summary>
    /// Exposes the live dictionary, not a copy, so callers see and can alter the level's own tile
    /// map.
    /// </summary>
    public Dictionary<Position, Tile> Tiles { get { return tiles; } }
    public int TileCount { get { return tiles.Count; } }
    public void AddNewSegmentSpline(RuntimeSegment s)
    {
        // Segments are keyed by insertion order 0, 1, 2..., so the key lastSegment - 1 always
        // holds the newest segment.
        segmentToSpline[lastSegment] = s;
        lastSegment++;
    }

    public RuntimeSegment GetLastSegment()
    {
        // With no segments added, this indexes key 0, which is absent, so the dictionary indexer
        // throws KeyNotFoundException; GetWorldCoordsForPosition catches that.
        return segmentToSpline[lastSegment == 0 ? lastSegment : lastSegment - 1];
    }

    public Dictionary<int, GameSpline> SplinesForLayer { get { return splinesForLayer; } }
    /// <summary>
    /// Returns null both when no spline was loaded for the layer and before any spline dictionary
    /// exists.
    /// </summary>
    public GameSpline GetSpline(int layer = 0)
    {
        GameSpline spline = null;
        if (splinesForLayer != null)
            splinesForLayer.TryGetValue(layer, out spline);

        return spline;
    }

    public ThemeId Theme
    {
        get { return themeId; }
    }

    public bool IsInEditor { get { return isInEditor; } }

    public ITilePrefabProvider TilePrefabProvider
    {
        get { return tilePrefabProvider; }
    }

    public GameSpline Spline
    {
        get
        {
            if (splinesForLayer.ContainsKey(0))
                return splinesForLayer[0];

            return null;
        }
    }

    /// <summary>
    /// Replaces the tile and spline dictionaries with empty ones, so calling it on a built level
    /// drops references to existing tiles without destroying them.
    /// </summary>
    public void Initialize(ThemeId themeId, ITilePrefabProvider tilePrefabProvider, float tileWidth, float tileHeight, float smallHeight, bool isInEditor)
    {
        this.themeId = themeId;
        this.tilePrefabProvider = tilePrefabProvider;
        this.tileWidth = tileWidth;
        this.tileHeight = tileHeight;
        this.smallHeight = smallHeight;
        this.isInEditor = isInEditor;

        tiles = new Dictionary<Position, Tile>();
        splinesForLayer = new Dictionary<int, GameSpline>();
    }

    public void SetLevelData(LevelData levelData)
    {
        if (this.levelData != null)
        {
            // Overwriting the old data's callbacks with no-op lambdas detaches this level, and any
            // other subscriber, before the new data is attached.
            this.levelData.onTileCreated = (a) => { };
            this.levelData.onTileRemoved = (a) => { };
        }

        this.levelData = levelData;

        if (this.levelData != null)
        {
            this.levelData.onTileCreated += OnTileCreated;
            this.levelData.onTileRemoved += OnTileRemoved;
        }
    }

    /// <summary>
    /// A negative layerToBuild builds every layer; otherwise only tiles on that layer are created.
    /// Spline loading is skipped entirely when useSplines is false.
    /// </summary>
    public System.Collections.IEnumerator BuildLevel(int layerToBuild = -1, bool useSplines = true)
    {
        if (levelData == null)
        {
            Logger.LogError("BuildLevel called before Initialize");
            yield break;
        }

        Logger.Log("Build level started, using splines: " + useSplines);
        
        if (useSplines)
        {
            foreach (int key in levelData.splinesForLayer.Keys)
            {
                // Layers that already have a spline are kept, so a second build does not load a
                // duplicate.
                if (!splinesForLayer.ContainsKey(key))
                {
                    Logger.Log("Spline prefab path: " + FileManager.curvyFilesFolderPath + "/" + levelData.splinesForLayer[key].prefabName);
                    // The prefab is loaded from Resources under the curvy folder by the name
                    // stored in the level data; a missing prefab just leaves that layer without a
                    // spline.
                    GameSpline splinePrefab = Resources.Load<GameSpline>(FileManager.curvyFilesFolderPath + "/" + levelData.splinesForLayer[key].prefabName);
                    Logger.Log("Spline prefab: " + splinePrefab);
                    
                    if (splinePrefab == null)
                    {
                        continue;
                    }
                    var spline = Instantiate<GameSpline>(splinePrefab);

                    spline.Initialize();

                    if (spline == null)
                    {
                        continue;
                    }

                    BetterSetParent.SetParentAndZero(spline.transform, transform);
                    splinesForLayer.Add(key, spline);
                }
            }
        }

        bool allInitialized = true;

        // Yields one frame before each check, so even with no splines at all the loop waits a
        // single frame. With useSplines false the loop is skipped.
        while (useSplines)
        {
            yield return null;
            allInitialized = true;

            foreach (int key in splinesForLayer.Keys)
            {
                if (!splinesForLayer[key].CurvySpline.IsInitialized)
                {
                    allInitialized = false;
                }
            }

            if (allInitialized)
            {
                Logger.Log("All splines initialized");
                break;
            }
        }

        // Tiles are created only after every spline reports IsInitialized, because placement
        // samples the splines.
        foreach (var tile in levelData.tiles)
        {
            if (tile.position.layer == layerToBuild || layerToBuild < 0)
            {
                CreateTile(tile);
            }
        }
    }

    public void Prepare()
    {
        Logger.Log("Prepare level gameObjects");
        // The data is prepared before the growing set is rebuilt, since the set is read from each
        // tile's data.
        levelData.Prepare();

        growingTiles = new HashSet<Tile>();

        foreach (Tile tile in tiles.Values)
        {
            if (tile.data.type == TileType.VerticalGrowing)
            {
                growingTiles.Add(tile);
            }

            if (tile.data.type == TileType.End)
            {
                tile.Colorize(true);
            }
        }
    }

    public void Beautify()
    {
        Logger.Log("Beautify tiles");
        foreach (var keyValuePair in tiles)
        {
            Beautify(keyValuePair.Key, keyValuePair.Value);
        }
    }

    public void MakeStatic()
    {
        // Combines everything under staticTileRoot, so static tiles should already be placed and
        // sized, i.e. after Beautify.
        BatchingUtility.Combine(staticTileRoot.gameObject, true);
    }

    public void Revert()
    {
        // Stops this level's coroutines, including a BuildLevel still in progress, before
        // resetting the data and then every tile.
        StopAllCoroutines();
        levelData.Revert();

        foreach (Tile tile in tiles.Values)
        {
            tile.Revert(this);
            if (tile.data.type == TileType.End)
            {
                tile.Colorize(true);
            }
        }
    }

    /// <summary>
    /// Tiles are destroyed here rather than returned to LeanPool as RemoveTileAtPosition does.
    /// </summary>
    public void DestroyGameObjects()
    {
        foreach (Tile tile in tiles.Values)
        {
            Destroy(tile.gameObject);
        }

        foreach (var spline in splinesForLayer.Values)
        {
            if (spline != null && spline.gameObject != null)
            {
                Destroy(spline.gameObject);
            }
        }

        tiles.Clear();
        splinesForLayer.Clear();
    }

    private Dictionary<int, RuntimeSegment> segmentToSpline = new Dictionary<int, RuntimeSegment>();

    [Serializable]
    public class RuntimeSegment
    {
        public Position start;
        public Position end;
        public CurvySpline spline;

        public List<EnvironmentItem> env;

        public void OnEnvLoadSuccess(List<EnvironmentItem> items)
        {
            env.AddRange(items);
        }
    }

    private float tileWidth = 1.0f;
    private float tileHeight = 1.0f;
    private float smallHeight = 0.2f;

    private Dictionary<Position, Tile> tiles = new Dictionary<Position, Tile>();

    private Dictionary<int, GameSpline> splinesForLayer = new Dictionary<int, GameSpline>();

    /// <summary>
    /// Matches only on index, inclusive at both ends, and ignores layer and height. The first match
    /// in dictionary enumeration order wins, and null means no segment covers the index.
    /// </summary>
    private RuntimeSegment GetSegmentForPosition(Position p)
    {
        foreach (KeyValuePair<int, RuntimeSegment> keyValuePair in segmentToSpline)
        {
            if (keyValuePair.Value.start.index <= p.index && keyValuePair.Value.end.index >= p.index)
            {
                return keyValuePair.Value;
            }
        }
        return null;
    }

    public struct WorldCoords
    {
        public Vector3 position;
        public Quaternion rotation;

        public WorldCoords(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    /// <summary>
    /// Without a spline for the layer, the result is x = index * tileWidth, y = height *
    /// tileHeight, z = 0, with no rotation. With a spline, only x and z come from the curve, and y
    /// keeps the grid height.
    /// </summary>
    public WorldCoords GetWorldCoordsForPosition(Position position)
    {
        Vector3 wPos;
        wPos.x = position.index * tileWidth;
        wPos.y = position.height * tileHeight;
        wPos.z = 0.0f;
        Quaternion rotation = Quaternion.identity;

        GameSpline spline = null;

        if (splinesForLayer != null)
            splinesForLayer.TryGetValue(position.layer, out spline);

        if (spline != null)
        {
            var segment = GetSegmentForPosition(position);
            if (segment != null && segment.spline != null)
            {
                // Distance is measured from the segment's own start. For example, with tileWidth 1
                // and start index 4, index 7 lies 3 units along the segment spline.
                float distanceToPosition = (position.index - segment.start.index) * tileWidth;
                Vector3 tangentByDistance = segment.spline.GetTangentByDistance(distanceToPosition);
                Vector3 vector;

                // Past the spline's end, the point is anchored at the last whole tile on the curve
                // and extended straight along the tangent. With length 5.5 and distance 8,
                // tilesOnSpline is 5, so the result is the point at 5 plus 3 tile widths along the
                // tangent.
                if (distanceToPosition > segment.spline.Length)
                {
                    int tilesOnSpline = Mathf.FloorToInt(segment.spline.Length / tileWidth);
                    vector = segment.spline.InterpolateByDistance(tilesOnSpline * tileWidth);
                    vector += (tangentByDistance * tileWidth) * (position.index - segment.start.index - tilesOnSpline);
                }
                else
                {
                    vector = segment.spline.InterpolateByDistance(distanceToPosition);
                }

                wPos.x = vector.x;
                wPos.z = vector.z;
                // LookRotation points local +Z along the tangent, and the extra -90 degree yaw
                // turns local +X onto it, so a tile's X axis follows the direction of increasing
                // index.
                rotation = Quaternion.LookRotation(tangentByDistance) * Quaternion.Euler(0f, -90f, 0f);
            }
            else
            {
                // No segment covers this index, so the layer spline is sampled from index 0
                // instead.
                float distanceToPosition = position.index * tileWidth;
                Vector3 tangentByDistance = spline.CurvySpline.GetTangentByDistance(distanceToPosition);


                try
                {
                    segment = GetLastSegment();
                }
                catch
                {
                    segment = null;
                }
                
                Vector3 vector;
                // In a daily challenge, positions outside every segment are always extrapolated
                // from the end of the newest segment, with whole tiles counted from that segment's
                // start, whatever the distance.
                if (GameController.Instance != null && GameController.Instance.IsDailyChallenge && segment != null && segment.spline != null)
                {
                    distanceToPosition = (position.index - segment.start.index) * tileWidth;
                    tangentByDistance = segment.spline.GetTangentByDistance(distanceToPosition);
                    var tilesOnSpline = Mathf.FloorToInt(segment.spline.Length / tileWidth);
                    vector = segment.spline.InterpolateByDistance(tilesOnSpline * tileWidth);
                    vector += (tangentByDistance * tileWidth) * (position.index - segment.start.index - tilesOnSpline);
                } else if (distanceToPosition > spline.CurvySpline.Length)
                {
                    int tilesOnSpline = Mathf.FloorToInt(spline.CurvySpline.Length / tileWidth);
                    vector = spline.CurvySpline.InterpolateByDistance(tilesOnSpline * tileWidth);
                    // Same extrapolation as the segment case, but counted from index 0 of the
                    // layer spline.
                    vector += (tangentByDistance * tileWidth) * (position.index - tilesOnSpline);
                }
                else
                {
                    vector = spline.CurvySpline.InterpolateByDistance(distanceToPosition);
                }
                wPos.x = vector.x;
                wPos.z = vector.z;
                rotation = Quaternion.LookRotation(tangentByDistance) * Quaternion.Euler(0f, -90f, 0f);
            }
        }
        return new WorldCoords(wPos, rotation);
    }

    public WorldCoords GetWorldCoordsForPosition(int index, int height, int layer)
    {
        return GetWorldCoordsForPosition(new Position(index, height, layer));
    }

    public Tile GetTile(Position position)
    {
        Tile tile = null;

        if (tile == null)
        {
            tiles.TryGetValue(position, out tile);
        }

        return tile;
    }
    
    public Tile GetTile(int index, int height, int layer)
    {
        return GetTile(new Position(index, height, layer));
    }

    /// <summary>
    /// Returns Int32.MaxValue when no tile sits at that index.
    /// </summary>
    public int GetLevelMinHeight(int index)
    {
        int min = Int32.MaxValue;
        foreach (var tilesPair in Tiles)
        {
            if (tilesPair.Value.data.position.height < min && tilesPair.Value.data.position.index == index)
            {
                min = tilesPair.Value.data.position.height;
            }
        }

        return min;
    }
    
    /// <summary>
    /// Returns Int32.MaxValue for an empty level.
    /// </summary>
    public int GetLevelMinHeight()
    {
        int min = Int32.MaxValue;
        foreach (var tilesPair in Tiles)
        {
            if (tilesPair.Value.data.position.height < min)
            {
                min = tilesPair.Value.data.position.height;
            }
        }

        return min;
    }
    
    /// <summary>
    /// Starts from 0, so an empty level or one with only negative indices yields 0.
    /// </summary>
    public int GetLevelMaxIndex()
    {
        int max = 0;
        foreach (var tilesPair in Tiles)
        {
            if (tilesPair.Value.data.position.index > max)
            {
                max = tilesPair.Value.data.position.index;
            
            }
        }

        return max;
    }

    public void PickUp(TileData tileData)
    {
        Tile tile = null;

        if (tiles.TryGetValue(tileData.position, out tile))
        {
            tile.DoPickup();
        }
    }

    public void ActivateCheckpoint(TileData tileData)
    {
        Tile tile = null;

        if (tiles.TryGetValue(tileData.position, out tile))
        {
            tile.ActivateCheckpoint();
        }
    }

    #region Level events listening

    public void MoveTile(Position from, int offset)
    {
        Tile fromTile = GetTile(from);

        if (fromTile != null)
            fromTile.MoveTo(offset);
        else
            Logger.LogWarning("From tile is null: " + from);
    }

    /// <summary>
    /// Only tiles active in the hierarchy fall, so tiles hidden by Beautify are skipped.
    /// </summary>
    public void FallDown()
    {
        foreach (var tile in tiles.Values)
        {
            if (tile != null && tile.gameObject.activeInHierarchy)
                tile.FallDown(0.2f);
        }
    }

    #endregion

    private void OnTileCreated(TileData tileData)
    {
        CreateTile(tileData);
    }

    private void CreateTile(TileData tileData)
    {
        Tile tilePrefab = tilePrefabProvider.GetTilePrefab(tileData.type);

        if (tilePrefab == null || tileData == null || tileData.type == TileType.None)
            return;

        // Clearing the slot first keeps tiles.Add from throwing on a duplicate Position and
        // returns the old object to the pool.
        RemoveTileAtPosition(tileData.position);

        WorldCoords wPos = GetWorldCoordsForPosition(tileData.position);
        Tile tileObject = LeanPool.Spawn(tilePrefab, wPos.position, wPos.rotation);

        tiles.Add(tileData.position, tileObject);
        tileObject.data = tileData;
        if (Array.IndexOf(staticTileTypes, tileObject.data.type) >= 0)
        {
            // worldPositionStays is false, so the spawned position and rotation are kept as local
            // values under the chosen root.
            tileObject.transform.SetParent(staticTileRoot, false);
        }
        else
        {
            tileObject.transform.SetParent(dynamicTileRoot, false);
        }
        tileObject.transform.localScale = Vector3.one;

        // Data, parent and scale are all set before the tile's own Initialize runs.
        tileObject.Initialize(this, isInEditor);
    }

    private void OnTileRemoved(Position position)
    {
        RemoveTileAtPosition(position);
    }

    private void RemoveTileAtPosition(Position position)
    {
        Tile tileObject = null;

        if (tiles.TryGetValue(position, out tileObject))
        {
            // The object is deactivated before it goes back to LeanPool, and the map entry is
            // removed; an empty position is ignored.
            tileObject.gameObject.SetActive(false);
            LeanPool.Despawn(tileObject.gameObject, 0.0f);
            tiles.Remove(position);
        }
    }

    /// <summary>
    /// Merges a vertical run of tiles into one drawn column. Only the top tile of a run does the
    /// work, and a tile marked beautifySeparator starts its own run even with a tile above it.
    /// </summary>
    private void Beautify(Position position, Tile currentTile)
    {
        currentTile.single = true;

        if (!currentTile.beautifySeparator)
        {
            if (tiles.ContainsKey(new Position(position.index, position.height + 1, position.layer)))  // This is not the start of the column, return
            {
                return;
            }
        }

        LinkedList<Tile> column = new LinkedList<Tile>();

        Position searchPosition = position;
        column.AddLast(currentTile);

        bool isCeilingSpike = false;

        while (true)
        {
            Tile tileBellow = null;
            // Walks downward one height at a time until a gap or a separator. Ceiling spikes are
            // separators that still join the column.
            searchPosition.height -= 1;
            if (!tiles.TryGetValue(searchPosition, out tileBellow))
            {
                break;
            }

            // Overwritten for each tile found, so after the loop it is true only when the lowest
            // tile examined is a ceiling spike.
            isCeilingSpike = tileBellow.data.type == TileType.CeilingSpike;

            if (tileBellow.beautifySeparator && tileBellow.data.type != TileType.CeilingSpike)
            {
                break;
            }

            column.AddLast(tileBellow);
        }

        if (column.Count > 1)
        {
            Tile current = column.First.Value;
            current.beautifyColoumnHeight = column.Count;
            // A run of 3 tiles with tileHeight 1 and smallHeight 0.2 gives 2.2. If the bottom is a
            // ceiling spike, it gives 2.0 and the glow is hidden.
            float newHeight = ((column.Count - 1) * tileHeight) + smallHeight;

            if (isCeilingSpike)
            {
                current.belowPlatformGlow.gameObject.SetActive(false);
                newHeight = newHeight - smallHeight;
            }

            current.SetCylinderSize(new Vector2(tileWidth, newHeight));

            foreach (var columnTile in column)
            {
                // Every tile but the top and any ceiling spikes is hidden and flagged, so the top
                // tile's resized cylinder stands in for them.
                if (columnTile != current && columnTile.data.type != TileType.CeilingSpike)
                {
                    columnTile.gameObject.SetActive(false);
                    columnTile.hiddenByBeautify = true;
                }
                else
                {
                    columnTile.gameObject.SetActive(true);
                    columnTile.hiddenByBeautify = false;
                }
            }

            current.single = false;

            if (current.data.type == TileType.VerticalGrowing)
            {
                // A growHeight of 1 - count, e.g. -2 for a 3-tile run, keeps the top tile marked
                // single.
                if (current.data.growingTileData.growHeight == (-1 * column.Count) + 1)
                {
                    current.single = true;
                    return;
                }
            }
        }
        else
        {
            Tile current = column.First.Value;
            current.gameObject.SetActive(true);
            current.hiddenByBeautify = false;
            current.SetCylinderSize(new Vector2(tileWidth, smallHeight));

            if (current.data.type == TileType.VerticalGrowing)
            {
                // A lone growing tile that will grow upward is not treated as single.
                if (current.data.growingTileData.growHeight > 0)
                {
                    current.single = false;
                }
            }
        }
    }
}
