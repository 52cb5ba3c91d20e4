/*
 * Drives the player's ball on the beat. Initialize spawns the ball, hooks the game's kill and
 * finish events, registers this object as a beat and input listener, then runs beat zero. On each
 * Beat the ball jumps if the last jump input lies within epsilon of the beat time; otherwise it
 * steps and sets afterBeat, so Update can still turn a slightly late input into a jump. Action
 * turns the move into a tile path and decides whether the ball dies from a blocking tile or a
 * spike. It then passes the result to the Ball, to pickups and checkpoints, and to the
 * onBallAction event.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour, IBeatListener, IInputListener
{
    [HideInInspector]
    public Ball ball;

    public float restVerticalOffset = 12;
    public float bouncingVerticalOffset = 25;

    private BeatController beatController;
    private LevelData levelData;
    private float beatTime;
    private float beatLength;
    private float jumpTime;
    private float epsilon;
    private bool afterBeat;

    private bool debugInvicncible;

    /// <summary>
    /// Beat index on which a SpringNext action becomes SpringNow; -1 before any spring.
    /// </summary>
    private int springWillAtIndex = -1;
    /// <summary>
    /// Action returns early on the beat whose index equals this; it starts at -1.
    /// </summary>
    private int laneChangingIndex = -1;
    private int currentBeatIndex;

    private Position targetPosition;
    private Position initialStartPosition;
    private float holdBegin;
    private float holdEnd;

    private MovableAccessories movableAccessories;

    public float BeatTime
    {
        get
        {
            return beatTime;
        }
    }

    public float BeatLength
    {
        get
        {
            return beatLength;
        }
    }

    public float JumpTime
    {
        get
        {
            return jumpTime;
        }
    }

    public float Epsilon
    {
        get
        {
            return epsilon;
        }
    }

    public bool DebugInvincible
    {
        get
        {
            return debugInvicncible;
        }

        set
        {
            debugInvicncible = value;
        }
    }

    /// <summary>
    /// Starts as an empty lambda, so it can be invoked without a null check when nobody subscribes.
    /// </summary>
    public System.Action<BallAction> onBallAction = (a) => { };

    public int LaneChangingIndex
    {
        get
        {
            return laneChangingIndex;
        }
    }

    public bool IsBallInStartPosition()
    {
        return ball.GetPosition() == initialStartPosition;
    }

    public void Initialize(Position startPosition, bool isRestarted = false)
    {
        // Kill and finish handlers are subscribed only on the first initialization, so a restart
        // does not add them twice.
        if (!isRestarted)
        {
            GameController.Instance.onBallKilled += OnBallKilled;
            GameController.Instance.onBallFinished += OnBallFinished;
        }

        CreateBall(SaveManager.Instance.GetUsedCharacter(), startPosition);

        targetPosition = startPosition;
        initialStartPosition = startPosition;

        beatController = GameController.Instance.beatController;
        beatController.AddBeatListener(this);
        GameController.Instance.inputController.AddInputListener(this);
        levelData = GameController.Instance.levelController.level.LevelData;

        // epsilon also depends on the current tempo
        epsilon = beatController.Timeline.GetBeatLength() * ConfigDatabase.Instance.jumpTreshold;

        // MinValue keeps the gap to any beat time far above epsilon, so no jump counts until input
        // arrives.
        jumpTime = float.MinValue;

        beatTime = 0;

        Logger.Log("epsilon: " + epsilon);

        // Runs beat zero at once, so the ball resolves its first action on the starting tile.
        Beat(0, 0);
    }

    public void DestroyBall()
    {
        // Afterwards ball is null, and the beat and input callbacks that use it would throw until
        // a new ball exists.
        Destroy(ball.gameObject);
        ball = null;
    }

    private void OnBallFinished()
    {
        ball.Finish();
    }

    private void OnBallKilled()
    {
        ball.Kill();
    }

    private void CreateBall(CharacterId id, Position startPosition)
    {
        Ball ballPrefab = PrefabDatabase.Instance.GetBallPrefab(SaveManager.Instance.GetUsedCharacter());
        ball = Instantiate<Ball>(ballPrefab);
        ball.transform.position = GameController.Instance.levelController.level.GetWorldCoordsForPosition(startPosition).position;
        Vector3 pos = ball.transform.position;
        // The ball rests restVerticalOffset units below the tile's world position.
        pos.y -= restVerticalOffset;
        ball.transform.position = pos;
        ball.GetComponent<Ball>().enabled = true;
        // Read before SetParent, while the new instance has no parent, so these are world-space x
        // and z.
        ball.lineX = ball.transform.localPosition.x;
        ball.lineZ = ball.transform.localPosition.z;
        ball.transform.SetParent(transform);
        ball.Initialize(id, startPosition);
        ball.SetBallForAnimation();

        // Beat calls Triggered on this every beat, so the ball prefab needs a MovableAccessories
        // component.
        movableAccessories = ball.GetComponent<MovableAccessories>();
    }

    private void DoJump()
    {
        // Jumps are resolved only while a GameController exists and the game is Playing.
        if (GameController.Instance == null)
        {
            return;
        }

        if (GameController.Instance.state != GameState.Playing)
        {
            return;
        }

        BallActionType action = BallActionHelper.GetActionForTile(levelData, ball.GetPosition());

        // special case for first tile
        if (ball.GetPosition() != initialStartPosition && action == BallActionType.Step)
        {
            action = BallActionType.JumpForward;
        }

        Action(action);
    }

    private void Action(BallActionType action)
    {
        // a bit hacky -> we are in the center of the change, but we bind the animation to new position
        if (currentBeatIndex == laneChangingIndex)
        {
            return;
        }

        if (action == BallActionType.SpringNext)
        {
            // Marks the next beat; the check below does not fire now, because springWillAtIndex is
            // one ahead of the current index.
            springWillAtIndex = currentBeatIndex + 1;
        }

        // this beat is spring
        if (currentBeatIndex == springWillAtIndex)
        {
            action = BallActionType.SpringNow;
        }

        Position currentPosition = ball.GetPosition();

        // we are jumping (moving) on end tile
        if (levelData.IsEndTile(new Position(currentPosition.index + 1, currentPosition.height, 0)))
        {
            action = BallActionType.Step;
        }

        // The path holds the action's offset tiles plus one appended landing tile.
        List<Position> path = GetPathForActon(currentPosition, action, levelData);

        // first and last tiles shouldn't block the ball, therefore they have range <1, Count-1)
        int firstBlockingIndex = 1;
        int lastBlockingIndex = path.Count - 1;
        // Stops at the first non-empty interior tile; if there is none, firstBlockingIndex ends
        // equal to lastBlockingIndex. With a 4-tile path lastBlockingIndex is 3, and a solid tile
        // at index 2 leaves firstBlockingIndex at 2. A 2-tile path has no interior, so it never
        // blocks.
        for (; firstBlockingIndex < lastBlockingIndex; ++firstBlockingIndex)
        {
            if (!levelData.GetTile(path[firstBlockingIndex]).IsEmpty)
                break;
        }

        bool willBeKilled = false;
        if (firstBlockingIndex != lastBlockingIndex)
            willBeKilled = true;

        targetPosition = path[path.Count - 1];
        if (levelData.GetTile(targetPosition).type == TileType.Spike)
        {
            willBeKilled = true;
        }

        if (levelData.GetTile(currentPosition).type == TileType.Spike)
        {
            willBeKilled = true;
        }

        int targetHeight = targetPosition.height;

        // Invincibility clears every kill cause but keeps the path and target.
        if (debugInvicncible)
        {
            willBeKilled = false;
        }

        float blockedExecutionRatio = 0f;
        if (willBeKilled)
        {
            // Fraction of the move done before the block. The 4-tile example above gives 1/3 * 2 ≈
            // 0.67. On a spike-only death no tile blocked, both indices match, and the ratio is 1.
            blockedExecutionRatio = 1f / lastBlockingIndex * firstBlockingIndex;
            // A dying ball is never sent higher than its current height.
            if (targetHeight > currentPosition.height)
                targetHeight = currentPosition.height;
        }

        if (action == BallActionType.SpringNext)
        {
            // Reached only when the action stayed SpringNext; the ball is lifted one height level.
            targetHeight += 1;
        }

        // The Ball gets the possibly clamped targetHeight, while targetPosition keeps the
        // unclamped path end.
        ball.Action(action, currentPosition.index, currentPosition.height, targetPosition.index, targetHeight, beatTime, beatLength, afterBeat);
        ball.SetWillBeKilled(willBeKilled, currentPosition.index, blockedExecutionRatio);

        HandlePickupAndCheckpoint(action, willBeKilled);

        // The event fires only in the Playing state, though the Ball has already been given the
        // action.
        if (GameController.Instance.state == GameState.Playing)
        {
            onBallAction(new BallAction(action, currentBeatIndex));
        }
    }

    /// <summary>
    /// GetOffsetForAction must return at least one offset, or reading the last path element throws.
    /// </summary>
    private List<Position> GetPathForActon(Position ballPosition, BallActionType action, LevelData levelData)
    {
        List<Position> path = new List<Position>();

        // get all tiles what should be
        List<Position> offsets = BallActionHelper.GetOffsetForAction(action);
        for (int i = 0; i < offsets.Count; ++i)
        {
            path.Add(ballPosition + offsets[i]);
        }

        // find and add one more tile following the last one returned from getoffsetforaction -> therefore we know where the next tile is
        Position lastTilePosition = path[path.Count - 1];
        // The appended tile keeps the last offset's index (one further for SpringNow), takes the
        // height levelData reports for landing there, and always has 0 as its third component.
        int height = levelData.GetTargetHeightForTile(lastTilePosition);
        if (action == BallActionType.SpringNow)
        {
            lastTilePosition.index += 1;
        }
        path.Add(new Position(lastTilePosition.index, height, 0));

        return path;
    }

    private void HandlePickupAndCheckpoint(BallActionType action, bool willBeKilled)
    {
        Position currentPosition = ball.GetPosition();

        // Pickups are checked even for a dying ball, checkpoints only when it survives.
        PickupFromPosition(currentPosition, 0);

        if (!willBeKilled)
            CheckpointAtPosition(currentPosition, 0);

        if (action == BallActionType.JumpForward)
        {
            Position offset = new Position(1, 0, 0);
            Position newPos = currentPosition + offset;
            // A forward jump also covers the next tile, with its pickup and checkpoint delayed by
            // 0.5.
            PickupFromPosition(newPos, 0.5f);
            if (!willBeKilled)
                CheckpointAtPosition(newPos, 0.5f);
        }
    }

    private void PickupFromPosition(Position position, float delay)
    {
        // Pickups use the growing-adjusted tile lookup; checkpoints read the plain tile.
        TileData matchingTile = levelData.GetTileGrowingAdjusted(position);
        ball.SetWillPickUp(matchingTile, delay);
    }

    private void CheckpointAtPosition(Position position, float delay)
    {
        TileData matchingTile = levelData.GetTile(position);
        // Tiles that are not checkpoints are ignored.
        if (matchingTile.type == TileType.Checkpoint)
        {
            ball.SetWillCheckpoint(matchingTile, delay);
        }
    }

    void Update()
    {
        // Late-jump window. beatTime here is the field set by EnteringBeat. With a beat at 2.0,
        // epsilon 0.1 and a jump at 2.06, the gap of 0.06 is below 0.1, so DoJump replaces the
        // earlier step and afterBeat is cleared so it runs once.
        if (afterBeat)
        {
            if (Mathf.Abs(beatTime - jumpTime) < epsilon)
            {
                DoJump();
                afterBeat = false;
            }
        }
    }

    #region interfaces

    public void Play(float beatLength)
    {
        // Stored for Action, which passes it to the Ball with each move.
        this.beatLength = beatLength;
        ball.StartPlaying();
    }

    public void Stop()
    {
    }

    public void Beat(int beatIndex, float beatTime)
    {
        movableAccessories.Triggered();

        currentBeatIndex = beatIndex;

        // Reaching the end tile finishes the game, but the ball still acts on this beat below.
        if (levelData.IsEndTile(ball.GetPosition()))
        {
            GameController.Instance.FinishGame();
        }

        // This compares the beatTime parameter, not the field. A step on a beat with no matching
        // jump arms afterBeat for Update's late-jump check.
        if (Mathf.Abs(beatTime - jumpTime) < epsilon)
        {
            DoJump();
        }
        else
        {
            Action(BallActionType.Step);
            afterBeat = true;
        }
    }

    public void EnteringBeat(int beatIndex, float beatTime)
    {
        this.beatTime = beatTime;

        // Clearing afterBeat closes the previous beat's late-jump window.
        afterBeat = false;

        ball.Increment();
    }

    public void LeavingBeat(int beatIndex, float beatTime)
    {
    }

    public void InputOccured(InputEventType inputType)
    {
        if (inputType == InputEventType.Jump)
        {
            // Only the latest jump time is kept; Beat and Update compare it with beat times.
            jumpTime = GameController.Instance.beatController.CurrentTime;
        }

        if (inputType == InputEventType.HoldDown)
        {
            holdBegin = GameController.Instance.beatController.CurrentTime;
            holdEnd = float.MaxValue;
        }

        if (inputType == InputEventType.HoldUp)
        {
            holdEnd = GameController.Instance.beatController.CurrentTime;
        }

    }

    #endregion
}
