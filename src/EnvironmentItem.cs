using UnityEngine;

/*
 * A scenery object placed along a level's spline.
 */
public class EnvironmentItem : MonoBehaviour
{
}
