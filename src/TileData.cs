/*
 * One tile of a level: its grid position, type and the payloads of the types that carry one
 * (pickup, horizontal move, vertical growth, checkpoint). IsEmpty says whether the tile stands
 * empty in the workspace; it follows the type unless the workspace overrides it (growing and
 * moving tiles), and ClearIsEmpty or Revert drop the override.
 */
using System;
using FullSerializer;

[Serializable]
[fsObject]
public class TileData
{
    public Position position;
    public TileType type;
    public PickupData pickupData;
    public MovingTileData movingTileData;
    public GrowingTileData growingTileData;
    public CheckpointData checkpointData;

    [NonSerialized]
    private bool? isEmptyOverride;

    public TileData()
    {
    }

    public TileData(int index, int height) : this(index, height, 0, TileType.Empty)
    {
    }

    public TileData(int index, int height, int layer, TileType type)
    {
        position = new Position(index, height, layer);
        this.type = type;
    }

    public TileData(TileData other)
    {
        position = other.position;
        type = other.type;
        pickupData = other.pickupData;
        movingTileData = other.movingTileData;
        growingTileData = other.growingTileData;
        checkpointData = other.checkpointData;
    }

    [fsIgnore]
    public bool IsEmpty
    {
        get { return isEmptyOverride ?? type == TileType.Empty; }
        set { isEmptyOverride = value; }
    }

    public void ClearIsEmpty()
    {
        isEmptyOverride = null;
    }

    /// <summary>
    /// Undoes what the workspace changed: the empty state and the moving tile's current state.
    /// </summary>
    public void Revert()
    {
        ClearIsEmpty();
        movingTileData.state = movingTileData.originalState;
    }

    public TileData CreateClone()
    {
        return new TileData(this);
    }

    /// <summary>
    /// A tile stands for its cell: two tiles at the same position are equal, so a selection of
    /// clones finds and removes the cell's own tile.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is TileData other && position == other.position;
    }

    public override int GetHashCode()
    {
        return position.GetHashCode();
    }
}
