using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * The spawned view of a tile in the level (3D in game, 2D in the editor): it reacts to the ball
 * (pickup, fall, grow, bounce, checkpoint) and shows editor indicators.
 */
public class Tile : MonoBehaviour
{
    public TileData data;
    public GameObject[] onlyInEditor;
    public BelowPlatformGlow belowPlatformGlow;
    [HideInInspector] public bool single;
    [HideInInspector] public bool beautifySeparator;
    [HideInInspector] public int beautifyColoumnHeight;
    [HideInInspector] public bool hiddenByBeautify;
    [HideInInspector] public Level.RuntimeSegment segment;
    [HideInInspector] public List<GameObject> stuffToDestroy = new List<GameObject>();

    public void Initialize(Level level, bool inEditor)
    {
        throw new NotImplementedException();
    }

    public void Revert(Level level)
    {
        throw new NotImplementedException();
    }

    public void Colorize(bool colorize)
    {
        throw new NotImplementedException();
    }

    public void DoPickup()
    {
        throw new NotImplementedException();
    }

    public void ActivateCheckpoint()
    {
        throw new NotImplementedException();
    }

    public void MoveTo(int index)
    {
        throw new NotImplementedException();
    }

    public void FallDown(float delay)
    {
        throw new NotImplementedException();
    }

    public void Grow(float delta, bool up)
    {
        throw new NotImplementedException();
    }

    public void Boing()
    {
        throw new NotImplementedException();
    }

    public void SetCylinderSize(Vector2 size)
    {
        throw new NotImplementedException();
    }

    public void UpdateEditorIndicator()
    {
        throw new NotImplementedException();
    }
}
