/*
 * Saved game data that records, for each level keyed by LevelId, whether that level's extra unlock
 * condition has been met. Reads go through GetProgressForLevel, which creates and stores a false
 * entry for any level it has not seen, so the dictionary also grows when it is only read.
 */
using FullSerializer;
using System.Collections.Generic;

[fsObject("1")]
public class WorldMapSaveData : GameSaveData {
	public static WorldMapSaveData CreateEmpty() {
		return new WorldMapSaveData();
	}

    public Dictionary<LevelId, LevelUnlock> LevelUnlockExtraCondition {

        get {
            // The dictionary is created on first access, so callers never get null even when the
            // field was never set.
            if (levelUnlockExtraCondition == null) {

                levelUnlockExtraCondition = new Dictionary<LevelId, LevelUnlock>();
            }

            return levelUnlockExtraCondition;
        }
    }

    public LevelUnlock GetProgressForLevel(int levelPackNumber, int levelNumber) {
        LevelUnlock levelUnlock = null;
        bool keyExists = LevelUnlockExtraCondition.TryGetValue(new LevelId(levelPackNumber, levelNumber), out levelUnlock);

        // For an unknown level, the new entry is added before it is returned, and LevelUnlock is a
        // class, so setting isUnlockedExtraConditionMet on the result changes the stored save
        // data.
        if (!keyExists) {
            levelUnlock = new LevelUnlock();
            LevelUnlockExtraCondition.Add(new LevelId(levelPackNumber, levelNumber), levelUnlock);
        }

        return levelUnlock;
    }
    
    public Dictionary<LevelId, LevelUnlock> levelUnlockExtraCondition;


}

[fsObject]
public class LevelUnlock {

    [fsProperty("uc")]
    public bool isUnlockedExtraConditionMet;

    public LevelUnlock() {
        isUnlockedExtraConditionMet = false;
    }
}
