/*
 * Describes one daily challenge and saves its generated track. The constructor turns the current
 * time into a day-count seed, and the seed plus difficulty name the daily. The save class
 * round-trips the list of segment level data through FullSerializer JSON.
 */
using System;
using System.Collections.Generic;

public class DailyChallengeData
{
    public int seed = 0;
    public Weight weight;
    public int numberOfTiles;
    public int numberOfCoins;
    DailyChallengeDifficulty difficulty;
    public DailyChallengeData(DateTime now, Weight weight, int coins, int noOfTiles, DailyChallengeDifficulty difficulty)
    {
        this.weight = weight;
        this.numberOfCoins = coins;
        this.numberOfTiles = noOfTiles;
        this.difficulty = difficulty;
        // DateTime(0) is midnight of the base day, so the seed counts the whole days elapsed since
        // it. Every moment of the same calendar day yields the same seed; for example, 2 days 15
        // hours after the base gives seed 2.
        DateTime baseDay = new DateTime(0);
        baseDay = new DateTime(baseDay.Year, baseDay.Month, baseDay.Day, 0, 0, 0);
        TimeSpan timeToToday = now - baseDay;
        seed = timeToToday.Days;
        Logger.Log("Seed: " + seed);
    }

    public string GetDailyName()
    {
        // For a difficulty Hard and a seed of 5 this gives "daily_hard_5".
        return "daily_" + difficulty.ToString().ToLower() + "_" + seed;
    }
}

[FullSerializer.fsObject]
public class DailyChallengeSaveData
{
    static FullSerializer.fsSerializer serializer;
    public List<LevelData> segments;

    public DailyChallengeSaveData()
    {
        segments = new List<LevelData>();
    }
    static DailyChallengeSaveData()
    {
        serializer = new FullSerializer.fsSerializer();
    }

    public static string Serialize(DailyChallengeSaveData serializedData)
    {
        FullSerializer.fsData data;
		// Failures are only asserted in debug mode; otherwise the resulting data is printed
		// regardless.
		FullSerializer.fsResult result = serializer.TrySerialize(serializedData, out data);
		if (ALLETOR.DebugMode.IsDebug)
		{
			result.AssertSuccessWithoutWarnings();
		}

		return ALLETOR.JsonHelper.FormatJson(FullSerializer.fsJsonPrinter.CompressedJson(data));
    }

    public static DailyChallengeSaveData Deserialize(string content)
    {
        DailyChallengeSaveData resultValue = null;
        FullSerializer.fsData data;
		FullSerializer.fsResult result = FullSerializer.fsJsonParser.Parse(content, out data);
		if (ALLETOR.DebugMode.IsDebug)
		{
			result.AssertSuccessWithoutWarnings();
		}

		// resultValue starts null, so a failed parse or deserialize can return null to the caller.
		result = serializer.TryDeserialize(data, ref resultValue);
		if (ALLETOR.DebugMode.IsDebug)
		{
			result.AssertSuccessWithoutWarnings();
		}

		return resultValue;
    }
}
