/*
 * Records one run: progress, the positions of collected points and coins, the last checkpoint and
 * bonus flags. The copy constructor makes the snapshot used as a checkpoint.
 */
using System.Collections.Generic;

public class PlayStats
{
    public float progress;
    public LinkedList<Position> pointsCollected = new LinkedList<Position>();
    public LinkedList<Position> coinsCollected = new LinkedList<Position>();
    public int NumberOfPointsCollected { get { return pointsCollected.Count; } }
    public int NumberOfCoinsCollected { get { return coinsCollected.Count; } }

    /// <summary>
    /// Together with lastCheckpointValue -1, null marks that no checkpoint has been saved.
    /// </summary>
    public Position? lastCheckpointPosition = null;
    public int lastCheckpointValue = -1;

    public bool dailyCoinsDoubled = false;

    public int numOfBeats = 0;

    public bool wasRecord;
    internal bool wasRecordTime;

    public PlayStats()
    {
        this.progress = 0f;
        this.pointsCollected = new LinkedList<Position>();
        this.coinsCollected = new LinkedList<Position>();
        this.lastCheckpointPosition = null;
        this.lastCheckpointValue = -1;
        dailyCoinsDoubled = false;
        numOfBeats = 0;

    }

    /// <summary>
    /// Fresh lists receive each Position, which is a value type as Position? shows, so later
    /// pickups on the original leave this snapshot unchanged.
    /// </summary>
    public PlayStats(PlayStats other)
    {
        this.progress = other.progress;
        this.pointsCollected = new LinkedList<Position>();
        foreach (var point in other.pointsCollected)
        {
            this.pointsCollected.AddLast(point);
        }
        this.coinsCollected = new LinkedList<Position>();
        foreach (var coin in other.coinsCollected)
        {
            this.coinsCollected.AddLast(coin);
        }
        this.lastCheckpointPosition = other.lastCheckpointPosition;
        this.lastCheckpointValue = other.lastCheckpointValue;
        this.dailyCoinsDoubled = other.dailyCoinsDoubled;
        numOfBeats = other.numOfBeats;
    }
}
