using System;
using UnityEngine;

/*
 * Hook for animation events on characters: raises the static sound events that AudioEvents
 * plays, stops or pauses.
 */
public class CallAudioEvent : MonoBehaviour
{
    public static Action<SoundType, Transform> OnPlaySound = (s, t) => { };
    public static Action<SoundType> OnStopSound = (s) => { };
    public static Action<SoundType> OnPauseSound = (s) => { };
}
