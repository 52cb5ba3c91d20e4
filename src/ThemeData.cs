/*
 * Groups one theme's camera, background and glow and platform materials under its ThemeId.
 */
using UnityEngine;

[System.Serializable]
public class ThemeData
{
    public ThemeId theme;
    public Camera gameCamera;
    public Background background;
    public Material platformGlow, glow, belowPlatformMaterial;
}
