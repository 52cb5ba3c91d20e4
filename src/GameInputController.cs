/*
 * Turns taps, holds and the back key into input events for its listeners (the ball, the game, the
 * in-game panel) while input is enabled. A touch going down is a Jump (the ball keeps its time
 * against the beat), a TapInput (the tap indicator), the start of a hold (HoldDown) and a Drag (the
 * game skips the intro or starts the run on it, as its state allows); letting go is HoldUp; Escape
 * (Android's back key) is Back. Each event reaches every listener before the next event is sent, so
 * the ball has the tap's time when the indicator asks for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInputController : MonoBehaviour
{
    public bool inputEnaled = true;

    private List<IInputListener> listeners = new List<IInputListener>();

    public void AddInputListener(IInputListener listener)
    {
        listeners.Add(listener);
    }

    public void RemoveInputListener(IInputListener listener)
    {
        listeners.Remove(listener);
    }

    private void Update()
    {
        if (!inputEnaled)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            Send(InputEventType.Jump);
            Send(InputEventType.TapInput);
            Send(InputEventType.HoldDown);
            Send(InputEventType.Drag);
        }

        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            Send(InputEventType.HoldUp);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Send(InputEventType.Back);
        }
    }

    private void Send(InputEventType inputType)
    {
        foreach (IInputListener listener in listeners)
        {
            listener.InputOccured(inputType);
        }
    }
}
