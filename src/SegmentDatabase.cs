/*
 * Chooses the next segment of an endless run and loads its level data. Initialize links each
 * difficulty to its segment list, removes disabled segments, sorts weight entries by difficulty
 * and seeds one System.Random, from which InitWithSeed picks a difficulty curve and a noise entry.
 * RandomSegment adds curve and noise at the tile count, finds the matching weight entry, rolls a
 * difficulty from it and picks a segment of that difficulty. ReadSegment reads each save once and
 * returns copies.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ALLETOR;

public class SegmentDatabase : MonoBehaviour
{
    private static SegmentDatabase instance;
    /// <summary>
    /// Falls back to a scene search only while no instance is set; Initialize assigns it directly.
    /// </summary>
    public static SegmentDatabase Instance
    {
        get
        {
            if (instance is null)
            {           // check if the variable is empty,
                instance = FindObjectOfType<SegmentDatabase>();        // for inactive gameobjects use FindObjectOfType( true )
            }
            return instance;
        }
    }
    public int seed = 13303790;
    public List<DifficultyCurve> difficultyCurves;
    public List<NoiseEntry> noiseEntries;
    public List<Weight> weightEntries;
    public List<Weight> dailyWeightEntries;

    private int testindex = 0;
    [Serializable]
    public class SegmentPath
    {
        [AssetPath("*.bytes", "Assets/SaveFiles/Resources/LevelSaveFiles", false, false, true)]
		public string name;
        public SegmentPath(string name)
        {
            this.name = name;
        }
    }
    public List<SegmentPath> test;
    /// <summary>
    /// Holds the same list objects as the difficulty fields, so changes made through either side
    /// show in both.
    /// </summary>
    Dictionary<Difficulty, List<Segment>> allSegments=new Dictionary<Difficulty, List<Segment>>();

    /// <summary>
    /// Scales every weight of an entry by 1.02 per pass until the entry sums to at least 1.05;
    /// weights summing to 0.8 need 14 passes (0.8 × 1.02^14 ≈ 1.06). An entry summing to zero is
    /// left as is.
    /// </summary>
    public void ValidateWeights()
    {
        for (int i = 0; i < weightEntries.Count; i++)
        {
           
            float val = 0;
            while (val < 1.05f)
            {
                val = 0;
                for (int j = 0; j < weightEntries[i].weights.Count; j++)
                {
                    val += weightEntries[i].weights[j].weight;

                }
                if (val == 0) break;
                if (val < 1.05f)
                {
                    for (int j = 0; j < weightEntries[i].weights.Count; j++)
                    {
                        var wp = weightEntries[i];
                        var w = weightEntries[i].weights[j];
                        w.weight *= 1.02f;
                        wp.weights[j] = w;
                        weightEntries[i] = wp;
                    }
                }
            }
        }
    }

    public List<Segment> segments;
    public List<Segment> veryEasySegments;
    public List<Segment> easySegments;
    public List<Segment> meduimSegments;
    public List<Segment> hardSegments;
    public List<Segment> veryHardSegments;

    private Dictionary<string, LevelData> cache=new Dictionary<string, LevelData>();

	private void Awake()
	{
		Initialize();
	}

	public void Initialize()
    {
        instance = this;
        allSegments[Difficulty.VERY_EASY] = veryEasySegments; 
        allSegments[Difficulty.EASY] = easySegments;
        allSegments[Difficulty.MEDIUM] = meduimSegments;
        allSegments[Difficulty.HARD] = hardSegments;
        allSegments[Difficulty.VERY_HARD] = veryHardSegments;
        foreach (var segmentPerDifficulty in allSegments.Values)
        {
            for (int i = segmentPerDifficulty.Count - 1; i >= 0; i--)
            {
                if (!segmentPerDifficulty[i].enabled)
                {
                    segmentPerDifficulty.RemoveAt(i);
                }
            }
        }
        // GetWeightForDifficulty searches adjacent pairs and relies on this ascending order.
        weightEntries.Sort((Weight a, Weight b) =>
        {
            return a.difficulty.CompareTo(b.difficulty);
        });
        InitWithSeed(seed);
    }
    public void InitWithSeed(int seed, Weight w = null)
    {
        // The new generator first seeds the simplex noise, then picks the curve and noise entry,
        // so the same seed gives the same picks.
        random = new System.Random(seed);
        Simplex.Noise.Seed = random.Next();
        actualCurve = SelectDifficultyCurve();
        actualNoise = SelectNoiseEntry();
        // A null weight leaves any previously forced weight in place.
        if(w!=null) forcedWeight = w;
    }
    public void Sort()
    {
        weightEntries.Sort();
    }
    private System.Random random;
    private DifficultyCurve actualCurve;
    private NoiseEntry actualNoise;
    private Weight forcedWeight;

    /// <summary>
    /// Shuffles the coin tiles with the seeded generator and clears the first surplus ones: 10
    /// coins with coins = 4 clears 6 and keeps 4. When coins is at least the current count, nothing
    /// changes.
    /// </summary>
    public void ReduceCoins(Level level, int coins)
    {
        List<TileData> coinTiles = new List<TileData>(level.LevelData.ListPickups(PickupType.Coin));
        Logger.Log($"Reducing {coinTiles.Count} coins to {coins}");
        if (coins < coinTiles.Count)
        {
            ListShuffler.Shuffle(coinTiles, random);
            for (int i = 0; i < coinTiles.Count - coins; i++)
            {
                Position p = new Position(coinTiles[i].position.index, coinTiles[i].position.height, coinTiles[i].position.layer);
                level.LevelData.tiles[p].pickupData.type = PickupType.Empty;
                level.Tiles[p].Initialize(level, false);
            }
        }
    }
    public void TryToLoadDataAutomatically()
    {
        segments.Clear();
        veryEasySegments.Clear();
        easySegments.Clear();
        meduimSegments.Clear();
        hardSegments.Clear();
        veryHardSegments.Clear();
        LinkedList<string> filenames = FileManager.GetFileNames(FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.LevelSave);
        foreach (string s in filenames)
        {
            if (s.Contains("endless"))
            {
                Segment createdSegment = new Segment();
                createdSegment.name = s;
                createdSegment.enabled = true;
                // very_easy is checked before easy, and very_hard before hard, since each longer
                // name also contains the shorter one; an endless file with no difficulty word goes
                // into no list.
                if (s.Contains("very_easy"))
                {
                    veryEasySegments.Add(createdSegment);
                }
                else if (s.Contains("easy"))
                {
                    easySegments.Add(createdSegment);
                }
                else if (s.Contains("medium"))
                {
                    meduimSegments.Add(createdSegment);
                }
                else if (s.Contains("very_hard"))
                {
                    veryHardSegments.Add(createdSegment);
                }
                else if (s.Contains("hard"))
                {
                    hardSegments.Add(createdSegment);
                }
            } 
        }
        // Each list is ordered by the number after the last underscore in the name, then all are
        // appended to segments from easiest to hardest.
        veryEasySegments.Sort();
        easySegments.Sort();
        meduimSegments.Sort();
        hardSegments.Sort();
        veryHardSegments.Sort();
        segments.AddRange(veryEasySegments);
        segments.AddRange(easySegments);
        segments.AddRange(meduimSegments);
        segments.AddRange(hardSegments);
        segments.AddRange(veryHardSegments);
    }

    public LevelData ReadSegment(Segment s)
    {
        // Each save is read from disk once per name; later calls reuse the cached data.
        if (!cache.TryGetValue(s.name, out LevelData levelData))
        {
            Logger.Log("Loading " + s.name);
            levelData = LevelData.CreateFromSave(s.name);
            cache[s.name] = levelData;
        }
        // The caller gets a new LevelData whose tile matrix and spline dictionary are new
        // containers built from the cached ones, with the environment name copied over.
        return new LevelData() { tiles = new SparseMatrixTileData(levelData.tiles), splinesForLayer = new Dictionary<int, SplineData>(levelData.splinesForLayer), environmentName = levelData.environmentName};
    }

    /// <summary>
    /// Fills the test list with every segment name in order, which switches RandomSegment to
    /// replaying them.
    /// </summary>
    public void TestEverything()
    {
        test.Clear();
        for (int i = 0; i < segments.Count; i++)
        {
            test.Add(new SegmentPath(segments[i].name));
        }
    }
    public Segment RandomSegment(int tileCount)
    {
        // While test names exist, they are handed out round-robin and tileCount is ignored: with
        // three names, successive calls use indices 0, 1, 2, 0.
        if (test.Count > 0)
        {
            Segment s = new Segment() { name = test[testindex].name };
            testindex = (testindex+1) % test.Count;
            s.enabled = true;
            Logger.Log(s.name);
            return s;
        }
        Difficulty nextD = GetNextDifficulty(tileCount);
        var list = allSegments[nextD];
        var segment = list[random.Next(0, list.Count)];
        Debug.Log("segment : " + segment.name);
        return segment;
    }

    private DifficultyCurve SelectDifficultyCurve()
    {
        int curveIndex = random.Next(0, difficultyCurves.Count);
        return difficultyCurves[curveIndex];
    }
    private NoiseEntry SelectNoiseEntry()
    {
        int noiseIndex = random.Next(0, noiseEntries.Count);
        return noiseEntries[noiseIndex];
    }
    private Difficulty GetNextDifficulty(int tileCount)
    {
        float curveDifficulty = actualCurve.GetDifficulty(tileCount);
        float noise = actualNoise.GetNoise(tileCount);
        // Curve plus noise is clamped to 0..1, so a curve value of 0.8 with noise 0.3 becomes 1.
        float noisyDifficulty = Mathf.Clamp01(curveDifficulty + noise) ;
        return GetWeightForDifficulty(noisyDifficulty).GetDifficulty(RandomFloatRange.Next(random, 0, 1));
    }



    /// <summary>
    /// A forced weight overrides the search. Otherwise the lower entry of the first pair bracketing
    /// the difficulty is returned: with entries at 0, 0.5 and 1, difficulty 0.7 gives the 0.5
    /// entry, and exactly 0.5 gives the 0 entry. Values below the first entry use it; all others
    /// use the last.
    /// </summary>
    private Weight GetWeightForDifficulty(float difficulty)
    {
        if (forcedWeight != null)
            return forcedWeight;
        for (int i = 0; i < weightEntries.Count-1; i++)
        {
            if(weightEntries[i].difficulty <= difficulty && weightEntries[i + 1].difficulty >= difficulty)
            {
                return weightEntries[i];
            }
        }
        return difficulty < weightEntries[0].difficulty ? weightEntries[0] : weightEntries[weightEntries.Count - 1];
    }
}
[Serializable]
public class Weight : IComparable<Weight>
{
    public List<WeightForDifficulty> weights;
    [Range(0, 1f)]
    public float difficulty;
    /// <summary>
    /// Returns the first difficulty whose running weight total exceeds randomValue minus 0.05. With
    /// weights 0.3, 0.5, 0.3 and randomValue 0.9, the shifted 0.85 passes totals 0.3 and 0.8 and
    /// lands on the third. If no total is reached, VERY_HARD is returned.
    /// </summary>
    public Difficulty GetDifficulty(float randomValue)
    {
        float sum = 0;

        for (int i = 0; i < weights.Count; i++)
        {
            if ((randomValue - 0.05f) < (weights[i].weight+sum))
            {
				return weights[i].difficulty;
			}

			sum += weights[i].weight;
        }
		return Difficulty.VERY_HARD;
    }

    public override string ToString()
    {
        string s = "";
        foreach (WeightForDifficulty w in weights)
        {
            s += w.difficulty + ": " + w.weight;
        }
		return s;
    }

    public int CompareTo(Weight other)
    {
		return this.difficulty.CompareTo(other.difficulty);
    }
}

[Serializable]
//X represents tilecount, Y represents difficulty between 0 and 1
public class DifficultyCurve
{
    [Tooltip("X represents tilecount, Y represents difficulty between 0 and 1")] public AnimationCurve curve;
    [Range(0, 1)]
    public float difficulty;
    public float GetDifficulty(int tileCount)
    {
        return curve.Evaluate(tileCount);
    }
}
[Serializable]
public class NoiseEntry
{
	public float amplitude;
	public float frequency;
	[SerializeField] private AnimationCurve preview;
	/// <summary>
	/// Samples simplex noise at the tile count times frequency, then scales it by amplitude; the
	/// noise seed is set in InitWithSeed.
	/// </summary>
	public float GetNoise(int tileCount)
    {
		return Simplex.Noise.Generate(tileCount*frequency)*amplitude;
	}
}
[Serializable]
public class Segment : IComparable
{
	[AssetPath("*.bytes", "Assets/SaveFiles/Resources/LevelSaveFiles", false, false, true)]
	public string name;
    public bool enabled = true;
    /// <summary>
    /// Compares the integers after the last underscore, so "endless_easy_12" sorts after
    /// "endless_easy_9". The text after the last underscore, or the whole name if there is none,
    /// must be an integer for int.Parse to succeed. Any non-Segment compares as equal.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is Segment)
        {
            var otherSegment = obj as Segment;
            int myID = name.LastIndexOf('_') + 1;
            myID = int.Parse(name.Substring(myID));
            int otherID = otherSegment.name.LastIndexOf('_') + 1;
            otherID = int.Parse(otherSegment.name.Substring(otherID));
            return myID.CompareTo(otherID);
        }
        else
            return 0;
    }
}
