/*
 * Serializable accessory placement as position, rotation and scale vectors.
 */
using System;
using UnityEngine;

[Serializable]
public class AccessoryTransform
{
	public Vector3 pos;

	public Vector3 rot;

	public Vector3 scale;
}
