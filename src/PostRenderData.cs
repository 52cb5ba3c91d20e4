/*
 * Settings of the animated post-render overlay: its textures and colours, the flip-book grid and
 * step time, and the scrolling speeds of the continuous mode.
 */
using System;
using UnityEngine;

[Serializable]
public class PostRenderData
{
    public Texture texture;
    public Color color = Color.white;
    public Texture textureDrops;
    public Color colorDrops = Color.white;
    public AnimType animType;
    public int texSegmentsX = 1;
    public int texSegmentsY = 1;
    public float texSegmentTime = 0.1f;
    public Vector3 animSpeed;
    public Vector3 animSpeed2;
}
