/*
 * Wraps an instantiated Unity AudioSource with its own playback clock on Time.unscaledTime; Play,
 * Pause, Resume and StopAudio update only that clock and the flags, not the AudioSource itself.
 * Volumes are scaled by the prefab's volume kept in defaultVolume and by the saved music or sound
 * settings. Fade schedules a volume ramp to begin on a beat, running coroutines on the host
 * MonoBehaviour. The static nextFadeIn and nextFadeOut fields let the latest fade in each
 * direction cancel older ones.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Az általános játékban lejátszott, vagy a progress barnál is meghallgatható szerverhangok, bgm-ek tulajdonságaihoz készített interface. Emellett végzi a lejátszás során használt <see cref="AudioSource"/> kezelését is.
/// </summary>
public class NativeAudioSource : IBeatListener
{
    public AudioSource audioSource;
    /// <summary>
    /// Volume of the prefab copy at creation; SetVolume multiplies by it, so volumes passed in are
    /// relative to the prefab.
    /// </summary>
    public float defaultVolume;

    // Fade
    public static Action onEndFadeIn = () => {};
    /// <summary>
    /// Latest source asked to fade in or out; a running fade stops at its next step once another
    /// source takes its slot.
    /// </summary>
    private static NativeAudioSource nextFadeIn = null;
    private static NativeAudioSource nextFadeOut = null;
    public bool activeFade;

    /// <summary>
    /// startTime is the unscaled time playback notionally began, moved by Resume and PlayScheduled;
    /// pausedTime is when Pause was called.
    /// </summary>
    protected float startTime;
    protected float pausedTime;
    protected float startFadeTime;
    
    protected bool paused;
    protected bool stopped;
    /// <summary>
    /// Static: while set, GetGameMusicVolume is 0 for every source, but sound volume is unaffected
    /// and volumes already applied are not changed.
    /// </summary>
    private static bool directMute = false;
    protected bool isDirectMute;

    protected MonoBehaviour monoBehaviourScript;

    public NativeAudioSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent)
    {
        // Without a prefab, audioSource stays null and IsPlaying reports false.
        if (audioSourcePrefab)
        {
            var newAudio = UnityEngine.Object.Instantiate(audioSourcePrefab);
            this.audioSource = newAudio;
            this.defaultVolume = newAudio.volume;
            
            // The new copy starts at the prefab volume scaled by the current music volume.
            newAudio.volume = GetGameMusicVolume() * this.defaultVolume;
            
            newAudio.transform.parent = parent;
        }

        this.monoBehaviourScript = script;
    }

    public static void DirectMute(bool mute)
    {
        directMute = mute;
    }

    /// <summary>
    /// Megkapjuk a játék zene hangerejét.
    /// </summary>
    public static float GetGameMusicVolume()
    {
        return directMute ? 0f : SaveManager.Instance.MusicVolume * SaveManager.Instance.MasterVolume;
    }

    public static float GetGameSoundVolume()
    {
        return SaveManager.Instance.SoundVolume * SaveManager.Instance.MasterVolume;
    }

    /// <summary>
    /// Játékból való kilépéskor lefut.
    /// </summary>
    public virtual void Release()
    {
    
        StopAudio();
    }

    public virtual bool IsPaused()
    {
        return this.paused;
    }

    public virtual bool IsStopped()
    {
        return this.stopped;
    }

    public virtual bool IsPlaying()
    {
        if (this == null || !audioSource)
            return false;
        
        // Csak a loopallhatók mehetnek végtelenbe.
        if (IsLoop() && !IsPaused() && !IsStopped())
            return true;

        // With a clip, a non-looping source counts as playing until startTime plus the clip length
        // on the unscaled clock: started at 10 with a 3 s clip, it is playing at 12.5 even if the
        // AudioSource has not begun. The AudioSource's own isPlaying also counts.
        if (audioSource.clip != null && (startTime + GetDuration() > Time.unscaledTime && !IsLoop() || audioSource.isPlaying))
           return true;

        return false;
    }

    public virtual bool IsDirectMute()
    {
	    return isDirectMute;
    }

    public virtual bool IsMuted()
    {
        // Compares the applied volume, which includes defaultVolume, against 0.01.
        return GetVolume() <= 0.01f;
    }

    public virtual float GetVolume()
    {
        return this.audioSource.volume;
    }

    public virtual float GetDuration()
    {
        return this.audioSource.clip.length;
    }

    public virtual float GetPosition()
    {
        return this.audioSource.time;
    }

    /// <summary>
    /// A hangok kissé lemaradnak, ezért mindenképpen a "valós" időhöz igazítjuk.
    /// </summary>
    public virtual float GetSlipping()
    {
        // Positive means the audio is ahead of the clock: started at 10, now 12, position 1.9
        // gives -0.1, a lag of 0.1 s.
        return GetPosition() - (Time.unscaledTime - startTime);
    }

    public virtual void SetPosition(float time)
    {
        this.audioSource.time = time;
    }

    public virtual void SetVolume(float volume)
    {
        this.audioSource.volume = volume * defaultVolume;
    }

    public virtual void SetPitch(float pitch)
    {
        this.audioSource.pitch = pitch;
    }

    public virtual void PlayScheduled(float time)
    {
        // A positive time puts the start in the future, so IsPlaying's timing and Resume's
        // arithmetic count from then; stopped is left as it was.
        this.startTime = Time.unscaledTime + time;
        this.paused = false;
    }

    public virtual void Play()
    {
        if (IsPaused())
            this.Resume();
        else
        {
            this.startTime = Time.unscaledTime;
            this.paused = false;
            this.stopped = false;
        }
    }

    public virtual void Pause()
    {
        this.pausedTime = Time.unscaledTime;
        this.paused = true;
    }

    public virtual void Resume()
    {
        // Keeps the time played before the pause: started at 10, paused at 14, resumed at 20 gives
        // a start of 16, still 4 s in.
        this.startTime = Time.unscaledTime - (pausedTime - startTime);
        this.paused = false;
    }

    public virtual void Mute(bool mute, bool isDirectMute = false)
    {
	    // The direct-mute flag holds only for a mute; unmuting restores the music volume, which is
	    // 0 while DirectMute is on.
	    this.isDirectMute = isDirectMute && mute;
        SetVolume(mute ? 0f : GetGameMusicVolume());
    }

    public virtual void StopAudio()
    {
        this.stopped = true;
        this.paused = false;
        this.startTime = 0f;
    }

    /// <summary>
    /// Effektusokon az egyes ritmushangokat kezeljük külön.
    /// </summary>
    public virtual void Play(float beatLength)
    {
        
    }

    public virtual void Stop()
    {
        
    }

    /// <summary>
    /// BeatSounds-nál van implementálva.
    /// </summary>
    public virtual void Beat(int beatIndex, float beatTime)
    {
        
    }

    /// <summary>
    /// Like Beat and LeavingBeat, empty in this class, so a plain source ignores beat events.
    /// </summary>
    public virtual void EnteringBeat(int beatIndex, float beatTime)
    {
        
    }

    public virtual void LeavingBeat(int beatIndex, float beatTime)
    {
        
    }

    public bool IsAndroidAudio(bool musicCuts)
    {
        // True only on Android or Oculus and only when musicCuts is set.
        return (PlatformChecker.PlatformType == PlatformTypes.Android ||  PlatformChecker.PlatformType == PlatformTypes.Oculus) && musicCuts;
    }

    public bool IsLoop()
    {
        return audioSource.loop;
    }
    
    protected Coroutine StartCoroutine(IEnumerator enumerator)
    {
        // This class is not a MonoBehaviour, so coroutines run on the host script and end when it
        // is destroyed or its GameObject is deactivated.
        return this.monoBehaviourScript.StartCoroutine(enumerator);
    }
    
    /// <summary>
    /// Fade-elés folyamanának elindítója. 
    /// </summary>
    public void Fade(bool fadeIn, float fadeTime, int exchangeRate, NativeAudioType audioType)
    {
        float beatLength = BeatController.Instance.Timeline.GetBeatLength();
        // The start beat is the beat nearest the current position plus exchangeRate, counted from
        // the clip start instead when that lies past the clip end. With 0.5 s beats, position 3.1
        // and exchangeRate 2: beat 6 + 2 = 8, at 4 s; a 3.8 s clip uses beat 2.
        float startBeat = (int)Mathf.Round(GetPosition() / beatLength) + exchangeRate;

        if (startBeat * beatLength >= GetDuration())
            startBeat = exchangeRate;

        // Taking the slot now makes any earlier fade in the same direction stop at its next step.
        if (fadeIn)
            nextFadeIn = this;
        else
            nextFadeOut = this;
        
        // The volume applied now, including defaultVolume, becomes the start of the ramp.
        StartCoroutine(FadeStarterEnumerator(startBeat, beatLength, fadeIn, fadeTime, audioSource.volume, audioType));
    }

    /// <summary>
    /// Megvárjuk amíg az ideje eljön a következő effekt indulásának.
    /// </summary>
    IEnumerator FadeStarterEnumerator(float startBeat, float beatLength, bool fadeIn, float fadeTime, float fromVolume, NativeAudioType audioType)
    {
        // Waits a frame, then polls every quarter beat until playback reaches the start beat;
        // WaitForSeconds follows scaled time.
        yield return null;

        while (true)
        {
            if (Mathf.RoundToInt(GetPosition() / beatLength) >= startBeat)
            {
                var fadeStartTime = Time.unscaledTime;
                // The target is the music or sound setting, chosen by audioType and read when the
                // ramp begins.
                StartCoroutine(FadeEnumerator(fadeIn,
                                   fromVolume, audioType == NativeAudioType.Music ? GetGameMusicVolume() : GetGameSoundVolume(),
                                   fadeStartTime, fadeStartTime + fadeTime));
            
                break;
            }

            yield return new WaitForSeconds(beatLength / 4);
        }
    }

    /// <summary>
    /// Halkan fade-el.
    /// </summary>
    IEnumerator FadeEnumerator(bool fadeIn, float fromVolume, float gameVolume, float startTime, float endTime)
    {
        yield return null;
        var step = 0f;

        while (true)
        {
            // Progress runs from 0 to 1 across the fade, clamped by InverseLerp. Volume changes
            // only once progress passes step, which is set 0.33 ahead after each change, so the
            // ramp moves in jumps about a third of the fade apart until progress reaches 1.
            float time = Mathf.InverseLerp(startTime, endTime, Time.unscaledTime);
        
            if (time < step && time < 1)
            {
                yield return null;
                continue;
            }
        
            Logger.Log("Music fade step:" + step);
            float currentVolume = GetVolume();
            step = time + 0.33f;

            // Ends the ramp once a fade-in reaches the target scaled by defaultVolume or a
            // fade-out reaches 0.
            if (fadeIn && currentVolume >= gameVolume * defaultVolume || !fadeIn && currentVolume <= 0)
                break;

            if (fadeIn)
            {
                if (nextFadeIn != this)
                    yield break;
                
                SetVolume(Mathf.Lerp(fromVolume, gameVolume, time));
            }
            else
            {
                if(nextFadeOut != this)
                    yield break;
                
                SetVolume(Mathf.Lerp(fromVolume, 0f, time));
            }

            yield return null;
        }

        // A fade-out, or a fade-in still holding its slot, settles the volume through Mute and
        // fires onEndFadeIn; a fade-in that lost its slot ends muted.
        if (!fadeIn || nextFadeIn == this)
        {
            Mute(!fadeIn, true);

            if (fadeIn)
                SetVolume(GetVolume());

            onEndFadeIn();
        } else
            Mute(true, true);
    }

    /// <summary>
    /// Scheduled lejátszáshoz visszaadunk egy Enumerator-t, amit meg kell hívni a play előtt.
    /// </summary>
    protected IEnumerator PlayScheduledAudioEnumerator(float time, bool musicCuts = false)
    {
        // Without a BeatController the source is only marked as not stopped; with one, Play runs
        // after the delay unless musicCuts is set.
        if (!BeatController.Instance)
            stopped = false;
        
        yield return new WaitForSeconds(time);
        
        if (BeatController.Instance && !musicCuts)
            Play();
    }
}
