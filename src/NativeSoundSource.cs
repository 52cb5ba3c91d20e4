using UnityEngine;

public class NativeSoundSource : NativeAudioSource
{
    public SoundType type;
    protected NativeAudioType nativeAudioType;

    public bool nativeSound = false;

    public static void Initialize(int soundNumber, NativeAudioType audioType = NativeAudioType.Sound)
    {
        AndroidNativeAudioPlayer.Initialize(soundNumber, audioType);
    }

    public static void Load(string id, string directory, NativeAudioType audioType = NativeAudioType.Sound)
    {
        AndroidNativeAudioPlayer.Load(id, directory, audioType);
    }

    public static void Load(string id, string path, string file, NativeAudioType audioType = NativeAudioType.Sound)
    {
        AndroidNativeAudioPlayer.Load(id, path, file, audioType);
    }

    public static bool IsLoaded(string id, NativeAudioType audioType = NativeAudioType.Sound)
    {
        return AndroidNativeAudioPlayer.GetSoundIdByClipName(id, audioType) > 0;
    }

    public static void Unload(string id, NativeAudioType audioType = NativeAudioType.Sound)
    {
        AndroidNativeAudioPlayer.Unload(id, audioType);
    }

    public static void Unload(SoundType type, NativeAudioType audioType = NativeAudioType.Sound)
    {
		Unload(type.ToString(), audioType);
    }

    public static void UnloadAll(NativeAudioType audioType = NativeAudioType.Sound)
    {
        AndroidNativeAudioPlayer.UnLoadAll(audioType);
    }
    
    public NativeSoundSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, SoundType? type) : base(audioSourcePrefab, script, parent)
    {
        nativeAudioType = NativeAudioType.Sound;
        if (type != null)
        {
            this.type = (SoundType) type;
        }
        audioSource.gameObject.name = type.ToString();
    }

    public override float GetPosition()
    {
        return Time.unscaledTime - startTime;
    }

    public override void SetVolume(float volume)
    {
       SetVolume(type.ToString(), volume);
    }

    public override void Play()
    {
        Play(type.ToString());
    }

    public override void Pause()
    {
        Pause(type.ToString());
    }

    public override void Resume()
    {
        Resume(type.ToString());
    }

    public override void StopAudio()
    {
        StopAudio(type.ToString());
    }

    public override void Release()
    {
        Release(type.ToString());
    }

    internal void SetVolume(string id, float volume)
    {
        base.SetVolume(volume);

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
            && nativeSound)
        {
            AndroidNativeAudioPlayer.SetVolume(id, audioSource.volume, nativeAudioType);
        }
    }

    internal void Play(string id)
    {
        base.Play();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                 PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
            && nativeSound)
        {
            AndroidNativeAudioPlayer.Play(id, GetVolume(), 1, ((audioSource.loop) ? -1 : 0), audioSource.pitch, nativeAudioType);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Play();
            }
        }
    }

    internal void Pause(string id)
    {
        base.Pause();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                 PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
            && nativeSound)
        {
            AndroidNativeAudioPlayer.Pause(id, nativeAudioType);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Pause();
            }
        }
    }

    internal void Resume(string id)
    {
        base.Resume();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                 PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
            && nativeSound)
        {
            AndroidNativeAudioPlayer.Resume(id, nativeAudioType);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Play();
            }
        }
    }

    internal void StopAudio(string id)
    {
        base.StopAudio();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
             PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
            && nativeSound)
        {
            Mute(true, false);
            AndroidNativeAudioPlayer.Stop(id, nativeAudioType);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Stop();
            }
        }
    }

    internal void Release(string id)
    {
        base.Release();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
            PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
            PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
            && nativeSound)
        {
            AndroidNativeAudioPlayer.Unload(id, nativeAudioType);
        }
    }

    public void Fade(bool fadeIn, float fadeTime,int exchangeRate)
    {
        Fade(fadeIn, fadeTime, exchangeRate, NativeAudioType.Sound);
    }
}
