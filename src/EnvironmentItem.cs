/*
 * A scenery object placed along a level's spline. The prefab holds the footprint radius that the
 * editor's generator keeps other items away from; a placed item remembers its prefab name and
 * scale multiplier, so the environment data can be read back from the scene.
 */
using UnityEngine;

public class EnvironmentItem : MonoBehaviour
{
    public float radius = 1f;

    [HideInInspector] public string environmentType;
    [HideInInspector] public float scaleMultiplier;
}
