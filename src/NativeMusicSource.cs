using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NativeMusicSource : NativeAudioSource
{
    public int cutNumber = 2;
    public static int beatPackValue = 8;
    public const float defaultBPM = 177;

    private bool musicCuts = true;
    public static int soundNumber = 0;
    public static Action onPlayMusicCutEvent = () =>{
    };

    private static Action onPauseAllEvent = () => {
    };

    private static Action onResumeAllEvent = () => {
    };

    public int waitForEndOfFrame;
    public float scheduledTime;
    public MusicType type;

    public MusicCut actualMusicCut;

    ~NativeMusicSource()
    {
        onResumeAllEvent -= OnResume;
        onPauseAllEvent -= OnPause;
    }

    private bool firstPlay;

    public void MuteCut()
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            if (actualMusicCut != null)
            {
                AndroidNativeAudioPlayer.SetVolume(actualMusicCut.id, 0, NativeAudioType.Music);
            }
        }
    }

    public static void Initialize(int soundNumber)
    {
        NativeMusicSource.soundNumber = soundNumber;
        AndroidNativeAudioPlayer.Initialize(soundNumber, NativeAudioType.Music);
    }

    public static void Load(string id, string directory, bool musicCuts)
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            AndroidNativeAudioPlayer.Load(id, directory, NativeAudioType.Music);
        }
    }

    public static void Load(string id, string path, string file, bool musicCuts)
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            AndroidNativeAudioPlayer.Load(id, path, file, NativeAudioType.Music);
        }
    }

    public static void UnloadAll()
    {
        if (PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
        {
            AndroidNativeAudioPlayer.UnLoadAll(NativeAudioType.Music);
        }
    }

    public static bool IsLoaded(string id, bool musicCuts)
    {
        Logger.Log("IsLoaded music nativeId: " + AndroidNativeAudioPlayer.GetSoundIdByClipName(id, NativeAudioType.Music));

        return ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
                 PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
                && musicCuts) && AndroidNativeAudioPlayer.GetSoundIdByClipName(id, NativeAudioType.Music) > 0;
    }

    public NativeMusicSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, MusicType type, bool musicCuts) : base(audioSourcePrefab, script, parent)
    {
        firstPlay = true;
        this.type = type;
        this.musicCuts = musicCuts;
        audioSource.gameObject.name = type.ToString();
        stopped = true;
        
        if (BeatController.Instance != null)
        {
            BeatController.Instance.AddBeatListener(this);
            if (actualMusicCut != null)
            {
                StartCoroutine(Load(actualMusicCut.id));
            }
        }

        onResumeAllEvent += OnResume;
        onPauseAllEvent += OnPause;
    }

    public override void SetVolume(float volume)
    {
        base.SetVolume(volume);
        
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            if (actualMusicCut != null)
            {
                AndroidNativeAudioPlayer.SetVolume(actualMusicCut.id, volume, NativeAudioType.Music);
            }
        }
    }

    public override float GetDuration()
    {
        if (IsAndroidAudio(musicCuts))
        {
            return (60.0f / defaultBPM) * beatPackValue * cutNumber;
        }
        else
        {
            return base.GetDuration();
        }
    }

    public override float GetPosition()
    {
        if (IsAndroidAudio(musicCuts))
        {
            return ((actualMusicCut.beat - 1) * GetMusicCutDuration()) + (Time.unscaledTime - startTime);
        }
        else
        {
            return base.GetPosition();
        }
    }

    public override void Play()
    {
        base.Play();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            if (!IsLoaded(actualMusicCut.id, true))
            {
                Logger.LogError("MusicSource->Nem töltődött be:" + actualMusicCut.id);
            }
            StartCoroutine(PlayMusic());
            Logger.Log("Play music cut id: " + actualMusicCut.id);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Play();
            }
        }
    }

    IEnumerator PlayMusic()
    {
        for (int i = 0; i < waitForEndOfFrame; i++)
        {
            yield return null;
        }

        if (IsPlaying())
        {
            AndroidNativeAudioPlayer.Play(actualMusicCut.id, GetVolume(), 1, 0, audioSource.pitch, NativeAudioType.Music);
            onPlayMusicCutEvent();
        }
    }

    public override void PlayScheduled(float time)
    {
        base.PlayScheduled(time);

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
            PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            StartCoroutine(PlayScheduledAudioEnumerator(time, musicCuts));
        }
        else
        {
            audioSource.PlayScheduled(AudioSettings.dspTime + time);
        }
    }

    public override void Pause()
    {
        base.Pause();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            AndroidNativeAudioPlayer.Pause(actualMusicCut.id, NativeAudioType.Music);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Pause();
            }
        }
    }

    public override void Resume()
    {
        base.Resume();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            AndroidNativeAudioPlayer.Resume(actualMusicCut.id, NativeAudioType.Music);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Play();
            }
        }
    }

    public float GetMusicCutDuration()
    {
        return ((60.0f / defaultBPM) * beatPackValue);
    }

    // StopAudio clears startTime; a source played by PlayScheduled stays flagged stopped while it plays.
    public void OnPause()
    {
        if (startTime > 0f)
        {
            Pause();
        }
    }

    public void OnResume()
    {
        if (startTime > 0f)
        {
            Resume();
        }
    }

    public static void PauseAll()
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
        )
        {
            AndroidNativeAudioPlayer.PauseAll(NativeAudioType.Music);
        }

        onPauseAllEvent();
    }

    public static void ResumeAll()
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                 PlatformChecker.PlatformType == PlatformTypes.Android)
#endif
        )
        {
            AndroidNativeAudioPlayer.ResumeAll(NativeAudioType.Music);
        }

        onResumeAllEvent();
    }

    public override void StopAudio()
    {
        base.StopAudio();

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            MuteCut();
            AndroidNativeAudioPlayer.Stop(actualMusicCut.id, NativeAudioType.Music);
        }
        else
        {
            if (audioSource)
            {
                audioSource.Stop();
            }
        }
    }

    public override void Release()
    {
        base.Release();
        onResumeAllEvent -= OnResume;
        onPauseAllEvent -= OnPause;

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            &&
            musicCuts)
        {
            AndroidNativeAudioPlayer.Unload(actualMusicCut.id, NativeAudioType.Music);
        }
    }

    public override void Beat(int beatIndex, float beatTime)
    {
        EnteringBeat(beatIndex, beatTime);

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            if (Mathf.Abs(scheduledTime) > 0.00001f)
            {
                PrevBeat(beatIndex);

                Logger.Log("MusicSource [scheduledTime:" + scheduledTime + "]");
                Logger.Log("MusicSource P8");
            }
            else
            {
                if (!stopped && !paused && (beatIndex - 1) % beatPackValue == 0)
                {
                    Logger.Log("MusicSource [gameBeat:" + beatIndex + ", musicBeat" + actualMusicCut.beat + "]");
                    if (actualMusicCut.nextMusicCuts.beat != ((beatIndex - 1) / beatPackValue) + 1 && cutNumber >= (((beatIndex - 1) / beatPackValue) + 1))
                    {
                        int retryLimit = 300;
                        MusicCut nextCut = actualMusicCut.nextMusicCuts;
                        while (true)
                        {
                            if ((retryLimit--) < 0)
                            {
                                StopMusicCut();
                                Logger.Log("MusicSource [BUG]");
                                break;
                            }

                            if (nextCut.nextMusicCuts.beat == ((beatIndex - 1) / beatPackValue) + 1)
                            {
                                StopMusicCut();
                                actualMusicCut = nextCut.nextMusicCuts;
                                break;
                            }

                            nextCut = nextCut.nextMusicCuts;
                        }
                        Logger.Log("MusicSource [Elcsúszott]");
                        Logger.Log("MusicSource [gameBeat:" + beatIndex + ", musicBeat" + actualMusicCut.beat + "]");
                    }
                    else
                    {
                        StopMusicCut();
                        actualMusicCut = actualMusicCut.nextMusicCuts;
                        Logger.Log("MusicSource [Next]");
                    }
                    Play();
                    StartCoroutine(Load(actualMusicCut.nextMusicCuts.id));
                }

                else if (beatIndex == 1)
                {
                    Play();
                    StartCoroutine(Load(actualMusicCut.nextMusicCuts.id));
                }
            }
        }
    }

    public void PrevBeat(int beatIndex)
    {
        if (!stopped && !paused && beatIndex % beatPackValue == 0)
        {
            Logger.Log("MusicSource PrevBeat [gameBeat:" + beatIndex + ", musicBeat" + actualMusicCut.beat + "]");
            if (actualMusicCut.nextMusicCuts.beat != (beatIndex / beatPackValue) + 1)
            {
                int retryLimit = 300;

                if (cutNumber < (beatIndex / beatPackValue) + 1)
                {
                    StartCoroutine(StartNextBeat(true));
                }
                else 
                {
                    MusicCut nextCut = actualMusicCut.nextMusicCuts;
                    while (true)
                    {
                        if ((retryLimit--) < 0)
                        {
                            StartCoroutine(StartNextBeat(false, nextCut));
                            break;
                        }
                        
                        if (nextCut.nextMusicCuts.beat == (beatIndex / beatPackValue) + 1)
                        {
                            StartCoroutine(StartNextBeat(true, nextCut));
                            break;
                        }

                        nextCut = nextCut.nextMusicCuts;
                    }
                    Logger.Log("MusicSource [Elcsúszott]");
                    Logger.Log("MusicSource [gameBeat:" + beatIndex + ", musicBeat" + actualMusicCut.beat + "]");
                }
            }
            else
            {
                StartCoroutine(StartNextBeat());
            }
        }
        else if (beatIndex == 0)
        {
            StartCoroutine(StartNextBeat(false));
        }
    }

    IEnumerator StartNextBeat(bool nextCut = true, MusicCut cut = null)
    {
        yield return new WaitForSeconds(scheduledTime);
        StopMusicCut();
        if (nextCut)
        {
            if (cut == null)
            {
                actualMusicCut = actualMusicCut.nextMusicCuts;
            }
            else
            {
                actualMusicCut = cut.nextMusicCuts;
            }
            Logger.Log("MusicSource [Next]");
        }
        if (IsPlaying() || firstPlay)
        {
            Play();
            firstPlay = false;
            StartCoroutine(Load(actualMusicCut.nextMusicCuts.id));
        }
    }

    private void StopMusicCut()
    {
        MuteCut();

        AndroidNativeAudioPlayer.Stop(actualMusicCut.id, NativeAudioType.Music);
    }

    public void Fade(bool fadeIn, float fadeTime, int exchangeRate)
    {
        Fade(fadeIn, fadeTime, exchangeRate, NativeAudioType.Music);
    }

    IEnumerator Load(string id)
    {
        for (int i = 0; i < waitForEndOfFrame + 5; i++)
        {
            yield return null;
        }

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidApp ||
#if UNITY_EDITOR
             PlatformChecker.PlatformType == PlatformTypes.AndroidEditor)
#else
                PlatformChecker.PlatformType == PlatformTypes.Android) 
#endif
            && musicCuts)
        {
            AudioDatabase.MusicEntry data = AudioDatabase.Instance.GetAudioData(type);
            string path = "Music/" + data.androidMusicCutsFolderName;
            
            path = path + "/" + id;

            Logger.Log("MusicSource Load(" + path + ")");
            
            if (!IsLoaded(id,musicCuts))
            {
                Load(id, path, musicCuts);
            }
        }
    }
}

public class MusicCut
{
    public string id;
    public int beat;
    public MusicCut nextMusicCuts;
    public MusicCut(string id, int beat)
    {
        this.id = id;
        this.beat = beat;
    }
}
