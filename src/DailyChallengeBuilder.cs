/*
 * Assembles a daily challenge level by placing a five-column warmup strip, then stored sections
 * loaded by file name, then a five-column end strip side by side, and finally removing coins until
 * the requested count remains. Every random choice, both which sections are used and which coins
 * go, draws from one System.Random seeded from the challenge data, so the seed decides the layout.
 * Each appended section's column range and file name is recorded in generatedSections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyChallengeBuilder : MonoBehaviour
{
    private System.Random random;
    public List<GeneratedSection> generatedSections = new List<GeneratedSection>();

    private static DailyChallengeBuilder instance;
    public static DailyChallengeBuilder Instance
    {
      get
      {
        if (instance == null) {
  				instance = FindObjectOfType<DailyChallengeBuilder> ();
  			}
        return instance;
      }
    }

    void Awake()
    {
        instance = this;
    }

    public LevelData Build(DailyChallengeData data)
    {
        // Re-seeding on each call makes a given seed replay the same sequence of draws.
        random = new System.Random(data.seed);

        var currentData = CreateWarmup(5);
        

        var totalTiles = 0;
        // The count leaves out the warmup and end strips and takes one column off each section for
        // the overlap. The loop stops only after the section that reaches numberOfTiles, so the
        // total can overshoot it.
        while (totalTiles < data.numberOfTiles)
        {
            string[] sections = GetNextDifficultySections(data.weight.weights.Where(w => w.difficulty <= Difficulty.EASY).Sum(w => w.weight),
                data.weight.weights.Where(w => w.difficulty == Difficulty.MEDIUM).Sum(w => w.weight),
                data.weight.weights.Where(w => w.difficulty >= Difficulty.HARD).Sum(w => w.weight));
            
            var sectionFileName = GetRandomSection(sections);
            
            var nextSection = LevelData.CreateFromSave(sectionFileName);
            nextSection.tiles.RecalculateBoundsOnDelete();

            totalTiles += (nextSection.tiles.GetLength(0) - 1 /*for overlapping end tiles*/);
            
            // Recorded before appending, so fromIndex is the current length and toIndex adds the
            // section's full length, including its overlapped column.
            var generated = new GeneratedSection(currentData.tiles.GetLength(0), currentData.tiles.GetLength(0) + nextSection.tiles.GetLength(0), sectionFileName);
            generatedSections.Add(generated);
            
            currentData = AppendLevelData(currentData, nextSection);

            
        }

        // Only this last append passes withEnd, so the end strip's End tile is the only End tile
        // left in the level.
        currentData = AppendLevelData(currentData, CreateEnd(5), true);

        ReduceCoins(currentData, data.numberOfCoins);

        Logger.Log(string.Format ("Daily challange built, number of segments: {0}, number of tiles: {1}", generatedSections.Count, totalTiles));

        return currentData;
    }

    /// <summary>
    /// Coins are cleared by writing Empty at layer 0 of each coin's index and height. With 30 coins
    /// and a target of 20, the positions are shuffled with the seeded generator and the first 10
    /// are emptied. When the target is equal or larger, nothing changes.
    /// </summary>
    private void ReduceCoins(LevelData currentData, int coins)
    {
        //only tiles with pickupt type == coing

        var coinList = new List<Position>();
        foreach (var t in currentData.tiles)
        {
            if (t.pickupData.type == PickupType.Coin)
            {
                coinList.Add(new Position(t.position.index, t.position.height));
            }
        }
        Logger.Log(string.Format("Reducing {0} coins to {1}", coinList.Count, coins));

        if (coins < coinList.Count)
        {
            coinList.Shuffle(random);
            for (var i = 0; i < coinList.Count - coins; i++)
            {
                currentData.tiles[coinList[i].index, coinList[i].height, 0].pickupData.type = PickupType.Empty;
            }
        }

    }


    private string[] GetNextDifficultySections(float easyWeight, float mediumWeight, float hardWeight)
    {
        var sum = easyWeight + mediumWeight + hardWeight;

        easyWeight = easyWeight / sum;
        mediumWeight = easyWeight + mediumWeight/sum; //start from prev to make full bucket
        hardWeight = 1;
        
        var randomValue = RandomFloatRange.Next(random, 0, 1); //always [0,1]
        
        if (0 <= randomValue && randomValue < easyWeight)
        {
            return SectionDatabase.Instance.easySections;
        } 
        else if (easyWeight <= randomValue && randomValue < mediumWeight)
        {
            return SectionDatabase.Instance.mediumSections;
        } 
        else if (mediumWeight <= randomValue && randomValue <= hardWeight)
        {
            return SectionDatabase.Instance.hardSections;
        }
        
        Logger.LogError("ASSERT: random value is out of bounds");
        return SectionDatabase.Instance.easySections;
    }

    /// <summary>
    /// Row 0 gets default tiles and row 1 gets Basic ground, then column 0 of row 1 is replaced by
    /// the Start tile. A length of 5 covers columns 0 to 4.
    /// </summary>
    private LevelData CreateWarmup(int lenght)
    {
        var warm = new LevelData();

        warm.tiles = new SparseMatrixTileData();

        for (int i = 0; i < lenght; i++)
        {
            warm.tiles[i, 0, 0] = new TileData(i, 0);
            warm.tiles[i, 1, 0] = new TileData(i, 1, 0, TileType.Basic);
        }
        warm.tiles[0, 1, 0] = new TileData(0, 1, 0, TileType.Start);

        return warm;
    }

    /// <summary>
    /// Uses the warmup's layout but makes the last column of row 1 the End tile, which is column 4
    /// for a length of 5.
    /// </summary>
    private LevelData CreateEnd(int lenght)
    {
        var end = new LevelData();

        end.tiles = new SparseMatrixTileData();

        for (int i = 0; i < lenght; i++)
        {
            end.tiles[i, 0, 0] = new TileData(i, 0);
            end.tiles[i, 1, 0] = new TileData(i, 1, 0, TileType.Basic);
        }
        end.tiles[lenght - 1, 1, 0] = new TileData(lenght - 1, 1, 0, TileType.End);

        return end;
    }

    private string GetRandomSection(string[] array)
    {
        return array[random.Next(0, array.Length)];
    }

    /// <summary>
    /// Copies cells into a new matrix. Columns before currentLength come from current, and later
    /// columns come from appendum shifted by one, so appendum column 0 is dropped as the overlap;
    /// with currentLength 5, result column 5 reads appendum column 1. Rows beyond a source's height
    /// become default tiles. Each copied tile's position is set to its new cell, and unless withEnd
    /// is set, End tiles become Basic so that a section's end does not finish the level.
    /// </summary>
    private LevelData AppendLevelData(LevelData current, LevelData appendum, bool withEnd=false)
    {
        var currentLength = current.tiles.GetLength(0);
        var currentHeight = current.tiles.GetLength(1);
        var appendumLength = appendum.tiles.GetLength(0);
        var appendumHeight = appendum.tiles.GetLength(1);

        var resulotTiles = new SparseMatrixTileData();

        for (var i = 0; i < currentLength + appendumLength - 1; i++)
        {
            for (var j = 0; j < Mathf.Max(currentHeight, appendumHeight); j++)
            {
                if (i < currentLength)
                {
                    if (j >= currentHeight)
                    {
                        resulotTiles[i, j, 0] = new TileData(i, j);
                    }
                    else
                    {
                        resulotTiles[i, j, 0] = current.tiles[i, j, 0];
                    }

                }
                else
                {
                    if (j >= appendumHeight)
                    {
                        resulotTiles[i, j, 0] = new TileData(i, j);
                    }
                    else
                    {
                        resulotTiles[i, j, 0] = appendum.tiles[(i - currentLength) + 1, j, 0]; //overlap + remove end block
                    }
                    
                }
                resulotTiles[i, j, 0].position = new Position(i, j);

                if (!withEnd)
                {
                    if (resulotTiles[i, j, 0].type == TileType.End)
                    {
                        resulotTiles[i, j, 0].type = TileType.Basic;
                    }
                }
            }
        }

       

        return new LevelData()
        {
            tiles = resulotTiles
        };
    }

    /// <summary>
    /// Column span and source file name of one appended section within the built level.
    /// </summary>
    public class GeneratedSection
    {
        public int fromIndex;
        public int toIndex;
        public string name;

        public GeneratedSection(int fromIndex, int toIndex, string name)
        {
            this.fromIndex = fromIndex;
            this.toIndex = toIndex;
            this.name = name;
        }
    }
}
