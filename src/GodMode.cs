using UnityEngine;

/*
 * Debug switch: while godMode is on, the ball does not die.
 */
public class GodMode : MonoBehaviour
{
    public bool godMode;
}
