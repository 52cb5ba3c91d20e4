using System;
using UnityEngine;

/*
 * Turns taps, holds and the back key into input events for its listeners (the ball, the game, the
 * in-game panel) while input is enabled.
 */
public class GameInputController : MonoBehaviour
{
    public bool inputEnaled = true;

    public void AddInputListener(IInputListener listener)
    {
        throw new NotImplementedException();
    }

    public void RemoveInputListener(IInputListener listener)
    {
        throw new NotImplementedException();
    }
}
