/*
 * Static checks on the tile grid around a position: a solid cell one ahead and one up counts as a
 * stair, a Spike tile directly ahead as a spike, and a solid cell two above as a ceiling spike.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Obstacle
{
    public static bool IsStair(LevelData data, Position position)
    {
        if (!data.GetTile(position.index + 1, position.height + 1, position.layer).IsEmpty)
        {
            return true;
        }

        return false;
    }

    public static bool IsSpike(LevelData data, Position position)
    {
        if (data.GetTile(position.index + 1, position.height, position.layer).type == TileType.Spike)
        {
            return true;
        }

        return false;
    }

    public static bool IsCeilingSpike(LevelData data, Position position)
    {
        if (!data.GetTile(position.index, position.height + 2, position.layer).IsEmpty)
        {
            return true;
        }

        return false;
    }
}
