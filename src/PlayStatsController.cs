/*
 * Keeps the current run's PlayStats up to date from GameController and level events. Pickups
 * append positions, tile jumps update progress, and game start and end report tries, deaths,
 * results and coins to SaveManager. Init must run first: it sets up the stats, optionally from a
 * checkpoint, and subscribes the handlers. Every change is announced through onPlayStatsChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayStatsController : MonoBehaviour
{
    [HideInInspector] public PlayStats playStats;
    /// <summary>
    /// A separate copy taken at Init and at each SaveCheckpoint, so later pickups do not alter it.
    /// </summary>
    [HideInInspector] public PlayStats lastCheckpoint;
    public Action onPlayStatsChanged = () => { };
    public Action<int> onLevelPackUnlocked = (a) => { };

    /// <summary>
    /// Index of the level's end tile; it stays -1 until Init calls CalculateStageExit.
    /// </summary>
    int exitIndex = -1;

    public bool IsCheckpointAvaible()
    {
        return lastCheckpoint != null;
    }

    public void Init(PlayStats checkpointData, bool isRestarted = false)
    {
        if (checkpointData == null)
        {
            playStats = new PlayStats();
            lastCheckpoint = null;
        }
        else
        {
            // The passed object becomes the live stats, while lastCheckpoint gets its own copy.
            playStats = checkpointData;
            lastCheckpoint = new PlayStats(playStats);
        }

        // Handlers are added only on the first Init; adding them again on a restart would run each
        // handler twice per event.
        if (!isRestarted)
        {
            GameController.Instance.onGameStarted += OnGameStarted;
            GameController.Instance.onPickup += OnPickup;
            GameController.Instance.onGameEnded += OnGameEnded;

            GameController.Instance.levelController.onJumpedOnTile += OnJumpedOnTile;
        }

        CalculateStageExit();

        onPlayStatsChanged.Invoke();
    }

    void CalculateStageExit()
    {
        exitIndex = GameController.Instance.levelController.level.LevelData.EndPosition.index;
    }

    public void SaveCheckpoint(TileData tileData)
    {
        playStats.lastCheckpointValue = tileData.checkpointData.checkpointValue;
        playStats.lastCheckpointPosition = tileData.position;
        lastCheckpoint = new PlayStats(playStats);
    }

    private void OnJumpedOnTile(Tile tile)
    {
        int positionIndex = tile.data.position.index;
        // Progress is the tile index over the exit index, clamped to 0..1, so tile 50 with exit
        // 200 gives 0.25. With exitIndex at 0 or below, progress is left unchanged, which avoids
        // dividing by zero.
        if (exitIndex > 0)
            playStats.progress = Mathf.Clamp01((float)positionIndex / exitIndex);
        onPlayStatsChanged.Invoke();
    }

    private void OnGameStarted()
    {
        // A try is counted only without a checkpoint, so resuming from one is not a new try.
        if (!IsCheckpointAvaible())
        {

            if (GameController.Instance.IsNormalStage)
            {
                SaveManager.Instance.IncrementNumberOfTries(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber);
            }
            else if (GameController.Instance.IsDailyChallenge)
            {
                SaveManager.Instance.IncrementDailyTries();
            }
            else if (GameController.Instance.IsTutorial)
            {
                SaveManager.Instance.IncrementTutorialTries(GameController.Instance.tutorialData.sectionNumber);
            }
        }
        onPlayStatsChanged.Invoke();
    }

    void OnGameEnded(bool success)
    {
        if (success)
            playStats.progress = 1f;
        if (GameController.Instance.IsNormalStage)
        {
            SaveManager.Instance.BallKilled(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber, GameController.Instance.ballController.ball.GetPosition());
            SaveManager.Instance.GameEnded(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber, playStats, success);
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            DailyChallengeDifficulty difficulty = SaveManager.Instance.GetDailyChallengeDifficulty();
            // Stored as a whole percentage, so 0.374 becomes 37.
            var progress = Mathf.RoundToInt(playStats.progress * 100f);
            SaveManager.Instance.BallKilledOnDaily(difficulty, GameController.Instance.ballController.ball.GetPosition(), progress);
            SaveManager.Instance.DailyChallengeEnded(playStats, success);
        }
        else if (GameController.Instance.IsTutorial)
        {
            // The tutorial is reported as pack 0, level 0.
            SaveManager.Instance.GameEnded(0, 0, playStats, success);
        }

        SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
        UpdateRecords();



        onPlayStatsChanged.Invoke();
    }

    void UpdateRecords()
    {
        Position pos = GameController.Instance.ballController.ball.GetPosition();
        // Records are kept for lane 0 only.
        int lane = 0;

        Dictionary<int, Position> recordDict = null;
        if (GameController.Instance.IsNormalStage)
        {
            recordDict = SaveManager.Instance.GetLevelProgress(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber).recordsPerLane;
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            recordDict = SaveManager.Instance.GetDailyChallengeProgress().recordsPerLane;
        }

        // The record is replaced when the lane has none or the ball got further by tile index.
        // SaveManager's dictionary is edited in place. Tutorials have no dictionary, so nothing is
        // recorded for them.
        if (recordDict != null && (!recordDict.ContainsKey(lane) || recordDict[lane].index < pos.index))
        {
            recordDict[lane] = pos;
        }
    }



    void OnPickup(TileData tileData)
    {
        // Points and coins are checked separately. Only coins are also reported to SaveManager,
        // and only in normal stages and daily challenges.
        if (tileData.pickupData.type == PickupType.Point)
        {
            playStats.pointsCollected.AddLast(tileData.position);
        }
        if (tileData.pickupData.type == PickupType.Coin)
        {
            playStats.coinsCollected.AddLast(tileData.position);

            if(GameController.Instance.IsNormalStage)
            {
                SaveManager.Instance.CoinCollected(GameController.Instance.stageData.levelPackNumber,
                    GameController.Instance.stageData.levelNumber, tileData.position);
            }
            else if(GameController.Instance.IsDailyChallenge)
            {
                SaveManager.Instance.DailyCoinCollected(tileData.position);
            }
        }
        onPlayStatsChanged.Invoke();
    }
}
