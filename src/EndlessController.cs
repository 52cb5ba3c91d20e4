/*
 * Grows a track at runtime by attaching ready-made segments to the right edge of the level. In
 * endless mode each ball action frees tiles far behind the ball and, when the ball nears the right
 * edge, builds one random segment. Daily mode seeds the segment database and builds segments in
 * sequence up to a tile count, either generated or replayed from save data, then caps coins.
 * BuildSegment shifts each segment past the current right-most tile, positions its spline after
 * the previous one, and updates the shared rightMost field that every builder reads. The
 * buildInProgress flag keeps OnBallAction from starting a second build before the current one
 * finishes.
 */
using FluffyUnderware.Curvy;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessController : MonoBehaviour
{
    private static EndlessController instance;
    public static EndlessController Instance
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null check, so the scene search runs only
            // while no instance has been assigned at all.
            if(ReferenceEquals(instance, null))
            {
                instance = FindObjectOfType<EndlessController>();
            }
            return instance;
        }
    }

    public int distanceToSpawn = 10;
    public int distanceToDespawn = 3;
    private void Awake()
    {
        instance = this;
    }

    SortedList<int, string> segmentNamesForIndex = new SortedList<int, string>();

    List<Position> toFree = new List<Position>();

    public Position lastPlayerPos;
    private Position rightMost;

    private LevelData data;
    LevelController levelController;

    bool buildInProgress = false;
    /// <summary>
    /// Ignored while a segment is being built, because rightMost is still changing.
    /// </summary>
    void OnBallAction(BallAction action)
    {
        if (buildInProgress)
            return;

        Position pos = GameController.Instance.ballController.ball.GetPosition();
        lastPlayerPos = pos;
        foreach (TileData tile in levelController.level.LevelData.tiles)
        {
            // Only tiles left of the ball and more than distanceToDespawn away are freed;
            // positions are collected first so the tile collection is not modified while it is
            // being enumerated.
            if(tile.position.index < pos.index && tile.position.DistanceTo(pos) > distanceToDespawn)
            {
                toFree.Add(tile.position);
            }
        }
        for (int i = 0; i < toFree.Count; i++)
        {
            levelController.level.LevelData.RemoveTileAtPosition(toFree[i]);
        }
        toFree.Clear();
        // A new random segment is requested only when the ball is within distanceToSpawn of the
        // right edge; BuildSegment clears buildInProgress when it finishes.
        if (pos.DistanceTo(rightMost) < distanceToSpawn)
        {
            buildInProgress = true;
            LevelData newSegment = SegmentDatabase.Instance.ReadSegment(SegmentDatabase.Instance.RandomSegment(rightMost.index));
            newSegment.tiles.Trim();

            int shiftY = levelController.level.LevelData.CalculateShiftOnY(newSegment);

            StartCoroutine(BuildSegment(rightMost.index, shiftY, newSegment));
        }
    }

    /// <summary>
    /// Keys are segment start indices in ascending order, so this returns the first segment
    /// starting at or after index. With keys 4 and 20, index 10 returns the name stored at 20. It
    /// returns an empty string when no key qualifies or when nothing was recorded, since only the
    /// generating BuildDaily fills the list.
    /// </summary>
    public string GetSegmentNameForIndex(int index)
    {
        foreach(KeyValuePair<int,string> pair in segmentNamesForIndex)
        {
            if(pair.Key >= index)
            {
                return pair.Value;
            }
        }
        return "";
    }
    /// <summary>
    /// Produces the same segment sequence as a seeded daily build without building anything, so the
    /// result can be saved and replayed later.
    /// </summary>
    public DailyChallengeSaveData GetAllDailyLevelData(DailyChallengeData data)
    {
        DailyChallengeSaveData saveData = new DailyChallengeSaveData();
        SegmentDatabase.Instance.InitWithSeed(data.seed, data.weight);
        LevelData newSegment = new LevelData();
        newSegment.tiles = new SparseMatrixTileData();
        for (int i = rightMost.index; i < data.numberOfTiles;)
        {
            Segment segment = SegmentDatabase.Instance.RandomSegment(i);
            LevelData newSegmentData = SegmentDatabase.Instance.ReadSegment(segment);
            saveData.segments.Add(newSegmentData);

            newSegmentData.tiles.RecalculateBoundsOnDelete();
            // The loop advances as BuildSegment moves rightMost: past the segment's own right-most
            // index plus its one-column gap, and bounds are recalculated first so that value is current.
            i += newSegmentData.tiles.GetRightMost().index + 1;
        }
        return saveData;
    }
    /// <summary>
    /// Replays saved segments in order, waiting for each build to finish before starting the next,
    /// because BuildSegment updates rightMost.
    /// </summary>
    public IEnumerator BuildDaily(DailyChallengeData data, DailyChallengeSaveData dailyChallengeSaveData)
    {
        SegmentDatabase.Instance.InitWithSeed(data.seed, data.weight);
        int idx = rightMost.index;
        for (int i = 0; i < dailyChallengeSaveData.segments.Count; i++)
        {

            LevelData segment = dailyChallengeSaveData.segments[i];
            segment.tiles.Trim();

            int shiftY = levelController.level.LevelData.CalculateShiftOnY(segment);
            idx += segment.tiles.GetRightMost().index + 1;
            // idx follows rightMost as BuildSegment moves it, one column past the segment's
            // right-most index. The segment that carries idx to numberOfTiles or beyond is built
            // with a finish tile.
            bool end = idx >= data.numberOfTiles;
            yield return StartCoroutine(BuildSegment(rightMost.index, shiftY, segment, end));

        }
        // The coin cap and MakeStatic apply only after every segment exists.
        SegmentDatabase.Instance.ReduceCoins(levelController.level, data.numberOfCoins);
        levelController.level.MakeStatic();
    }
    /// <summary>
    /// Generates the daily track directly, recording each segment's start index and name.
    /// </summary>
    public IEnumerator BuildDaily(DailyChallengeData data)
    {
        segmentNamesForIndex = new SortedList<int, string>();
        SegmentDatabase.Instance.InitWithSeed(data.seed, data.weight);
        // The loop condition relies on BuildSegment advancing rightMost, which is why each build
        // is awaited.
        while (rightMost.index < data.numberOfTiles)
        {
            Segment segment = SegmentDatabase.Instance.RandomSegment(rightMost.index);
            segmentNamesForIndex.Add(rightMost.index, segment.name);
            LevelData newSegmentData = SegmentDatabase.Instance.ReadSegment(segment);

            newSegmentData.tiles.Trim();

            int shiftY = levelController.level.LevelData.CalculateShiftOnY(newSegmentData);


            // BuildSegment places the segment one column past rightMost, as the loop counts it. For
            // example, rightMost 4, a segment whose right-most index is 10, and 15 tiles gives
            // 4 + 10 + 1 = 15 ≥ 15, so this segment ends the track.
            bool end = rightMost.index + newSegmentData.tiles.GetRightMost().index + 1 >= data.numberOfTiles;
            yield return StartCoroutine(BuildSegment(rightMost.index, shiftY, newSegmentData, end));
        }
        SegmentDatabase.Instance.ReduceCoins(levelController.level, data.numberOfCoins);
        levelController.level.MakeStatic();
    }

    /// <summary>
    /// Attaches one segment: it shifts the segment's tiles by startX + 1 on the index and by shiftY
    /// on the height, places its layer-0 spline after the last runtime segment, registers the
    /// segment, creates the tiles, and ties the spline to the new right-most tile.
    /// </summary>
    private IEnumerator BuildSegment(int startX, int shiftY, LevelData data, bool end = false)
    {
        CurvySpline spline = null;

        if (data.splinesForLayer.ContainsKey(0))
        {
            spline = Resources.Load<CurvySpline>(FileManager.curvyFilesFolderPath + "/" + data.splinesForLayer[0].prefabName);
        }

        GameSpline gameSpline = levelController.level.Spline;
        CurvySpline currentSpanSpline = null;
        if (gameSpline != null)
        {
            currentSpanSpline = gameSpline.GetComponent<CurvySpline>();
        }

        CurvySpline next = null;

        if (spline != null)
        {
            next = Instantiate(spline);
        }

        Position right = new Position();

        data.tiles.RecalculateBoundsOnDelete();

        Position leftMost = data.tiles.GetLeftMost();
        Position rightMost = data.tiles.GetRightMost();
        var leftInFinal = data.tiles[leftMost];
        // The +1 starts the segment one column past startX; a local leftMost index of 0 with
        // startX 4 becomes 5.
        leftMost.index += startX + 1;
        leftMost.height += shiftY;
        rightMost.index += startX + 1;
        rightMost.height += shiftY;

        Level.RuntimeSegment lastSegment = levelController.level.GetLastSegment();
        Level.WorldCoords coords = levelController.level.GetWorldCoordsForPosition(lastSegment.end);
        Vector3 tangentOffset = Vector3.zero;
        try
        {
           // The end tangent of the previous spline scaled by tileWidth offsets the new spline one
           // tile ahead along the track. If this throws, the exception is logged and the offset
           // stays zero.
           tangentOffset = lastSegment.spline.GetTangent(1) * ConfigDatabase.Instance.levelConfig.tileWidth;
        }
        catch (System.Exception e)
        {
            Logger.LogException(e);
        }
        if (next != null)
        {
            foreach (CurvySplineSegment controlPoint in next.ControlPointsList)
            {
                // Each control point's prefab position is treated as an offset from the previous
                // segment's end in world space.
                Vector3 offset = controlPoint.transform.position;
                Vector3 newPos = coords.position + tangentOffset + offset;
                controlPoint.SetPosition(newPos);
            }
        }

        Level.RuntimeSegment runtimeSegment = new Level.RuntimeSegment();
        runtimeSegment.start = leftMost;
        runtimeSegment.end = rightMost;
        runtimeSegment.spline = next;
        runtimeSegment.env = new List<EnvironmentItem>();

        levelController.level.AddNewSegmentSpline(runtimeSegment);
        levelController.level.LevelData.tiles.RecalculateBoundsOnDelete();

        this.rightMost = levelController.level.LevelData.tiles.GetRightMost();

        // Environment and ground are created only once the new spline reports it is initialized;
        // a segment without a layer-0 spline gets neither.
        yield return new WaitWhile(() => next != null && !next.IsInitialized);
        var environmentName = data.environmentName;
        if(next != null && !string.IsNullOrEmpty(environmentName))
        {
            StartCoroutine(EnvironmentManager.Instance.LoadEnvironment(environmentName, next, runtimeSegment.OnEnvLoadSuccess, () => { }, 20 ));
        }
        if (next != null)
            EnvironmentManager.Instance.CreateGround(next);
        if (end)
        {
            // The End tile is placed one index past the segment's local right edge, before the
            // shift loop, so it is shifted along with the other tiles.
            Position p = data.tiles.GetRightMost();
            var finish3D = new TileData(p.index + 1, p.height, p.layer, TileType.End);
            data.tiles[finish3D.position] = finish3D;
        }
        foreach (TileData tile3D in data.tiles)
        {
            tile3D.position.index += startX + 1;
            tile3D.position.height += shiftY;

            levelController.level.LevelData.CreateTile(tile3D);
            if (tile3D.position.index > right.index)
            {
                right = tile3D.position;
            }
        }

        levelController.level.LevelData.tiles.RecalculateBoundsOnDelete();
        this.rightMost = levelController.level.LevelData.tiles.GetRightMost();

        // The new right-most tile receives the last segment's spline object in stuffToDestroy and
        // a reference to this runtime segment.
        if (levelController.level.Tiles.ContainsKey(this.rightMost))
        {
            if (next != null)
                levelController.level.Tiles[this.rightMost].stuffToDestroy.Add(levelController.level.GetLastSegment().spline.gameObject);
            levelController.level.Tiles[this.rightMost].segment = runtimeSegment;
        }

        levelController.level.Prepare();
        levelController.level.Beautify();
        buildInProgress = false;
    }

    /// <summary>
    /// On a restart the handler is not subscribed again, which avoids a second subscription to
    /// onBallAction. The environment is initialized in every case.
    /// </summary>
    public void Initialize(LevelController levelController, bool isEndless, bool isRestarted = false)
    {
        this.levelController = levelController;
        if (isEndless)
        {
            if(!isRestarted)
                GameController.Instance.ballController.onBallAction += OnBallAction;
            StartCoroutine(Warmup());
        }

        EnvironmentManager.Instance.Initialize(false, ThemeId.Laboratory, 1);
    }

    /// <summary>
    /// Sets only the controller, without subscribing to ball actions or starting the warmup.
    /// </summary>
    public void Initialize(LevelController levelController)
    {
        this.levelController = levelController;
    }

    /// <summary>
    /// Waits a few frames, then simulates two ball actions so that the first segments are built
    /// before the player moves; the second call does nothing if the first build is still in
    /// progress.
    /// </summary>
    IEnumerator Warmup()
    {
        yield return null;
        yield return null;
        OnBallAction(default(BallAction));
        yield return null;
        OnBallAction(default(BallAction));
    }

    public LevelData GenerateFirst(bool generateRandomStuffToWarmUpPools = true)
    {
        LevelData data = CreateWarmup(5);

        // With the 5-column warmup, rightMost becomes index 4 at height 1.
        rightMost = data.tiles.GetRightMost();

        return data;
    }

    /// <summary>
    /// Builds lenght columns, each with an Empty tile at height 0 and a Basic tile at height 1,
    /// then replaces the first Basic tile with a Start tile and assigns the endless start spline to
    /// layer 0.
    /// </summary>
    LevelData CreateWarmup(int lenght)
    {
        LevelData data = new LevelData();
        data.tiles = new SparseMatrixTileData();

        for (int i = 0; i < lenght; i++)
        {
            data.tiles[i, 0, 0] = new TileData(i, 0, 0, TileType.Empty);
            data.tiles[i, 1, 0] = new TileData(i, 1, 0, TileType.Basic);
        }

        data.tiles[0, 1, 0] = new TileData(0, 1, 0, TileType.Start);

        data.splinesForLayer = new Dictionary<int, SplineData>();
        data.splinesForLayer.Add(0, new SplineData("Curve_endless_start"));
        return data;
    }
}
