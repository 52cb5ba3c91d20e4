/*
 * Maps a tile to the move the ball takes on it, and gives each move's offset cells and its index
 * advance. A tile that is both a stair and a spike yields JumpUp, because the stair test runs
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public struct BallAction {
	public BallActionType action;
	public int beatIndex;

    public BallAction(BallActionType action, int beatIndex) {
		this.action = action;
		this.beatIndex = beatIndex;
	}
}

public class BallActionHelper {
    
	public static BallActionType GetActionForTile(LevelData data, Position position) {
		if (Obstacle.IsStair(data, position)) {
			return BallActionType.JumpUp;
		}
		if (Obstacle.IsSpike(data, position)) {
			return BallActionType.JumpForward;
		}
		return BallActionType.Step;
	}

	/// <summary>
	/// Offsets are Position values built from index and height pairs. Any action not listed returns
	/// an empty list, and capacity 4 fits the longest case.
	/// </summary>
	public static List<Position> GetOffsetForAction(BallActionType action) {
		List<Position> offsets = new List<Position>(4);
		switch(action) {
		case BallActionType.Step:
			offsets.Add(new Position(0, 1, 0));
			offsets.Add(new Position(1, 1, 0));
			break;
		case BallActionType.JumpForward:
			offsets.Add(new Position(0, 1, 0));
			offsets.Add(new Position(1, 1, 0));
			offsets.Add(new Position(1, 2, 0));
			offsets.Add(new Position(2, 1, 0));
			break;
		case BallActionType.JumpUp:
			offsets.Add(new Position(0, 1, 0));
			offsets.Add(new Position(1, 2, 0));
			break;
		case BallActionType.SpringNext:
			offsets.Add(new Position(0, 1, 0));
			offsets.Add(new Position(1, 1, 0));
			break;
		case BallActionType.SpringNow:
			offsets.Add(new Position(0, 1, 0));
			break;
		}
		
		return offsets;
	}

	/// <summary>
	/// JumpForward advances two indices; every other action advances one.
	/// </summary>
	public static Position GetTargetOffsetForAction(BallActionType action) {
		if (action == BallActionType.JumpForward) {
			return new Position(2, 0, 0);
		} else {
			return new Position(1, 0, 0);
		}
	}
}
