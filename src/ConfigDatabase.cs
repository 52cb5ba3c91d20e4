/*
 * Groups tuning values set in the inspector behind a lazily found scene instance. They cover level
 * tile sizes, the slot machine, checkpoint costs, daily challenge coins, tiles and unlock counts,
 * and ad rewards. The only logic picks a checkpoint cost by index, with a default for out-of-range
 * values.
 */
using System;
using UnityEngine;

public class ConfigDatabase : MonoBehaviour
{

    public LevelConfig levelConfig;
    public SlotmachineConfig slotmachineConfig;
    public CheckpointConfig checkpointConfig;
    public DailyCoinsConfig dailyCoinsConfig;
    public DailyDifficultyTileConfig dailyDifficultyTileConfig;
    public DailyNumberOfCompletionNeededToUnlockNextDifficulty dailyNumberOfCompletionNeededToUnlockNextDifficulty;
    public WatchAdConfig watchAdConfig;


    [Serializable]
    public class LevelConfig
    {
        public float tileWidth = 1;
        public float tileHeight = 1;
        public float smallHeight = .45f;
        public float correctedHeight = .2f;
    }


    [Serializable]
    public class SlotmachineConfig
    {
        public int characterCost;
    }

    [Serializable]
    public class CheckpointConfig
    {
        public int defaultCost;

        /// <summary>
        /// Indexed by the value passed to GetCheckpointCostForValue; values past its end cost
        /// defaultCost.
        /// </summary>
        public int[] checkpointCosts;
    }

    [Serializable]
    public class DailyCoinsConfig
    {
        public int easyCoins;
        public int mediumCoins;
        public int hardCoins;
    }

    [Serializable]
    public class DailyDifficultyTileConfig
    {
        public int easyTiles;
        public int mediumTiles;
        public int hardTiles;
    }

    [Serializable]
    public class DailyNumberOfCompletionNeededToUnlockNextDifficulty
    {
        public int noOfEasy;
        public int noOfMedium;
    }
    public enum AdRewardType
    {
        COINS,
        DIAMOND
    }

    [Serializable]
    public class AdReward
    {
        public int chance;

        public AdRewardType type;
        
        public int reward;
    }

    [Serializable]
    public class WatchAdConfig
    {
        public int dailyCount;

        public AdReward[] adRewards;

        public int rareDiamondsReward;
        public int rareWaitTime;
        public int rareWatchTime;

        public int forceCountMin;

        public int forceTimeSpan;
        
        
    }

    private static ConfigDatabase instance;


    public float jumpTreshold = .33f;

    public int GetCheckpointCostForValue(int value)
    {
        // Out-of-range values fall back to the default, e.g. with costs {10, 20, 30}, value 1
        // gives 20 while 3 or -1 gives defaultCost; checkpointCosts must not be null, since its
        // Length is read first.
        if (value >= 0 && value < checkpointConfig.checkpointCosts.Length)
        {
            return checkpointConfig.checkpointCosts[value];
        }
            
        return checkpointConfig.defaultCost;
    }

    // make this component like a singleton
    public static ConfigDatabase Instance
    {
        get
        {
            if (null == instance)
            {
                // Finds the scene component if accessed before Awake; stays null when none exists.
                instance = FindObjectOfType<ConfigDatabase>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }
}
