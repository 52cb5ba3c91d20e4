/*
 * Holds one level's tile matrix, the spline prefab for each layer, the environment name, theme and
 * minimum height, and FullSerializer saves only the fsProperty fields. Loading goes through
 * SerializedLevelDataManager, and the editor methods add, remove and shift tiles while raising
 * onTileCreated and onTileRemoved. Prepare scans every tile to fill the start and end positions,
 * the moving-tile set and the growing-tile offsets that GetTileGrowingAdjusted and Beat read;
 * until it runs these stay empty or default. On each beat, Beat toggles the moving tiles near the
 * ball and their neighbours, then writes the changed tiles back into the matrix. The height
 * queries scan a column for the nearest solid or empty cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using ALLETOR;
using UnityEngine;

[fsObject]
public class LevelData
{
    #region Fields

    [fsProperty]
    public SparseMatrixTileData tiles;
    [fsProperty]
    public string environmentName;
    [fsProperty]
    public int minHeight;
    [fsProperty]
    public ThemeId themeId;
    /// <summary>
    /// Not serialized; Prepare sets it from the Start tile, and it stays (0, 0, 0) when no Start
    /// tile exists.
    /// </summary>
    private Position startPosition;
    private Position endPosition;

    /// <summary>
    /// Contains the Spline data for each layer. If the int key doesn't have a spline data, then it doesn't have a spline.
    /// </summary>
    [fsProperty]
    public Dictionary<int, SplineData> splinesForLayer = new Dictionary<int, SplineData>();

    /// <summary>
    /// Positions of HorizontalMoving tiles, rebuilt by Prepare and walked by Beat on every beat.
    /// </summary>
    private HashSet<Position> movingTiles = new HashSet<Position>();

    /// <summary>
    /// Maps a grown-to position to the height offset back to the growing tile's stored cell, and
    /// Prepare rebuilds it. Example: a growing tile at height 2 with growHeight 3 is keyed at
    /// height 5 with offset -3.
    /// </summary>
    private Dictionary<Position, int> growingTilesAdjustedPositions = new Dictionary<Position, int>();

    #endregion

    #region Properties

    [fsIgnore]
    public Position StartPosition { get { return startPosition; } }
    [fsIgnore]
    public Position EndPosition { get { return endPosition; } }

    #endregion

    #region Event_Handlers
    /// <summary>
    /// Each event starts as an empty lambda, so it can be invoked with no subscribers and without a
    /// null check.
    /// </summary>
    public Action<Position> onMovingTileMoved = a => { };

    public Action<TileData> onTileCreated = a => { };
    public Action<Position> onTileRemoved = a => { };

    #endregion

    #region Public_Methods

    public static LevelData CreateFromSave(string saveName)
    {
        // Reads from the resources directory as a level save, and the result is null when the
        // loaded content is null or empty (see Deserialize).
        return SerializedLevelDataManager.LoadLevelData(saveName, FileManager.DirectoryType.ResourcesDirectory,
            FileManager.FileType.LevelSave);
    }

    public TileData GetTile(Position position)
    {
        return GetTile(position.index, position.height, position.layer);
    }

    public TileData GetTile(int index, int height, int layer)
    {
        // With no matrix, a fresh Empty tile is returned and not stored, so callers never have to
        // check tiles for null.
        if (tiles == null)
        {
            return new TileData(index, height, layer, TileType.Empty);
        }

        return tiles[index, height, layer];
    }

    public TileData GetTileGrowingAdjusted(int index, int height, int layer)
    {
        return GetTileGrowingAdjusted(new Position(index, height, layer));
    }

    public TileData GetTileGrowingAdjusted(Position position)
    {
        int growingOffset;
        // TryGetValue leaves the offset at 0 on a miss, so positions with no growing offset read
        // the tile unchanged. With the offset -3 from the field example, a lookup at height 5
        // reads height 2.
        growingTilesAdjustedPositions.TryGetValue(position, out growingOffset);
        return GetTile(new Position(position.index, position.height + growingOffset, position.layer));
    }

    public bool IsEndTile(Position position)
    {
        // If no End tile has been found, endPosition is (0, 0, 0), so only that position matches.
        return endPosition == position;
    }

    public int GetTargetHeightForTile(int index, int height, int layer)
        {
        return CalculateTargetHeight(index, height, layer);
        }


    public int GetTargetHeightForTile(Position position)
    {
        return CalculateTargetHeight(position.index, position.height, position.layer);
    }

    public LinkedList<TileData> ListPickups(PickupType pickupType)
    {
        // Walks every tile in the matrix and keeps those whose pickup type matches.
        var list = new LinkedList<TileData>();
        foreach (var tile in tiles)
        {
            if (tile.pickupData.type == pickupType)
            {
                list.AddLast(tile);
            }
        }

        return list;
    }

    public void AddSpline(int layer, SplineData splineData)
    {
        // Each layer has at most one spline, so a second call for the same layer replaces the
        // first.
        if (splinesForLayer.ContainsKey(layer))
        {
            splinesForLayer[layer] = splineData;
            return;
        }

        splinesForLayer.Add(layer, splineData);
    }

    #endregion

    #region Editor_Only

    public void CreateTile(TileData tileData)
    {
        // A null tile is ignored and raises no event. Otherwise the matrix is created on first
        // use, any tile at the same position is replaced, and onTileCreated fires after the store.
        if (tileData == null)
            return;
        if (tiles == null)
            tiles = new SparseMatrixTileData();
        tiles[tileData.position.index, tileData.position.height, tileData.position.layer] = tileData;
        onTileCreated(tileData);
    }

    public void RemoveTileAtPosition(Position position)
    {
        // Creating an empty matrix here lets RemoveAt run on a level with no tiles, and
        // onTileRemoved is raised after the call in every case.
        if (tiles == null)
            tiles = new SparseMatrixTileData();
        tiles.RemoveAt(position.index, position.height, position.layer);
        onTileRemoved(position);
    }

    /// <summary>
    /// Doesn't change anything on LevelData. It is only used by the workspace. Adds empty tiles to facilitate growing tile and horizontal moving tile functionalities. 
    /// </summary>
    public void Prepare()
    {
        Logger.Log("Prepare levelData");
        movingTiles = new HashSet<Position>();
        startPosition = new Position();
        endPosition = new Position();
        // The tiles to write back are gathered here and stored after the scan, so the matrix is
        // never assigned to while it is being enumerated.
        var emptyTilesToGrow = new LinkedList<TileData>();
        TileData emptyTile = null;
        growingTilesAdjustedPositions =
            new Dictionary<Position, int>(); //new dictionary because TileData order has changed.
        foreach (var tileData in tiles)
        {
            if (tileData.type == TileType.VerticalGrowing)
            {
                //set offset for animation
                growingTilesAdjustedPositions.Add(
                    new Position(tileData.position.index, tileData.position.height + tileData.growingTileData.growHeight,
                        tileData.position.layer), -tileData.growingTileData.growHeight);

                //if growing down 
                if (tileData.growingTileData.growHeight < 0)
                {
                    //add empty tile for positions being grown
                    for (var i = 0; i < Mathf.Abs(tileData.growingTileData.growHeight); i++)
                    {
                        // When a tile grows down by g cells, the cells from its height down to
                        // height - g + 1 are marked empty. For example, a tile at height 5 with
                        // growHeight -2 marks heights 5 and 4.
                        emptyTile = tiles[tileData.position.index, tileData.position.height - i,
                            tileData.position.layer];
                        emptyTile.IsEmpty = true;
                        emptyTilesToGrow.AddLast(emptyTile);
                    }

                    //make original tile empty
                    emptyTile = tiles[tileData.position.index,
                        tileData.position.height - Mathf.Abs(tileData.growingTileData.growHeight),
                        tileData.position.layer];
                    // The cell at height - g, which is height 3 in that example, is marked not
                    // empty.
                    emptyTile.IsEmpty = false;
                    emptyTilesToGrow.AddLast(emptyTile);
                }

                //if growing up
                if (tileData.growingTileData.growHeight > 0)
                {
                    //add empty tile for positions being grown
                    for (var i = 1; i <= Mathf.Abs(tileData.growingTileData.growHeight); i++)
                    {
                        // When a tile grows up by g cells, the cells from height + 1 to height + g
                        // are marked not empty. For example, a tile at height 2 with growHeight 3
                        // marks heights 3, 4 and 5.
                        emptyTile = tiles[tileData.position.index, tileData.position.height + i,
                            tileData.position.layer];
                        emptyTile.IsEmpty = false;
                        emptyTilesToGrow.AddLast(emptyTile);
                    }
                }
            }

            if (tileData.type == TileType.HorizontalMoving)
            {
                movingTiles.Add(tileData.position);
            }

            // If several Start or End tiles exist, the last one enumerated sets the position.
            if (tileData.type == TileType.Start)
            {
                startPosition = tileData.position;
            }

            if (tileData.type == TileType.End)
            {
                endPosition = tileData.position;
            }
        }

        //Add empty tiles
        foreach (var emptyTileToGrow in emptyTilesToGrow)
        {
            tiles[emptyTileToGrow.position] = emptyTileToGrow;
        }

        Logger.Log("Prepare finished");
        tiles.RecalculateBoundsOnDelete();
    }

    /// <summary>
    /// Doesn't change anything on LevelData. It is only used by the workspace.
    /// </summary>
    public void Revert()
    {
        Logger.Log("Revert levelData");
        //Restore old height and empty state
        foreach (var tileData in tiles)
        {
            tileData.Revert();
        }
    }

    //Tiles cannot be moved because the animation of items in unity doesn't work with fractional numbers, making the items shift to the left.
    //Instead create a clone of the tile with the desired offset and remove the original tile.
    public void Insert(int fromIndex, int selectedLayer, int insertValue)
    {
        // A negative insertValue starts the shift one index later. Example: with fromIndex 5 and
        // insertValue -1, tiles at index 6 and beyond move one step left, so the tile from 6 lands
        // on 5 and replaces whatever was there. With insertValue 2, tiles from index 5 on move to
        // index 7 on.
        fromIndex = insertValue < 0 ? fromIndex + 1 : fromIndex;

        var tilesToShift = new LinkedList<TileData>();
        //Clone tiles after fromIndex
        foreach (var tile in tiles)
        {
            // Only tiles on selectedLayer are shifted, and other layers keep their indices.
            if (tile.position.index >= fromIndex && tile.position.layer == selectedLayer)
            {
                tilesToShift.AddLast(tile.CreateClone());
            }
        }

        //Remove original tiles after fromIndex
        foreach (var tileToShift in tilesToShift)
        {
            // Every original is removed before any clone is placed, so a clone never lands on an
            // original that has yet to move. Each removal and each creation raises its event.
            RemoveTileAtPosition(tileToShift.position);
        }

        //create clones after fromIndex offset on the X axis
        foreach (var tileChanged in tilesToShift)
        {
            tileChanged.position.index += insertValue;
            CreateTile(tileChanged);
        }
    }

    #endregion

    #region Instance_Methods

    public void Beat(int beatIndex)
    {
        var ballPosition = GameController.Instance.ballController.ball.GetPosition();
        // The window runs from 7 indices behind the ball to 15 ahead. With the ball at index 20,
        // moving tiles at 13 through 35 are updated and the others keep their state.
        var leftRange = 7;
        var rightRange = 15;

        //Change affected moving tile
        HashSet<TileData> affectedTiles = new HashSet<TileData>();
        // This pass sets every moving tile's own state before the neighbour pass below reads those
        // states.
        foreach (var movingTilePosition in movingTiles)
        {
            if (movingTilePosition.index >= ballPosition.index - leftRange &&
                movingTilePosition.index <= ballPosition.index + rightRange)
            {
                DoMovingTileSelfState(movingTilePosition, beatIndex, affectedTiles);
            }
        }

        //Change affected neighbour tile
        foreach (var movingTilePosition in movingTiles)
        {
            if (movingTilePosition.index >= ballPosition.index - leftRange &&
                movingTilePosition.index <= ballPosition.index + rightRange)
            {
                DoMovingTileNeighbourState(movingTilePosition, beatIndex, affectedTiles);
                // onMovingTileMoved fires for every tile in the window on every beat, including
                // beats where its state does not change.
                onMovingTileMoved(movingTilePosition);
            }
        }

        //Commit changes to sparsearray
        foreach (var affectedTile in affectedTiles)
        {
            // The changed tiles are written back into the matrix at their own positions.
            tiles[affectedTile.position] = affectedTile;
        }
    }

    /// <summary>
    /// Runs the four-beat cycle of a moving tile. When beatIndex % 4 is 0 the tile takes the side
    /// opposite its original one, at 2 it returns, and at 1 and 3 it keeps its state. The tile
    /// reads as empty while it is on the opposite side, and the neighbour on that side gets
    /// ClearIsEmpty. Example with originalState Right: beat 8 sets Left and empties the tile, and
    /// beat 10 sets Right again.
    /// </summary>
    private void DoMovingTileSelfState(Position movingTilePosition, int beatIndex, HashSet<TileData> affectedTiles)
    {
        var movingTile = GetTile(movingTilePosition);
        TileData tileData = null;
        if (movingTile.movingTileData.originalState == MovingTileState.Right)
        {
            if (beatIndex % 4 == 0)
            {
                //Affect current
                movingTile.movingTileData.state = MovingTileState.Left;
            }

            if (beatIndex % 4 == 2)
            {
                //Revert current
                movingTile.movingTileData.state = MovingTileState.Right;
            }

            movingTile.IsEmpty = movingTile.movingTileData.state == MovingTileState.Left;

            //affect neighbour
            tileData = GetTile(movingTile.position.index - 1,
                movingTile.position.height, movingTile.position.layer);
        }

        if (movingTile.movingTileData.originalState == MovingTileState.Left)
        {
            if (beatIndex % 4 == 0)
            {
                //Affect current
                movingTile.movingTileData.state = MovingTileState.Right;
            }

            if (beatIndex % 4 == 2)
            {
                //Revert current
                movingTile.movingTileData.state = MovingTileState.Left;
            }

            movingTile.IsEmpty = movingTile.movingTileData.state == MovingTileState.Right;
            //affect neighbour
            tileData = GetTile(movingTile.position.index + 1,
                movingTile.position.height, movingTile.position.layer);
        }

        affectedTiles.Add(movingTile);
        //affect neighbour
        tileData.ClearIsEmpty();
        if (!affectedTiles.Contains(tileData))
            affectedTiles.Add(tileData);
    }

    /// <summary>
    /// The neighbour is the cell the tile moves into (index - 1 for Right, index + 1 for Left), and
    /// its target is empty while the tile is back on its original side. Only a neighbour that is
    /// empty at this point takes that value; a solid neighbour is left as it is.
    /// </summary>
    private void DoMovingTileNeighbourState(Position movingTilePosition, int beatIndex, HashSet<TileData> affectedTiles)
    {
        var movingTile = GetTile(movingTilePosition);
        TileData affectedTile = null;
        var shouldBeEmpty = true;
        if (movingTile.movingTileData.originalState == MovingTileState.Right)
        {
            affectedTile = GetTile(movingTile.position.index - 1, movingTile.position.height,
                movingTile.position.layer);
            shouldBeEmpty = movingTile.movingTileData.state == MovingTileState.Right;
        }

        if (movingTile.movingTileData.originalState == MovingTileState.Left)
        {
            affectedTile = GetTile(movingTile.position.index + 1, movingTile.position.height,
                movingTile.position.layer);
            shouldBeEmpty = movingTile.movingTileData.state == MovingTileState.Left;
        }

        Logger.Log("affectedTile: " + affectedTile.IsEmpty);
        Logger.Log("shouldBeEmpty: " + shouldBeEmpty);

        if (affectedTile.IsEmpty)
        {
            affectedTile.IsEmpty = shouldBeEmpty;
        }

        if (!affectedTiles.Contains(affectedTile))
            affectedTiles.Add(affectedTile);
    }

    /// <summary>
    /// On an empty cell, scans down from height to 0 and returns the first solid height, or -1 if
    /// everything below is empty. On a solid cell, scans up and returns the top of the solid run,
    /// capped at 29. Example: with solid cells at heights 3 to 5, a query at 3 stops at empty 6 and
    /// returns 5, and a query at 8 also returns 5.
    /// </summary>
    private int CalculateTargetHeight(int index, int height, int layer)
    {
        var targetHeight = 0;

        if (GetTile(index, height, layer).IsEmpty)
        {
            var newHeight = height;
            for (; newHeight >= 0; newHeight--)
            {
                if (!GetTile(index, newHeight, layer).IsEmpty)
                {
                    break;
                }
            }

            targetHeight = newHeight;
        }
        else
        {
            var newHeight = height + 1;
            for (; newHeight < 30; newHeight++)
            {
                if (GetTile(index, newHeight, layer).IsEmpty)
                {
                    break;
                }
            }

            targetHeight = newHeight - 1;
        }

        return targetHeight;
    }

    /// <summary>
    /// Gives the height of this level's right-most entry minus the other level's left-most entry;
    /// heights 4 and 1 give 3.
    /// </summary>
    public int CalculateShiftOnY(LevelData other)
    {
        var right = tiles.GetRightMost();
        var left = other.tiles.GetLeftMost();

        return right.height - left.height;
    }

    #endregion
}
