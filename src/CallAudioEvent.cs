/*
 * Hook for animation events on characters: raises the static sound events that AudioEvents
 * plays, stops or pauses. A played sound is placed at this object. Animation events reach a
 * disabled component too, so a disabled one (every character but the one shown in the character
 * selection) raises nothing.
 */
using System;
using UnityEngine;

public class CallAudioEvent : MonoBehaviour
{
    public static Action<SoundType, Transform> OnPlaySound = (s, t) => { };
    public static Action<SoundType> OnStopSound = (s) => { };
    public static Action<SoundType> OnPauseSound = (s) => { };

    public void PlaySound(SoundType sound)
    {
        if (enabled)
        {
            OnPlaySound(sound, transform);
        }
    }

    public void StopSound(SoundType sound)
    {
        if (enabled)
        {
            OnStopSound(sound);
        }
    }

    public void PauseSound(SoundType sound)
    {
        if (enabled)
        {
            OnPauseSound(sound);
        }
    }
}
