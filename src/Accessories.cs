/*
 * Serializable data for one accessory, with no behaviour of its own. It holds inspector settings
 * (movability, spot, objects to hide, spring timing and speed, per-axis move ranges) next to
 * hidden runtime state such as the spawned instance, the original pose and the current speeds.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Accessories {

	public bool movable;
	[HideInInspector] public GameObject Prefab;
	[HideInInspector] public GameObject instancedObject;
	public GameObject[] objToHide;
	[Space]
	public GameObject Spot;
	[HideInInspector] public AccessoriesMoveType moveType;
	[HideInInspector] public Vector3 origPos;
	[HideInInspector] public Quaternion origRot;
	[HideInInspector] public Vector3 newPos;
	public Vector2 springBackTime;
	public List<MovableChilds> movableChilds = new List<MovableChilds>();
	[HideInInspector] public float _speed;
	[HideInInspector] public float _springSpeed;
	/// <summary>
	/// Each Vector2 here holds two separate numbers; nothing keeps x below y.
	/// </summary>
	public Vector2 springSpeed = new Vector2(30, 50);
	[Header("X-axis move range")] public Vector2 XRange;
	[Header("Y-axis move range")] public Vector2 YRange;
	[Header("Z-axis move range")] public Vector2 ZRange;
	public bool rotateToCenter;
	[HideInInspector] public AccessoryColorHelper accHelper;
	[HideInInspector] public bool notCloth = true;

}
