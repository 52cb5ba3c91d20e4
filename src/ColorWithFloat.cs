/*
 * Serializable colour with 0–1 saturation and brightness, alongside a mesh renderer list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ColorWithFloat
{
	public Color color;

	[Range(0f, 1f)]
	public float saturation;

	[Range(0f, 1f)]
	public float brightness;

	public List<MeshRenderer> meshRendererList;
}
