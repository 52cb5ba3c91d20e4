/*
 * Drives a level during play. It either builds a fresh Level from levelPrefab or reuses a
 * persistent one after Revert, subscribes to GameController events, and answers each beat. On
 * every beat it advances the level data, triggers growing tiles near the ball once each, and
 * reacts to the ball landing on tiles. tilesThatDoneTheirAction is reset on every build so growing
 * tiles can fire again after a restart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelController : MonoBehaviour, IBeatListener
{
    public Level levelPrefab;

    [HideInInspector] public Level level;

    private ConfigDatabase.LevelConfig levelConfig;
    
    /// <summary>
    /// Growing tiles that have already grown since the last build; it keeps each tile from growing
    /// more than once.
    /// </summary>
    private HashSet<Tile> tilesThatDoneTheirAction = new HashSet<Tile>();

    public Action<Tile> onJumpedOnTile = (a) => { };

    /// <summary>
    /// The build order matters. Beautify needs every tile to exist, and MakeStatic comes after
    /// Beautify has sized and hidden tiles. GameController events are subscribed only when
    /// isRestarted is false, so a restart does not attach the handlers twice.
    /// </summary>
    public IEnumerator BuildLevel(LevelData levelData, ThemeId theme, bool isRestarted = false)
    {
        levelConfig = ConfigDatabase.Instance.levelConfig;
        float tileWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
        float tileHeight = ConfigDatabase.Instance.levelConfig.tileHeight;
        float smallHeight = ConfigDatabase.Instance.levelConfig.smallHeight;

        level = Instantiate(levelPrefab, Vector3.zero, Quaternion.identity);

        level.Initialize(theme, new Tile3DPrefabProvider(theme), tileWidth, tileHeight, smallHeight, false);
        level.SetLevelData(levelData);
        level.transform.SetParent(transform, true);
        level.transform.localScale = Vector3.one;

        yield return StartCoroutine(level.BuildLevel(-1, true));
        level.Prepare();
        level.Beautify();
        level.MakeStatic();

        tilesThatDoneTheirAction = new HashSet<Tile>();

        level.LevelData.onMovingTileMoved = OnMovingTileMoved;
        if (!isRestarted)
        {
            GameController.Instance.onPickup += OnPickUp;
            GameController.Instance.onCheckpoint += OnCheckpoint;
            GameController.Instance.onBallKilled += OnBallKilled;
            GameController.Instance.onInitialized += OnGameInitialized;
            GameController.Instance.onGameEnded += OnGameEnded;
        }
    }

    /// <summary>
    /// Reuses an already built level, and Revert restores its state in place of rebuilding tiles.
    /// Unlike the coroutine overload, this overload does not subscribe to onGameEnded.
    /// </summary>
    public void BuildLevel(Level persistentLevel, bool isRestarted = false)
    {
        levelConfig = ConfigDatabase.Instance.levelConfig;

        level = persistentLevel;
        level.gameObject.SetActive(true);
        level.transform.SetParent(transform);
        level.transform.localScale = Vector3.one;

        level.Revert();

        tilesThatDoneTheirAction = new HashSet<Tile>();

        level.LevelData.onMovingTileMoved = OnMovingTileMoved;
        if (!isRestarted)
        {
            GameController.Instance.onPickup += OnPickUp;
            GameController.Instance.onCheckpoint += OnCheckpoint;
            GameController.Instance.onBallKilled += OnBallKilled;
            GameController.Instance.onInitialized += OnGameInitialized;
        }
    }

    private void OnGameInitialized()
    {
        // Runs beat 0 once when the game initialises, so tiles near the start position react
        // before the first real beat.
        Beat(0, 0.0f);
    }

    private void OnBallKilled()
    {

    }

    private IEnumerator DisableLevelAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        level.gameObject.SetActive(false);
    }

    private void OnGameEnded(bool success)
    {
    }

    #region Level events listening

    void OnMovingTileMoved(Position position)
    {
        TileData data = level.LevelData.GetTile(position);

        int offset = 0;

        // The offset compares the original state with the current one: Left to Right gives +1,
        // Right to Left gives -1, and an unchanged state gives 0.
        if (data.movingTileData.originalState == MovingTileState.Left && data.movingTileData.state == MovingTileState.Left) offset = 0;
        if (data.movingTileData.originalState == MovingTileState.Left && data.movingTileData.state == MovingTileState.Right) offset = 1;
        if (data.movingTileData.originalState == MovingTileState.Right && data.movingTileData.state == MovingTileState.Left) offset = -1;
        if (data.movingTileData.originalState == MovingTileState.Right && data.movingTileData.state == MovingTileState.Right) offset = 0;

        level.MoveTile(data.position, offset);
    }

    private void OnPickUp(TileData tile)
    {
        StartCoroutine(OnPickupCoroutine(tile));
    }

    private IEnumerator OnPickupCoroutine(TileData tile)
    {
        // The pickup on the tile is deferred by one frame.
        yield return null;
        level.PickUp(tile);
    }

    private void OnCheckpoint(TileData tile)
    {
        level.ActivateCheckpoint(tile);
    }

    #endregion

    public void Beat(int beatIndex, float beatTime)
    {
        level.LevelData.Beat(beatIndex);

        Position ballPos = GameController.Instance.ballController.ball.GetPosition();

        foreach (Tile tile in level.growingTiles)
        {
            // A growing tile fires when the ball index is from two below the tile's index up to
            // the tile's index. For a tile at 10, that is ball index 8, 9 or 10.
            if (tile.data.position.index - 2 <= ballPos.index && ballPos.index <= tile.data.position.index && !tilesThatDoneTheirAction.Contains(tile))
            {
                float delta = tile.data.growingTileData.growHeight * levelConfig.tileHeight;
                // With growHeight -2 and tileHeight 1, delta is -2. The flag is true when the
                // beautified column has at most 2 tiles.
                tile.Grow(delta, tile.beautifyColoumnHeight <= -tile.data.growingTileData.growHeight);
                tilesThatDoneTheirAction.Add(tile);
            }
        }
        
        

        // On the beat where the ball changes lane, no tile counts as jumped on.
        if (beatIndex != GameController.Instance.ballController.LaneChangingIndex)
        {
            Tile tile = level.GetTile(ballPos);

            if (tile != null)
            {
                JumpedOnTile(tile);
            }

            TileData tileData = level.LevelData.GetTileGrowingAdjusted(ballPos);
            tile = level.GetTile(tileData.position);

            // The growing-adjusted tile is handled only when its position differs from the ball's,
            // so one tile is not jumped on twice in a beat.
            if (tile != null && tileData.position != ballPos)
            {
                JumpedOnTile(tile);
            }
        }
    }

    private void JumpedOnTile(Tile tile)
    {
        tile.Colorize(true);
        tile.Boing();
        onJumpedOnTile(tile);
    }

    public void Play(float beatLength)
    {
        
    }

    public void Stop()
    {
       
    }

    public void EnteringBeat(int beatIndex, float beatTime)
    {

    }

    public void LeavingBeat(int beatIndex, float beatTime)
    {

    }
}
