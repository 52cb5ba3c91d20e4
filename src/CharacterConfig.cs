/*
 * Serializable per-character settings: a sprite resource name and a rotation speed.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterConfig
{
	public string spriteResourceName;

	public float rotationSpeed;
}
