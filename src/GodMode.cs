/*
 * Debug switch: while godMode is on, the ball does not die (the ball controller is kept invincible).
 */
using UnityEngine;

public class GodMode : MonoBehaviour
{
    public bool godMode;

    private void Update()
    {
        GameController.Instance.ballController.DebugInvincible = godMode;
    }
}
