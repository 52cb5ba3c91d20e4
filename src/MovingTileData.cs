/*
 * Holds a moving tile's original state next to its current state, serializable by Unity.
 */
using UnityEngine;

[System.Serializable]
public struct MovingTileData{

	public MovingTileState originalState;
	public MovingTileState state;

	public MovingTileData (MovingTileState originalState, MovingTileState state){
		this.originalState = originalState;
		this.state = state;
	}
}
