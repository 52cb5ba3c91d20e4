/*
 * Routes music, sound-effect and voice playback through per-category source wrappers, picking
 * native Android playback or Unity AudioSource playback from AudioDatabase entries and the
 * platform check. Every Play call gets a brand-new wrapper from a GetFreeGIUAudioSource overload,
 * which first removes and destroys finished wrappers from that category's HashSet, so the volume,
 * mute, pause and stop loops mostly walk live sources. Awake must run before any other call,
 * because it creates those sets, the voice clip cache and the static initialized-system list, and
 * it subscribes to the volume and music-cut events that OnDestroy unsubscribes. Non-3D sound and
 * voice starts are queued through coroutines that wait on one shared flag, which spreads them over
 * frames, while music pauses and resumes with app focus and pause changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class NativeSourceManager : MonoBehaviour
{
	/// <summary>
	/// Passed as the third argument of every Fade call in FadeIn, next to musicFadeTime.
	/// </summary>
	private int exchangeRate;

	#region Fields

    /// <summary>
    /// Serializable, so Unity can store and show instances in the Inspector; it pairs an
    /// AudioSource prefab with an Audio.Extension value and a paused flag.
    /// </summary>
    [Serializable]
    public class AudioContainer
	{
        public Audio.Extension extersion = default;
        public AudioSource audioSourcePrefab = null;
        public bool paused = false;

        /// <summary>
        /// Leaves paused at its initializer value of false.
        /// </summary>
        public AudioContainer(AudioSource audioSourcePrefab, Audio.Extension extersion)
        {
            this.extersion = extersion;
            this.audioSourcePrefab = audioSourcePrefab;
        }
    }
    #endregion

    #region Instance
    private static NativeSourceManager instance;

    /// <summary>
    /// Returns the reference cached by Awake or, when it is null, falls back to a scene search with
    /// FindObjectOfType, which returns null if no manager is in the scene.
    /// </summary>
    public static NativeSourceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<NativeSourceManager>();
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Unloads the native clips of music, sound and voice, then empties initializedSystemList, so a
    /// later Initialize for any type runs its setup again. OnApplicationQuit calls it too.
    /// </summary>
    public void Release()
    {
        UnloadAll(NativeAudioType.Music);
        UnloadAll(NativeAudioType.Sound);
        UnloadAll(NativeAudioType.Voice);
        initializedSystemList.Clear();
    }

    /// <summary>
    /// Handler for SaveManager's volume-change event; a Master change updates both groups. Only
    /// sources that are playing and not directly muted take the new volume. Voices follow the game
    /// sound volume, so they update on a Sound or Master change but not on a Voice change.
    /// </summary>
    private void OnChangeVolume(NativeAudioType type)
    {
        if (type == NativeAudioType.Music || type == NativeAudioType.Master)
        {
            foreach (NativeMusicSource audioSourceData in musicSourceList)
            {
                if (audioSourceData.IsPlaying() && !audioSourceData.IsDirectMute())
                {
                    audioSourceData.SetVolume(NativeAudioSource.GetGameMusicVolume());
                }
            }
        }

        if (type == NativeAudioType.Sound || type == NativeAudioType.Master)
        {
            foreach (NativeSoundSource audioSourceData in soundSourceList)
            {
                if (audioSourceData.IsPlaying() && !audioSourceData.IsDirectMute())
                {
                    audioSourceData.SetVolume(NativeAudioSource.GetGameSoundVolume());
                }
            }
            foreach (var voiceSourceData in voiceSourceList)
            {
                if (voiceSourceData.IsPlaying() && !voiceSourceData.IsDirectMute())
                {
                    voiceSourceData.SetVolume(NativeAudioSource.GetGameSoundVolume());
                }
            }
        }
    }

    /// <summary>
    /// Sets the global direct-mute state in NativeAudioSource first, then gives each playing, not
    /// directly muted source either 0 or its stored category volume. Sources that are not playing
    /// at that moment keep their current volume.
    /// </summary>
    public void MuteAllSoundAndMusic(bool mute = true)
    {
        NativeAudioSource.DirectMute(mute);

        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.IsPlaying() && !audioSourceData.IsDirectMute())
            {
                audioSourceData.SetVolume(mute ? 0 : NativeAudioSource.GetGameMusicVolume());
            }
        }
        foreach (NativeSoundSource audioSourceData in soundSourceList)
        {
            if (audioSourceData.IsPlaying() && !audioSourceData.IsDirectMute())
            {
                audioSourceData.SetVolume(mute ? 0 : NativeAudioSource.GetGameSoundVolume());
            }
        }
        foreach (var voiceSourceData in voiceSourceList)
        {
            if (voiceSourceData.IsPlaying() && !voiceSourceData.IsDirectMute())
            {
                voiceSourceData.SetVolume(mute ? 0 : NativeAudioSource.GetGameSoundVolume());
            }
        }
    }

    /// <summary>
    /// Runs native setup once per audio type. A type already in initializedSystemList returns at
    /// once, so a later call with a different voiceNumber is ignored until UnloadAll or Release
    /// removes that type.
    /// </summary>
    public void Initialize(int voiceNumber, NativeAudioType audioType)
    {
        if (initializedSystemList.Contains(audioType))
        {
            return;
        }

        // The type is recorded before the switch, so a type with no case, such as Master, is still
        // recorded but gets no setup.
        initializedSystemList.AddLast(audioType);

        switch (audioType)
        {
            case NativeAudioType.Music:
                {
                    NativeMusicSource.Initialize(voiceNumber);
                    break;
                }
            case NativeAudioType.Sound:
                {
                    NativeSoundSource.Initialize(voiceNumber, NativeAudioType.Sound);
                    break;
                }
            case NativeAudioType.Voice:
                {
                    NativeVoiceSource.Initialize(voiceNumber);
                    break;
                }
        }
    }

    /// <summary>
    /// Frees the native clips of one type and then takes that type out of initializedSystemList, so
    /// Initialize can run for it again.
    /// </summary>
    public void UnloadAll(NativeAudioType audioType)
    {
        switch (audioType)
        {
            case NativeAudioType.Music:
                {
                    NativeMusicSource.UnloadAll();
                    break;
                }
            case NativeAudioType.Sound:
                {
                    NativeSoundSource.UnloadAll(NativeAudioType.Sound);
                    break;
                }
            case NativeAudioType.Voice:
                {
                    NativeVoiceSource.UnloadAll();
                    break;
                }
        }

        // LinkedList.Remove drops only the first match and returns false once none is left, so
        // this empty loop clears every copy of the type.
        while (initializedSystemList.Remove(audioType))
            ;
    }

    #region init

    /// <summary>
    /// Claims the singleton slot. SaveManager.Instance must be reachable here for the volume
    /// subscription to work.
    /// </summary>
    private void Awake()
    {
        instance = this;
        SaveManager.Instance.onChangeVolumeEvent += OnChangeVolume;
        NativeMusicSource.onPlayMusicCutEvent += OnPlayMusicCut;

        // The list is static, so if a second manager's Awake runs, it replaces the list and loses
        // the first manager's records.
        initializedSystemList = new LinkedList<NativeAudioType>();

        musicSourceList = new HashSet<NativeMusicSource>();
        soundSourceList = new HashSet<NativeSoundSource>();
        voiceSourceList = new HashSet<NativeVoiceSource>();
        voiceAudioDictionary = new Dictionary<VoiceType, AudioClip>();
    }

    /// <summary>
    /// Shared by the focus and pause callbacks, so when both fire for one trip to the background,
    /// only the first one pauses and only the first matching return resumes. It is set only when
    /// some music is playing, so if nothing played when the app left, nothing is resumed on return.
    /// </summary>
    private bool appWentBackground;
    /// <summary>
    /// On regaining focus, resumes music only if this manager paused it and some source reports
    /// paused.
    /// </summary>
    private void OnApplicationFocus(bool focusGained)
    {
        if (focusGained)
        {
            if (appWentBackground && IsPausedMusic())
            {
                appWentBackground = false;
                ResumeAllMusic();
            }
        }
        else
        {
            if (!appWentBackground && IsPlayingMusic())
            {
                appWentBackground = true;
                PauseAllMusic();
            }
        }
    }

    /// <summary>
    /// Mirrors OnApplicationFocus; paused true plays the role of focus lost.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            if (!appWentBackground && IsPlayingMusic())
            {
                appWentBackground = true;
                PauseAllMusic();
            }
        }
        else
        {
            if (appWentBackground && IsPausedMusic())
            {
                appWentBackground = false;
                ResumeAllMusic();
            }
        }
    }

    /// <summary>
    /// Frees native audio data on quit through Release.
    /// </summary>
    private void OnApplicationQuit()
    {
        Release();
    }

    /// <summary>
    /// Clears the static instance so the Instance getter searches again, stops pending resume,
    /// sound and voice coroutines, stops playing music and removes both event handlers.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        StopAllCoroutines();
        StopAllMusic();
        SaveManager.Instance.onChangeVolumeEvent -= OnChangeVolume;
        NativeMusicSource.onPlayMusicCutEvent -= OnPlayMusicCut;
    }
    #endregion

    #region Musics
	/// <summary>
	/// Fade duration for every source touched by FadeIn; hidden from the Inspector but settable
	/// from code.
	/// </summary>
	[HideInInspector]
    public float musicFadeTime = 1f;

    /// <summary>
    /// Loads only the first cut of each track, because this overload uses loadAllCuts' default of
    /// false.
    /// </summary>
    public void Load(params MusicType[] musicTypes)
    {
        for (Int32 i = 0; i < musicTypes.Length; i++)
        {
            Load(musicTypes[i]);
        }
    }

    /// <summary>
    /// Acts only on Android or the test platform, and only for entries in native Android mode;
    /// other tracks need no preload here. Without loadAllCuts the loop stops after cut 1, and an
    /// entry with zero cuts loads nothing.
    /// </summary>
    public void Load(MusicType musicType, bool loadAllCuts = false)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Test)
        {
            AudioDatabase.MusicEntry data = AudioDatabase.Instance.GetAudioData(musicType);
            bool nativeMode = data.playingMode == AudioDatabase.PlayingMode.Native_Android;

            if (nativeMode)
            {
                for (Int32 i = 1; (i <= 1 || loadAllCuts) && i <= data.androidMusicCutsNumber; i++)
                {
                    // Cut names are the prefix plus a two-digit index for cuts 1 to 9 and the
                    // plain number from 10 on. With prefix m, folder f, extension ogg, cut 2
                    // becomes m02.ogg loaded from Music/f/m02.ogg, and cut 12 becomes m12.ogg.
                    var cutName = data.androidMusicCutsPrefix + (i < 10 ? "0" + i : "" + i);
                    var cutPath = "Music/" + data.androidMusicCutsFolderName;
                    cutPath = cutPath + "/" + cutName + "." + data.androidMusicCutsExtension;

                    NativeMusicSource.Load(cutName + "." + data.androidMusicCutsExtension, cutPath, nativeMode);
                }
            }
        }
    }

    /// <summary>
    /// Starts a track on a fresh wrapper and applies isMute afterwards, as both mute and direct
    /// mute. If the database has no entry, it only logs and returns.
    /// </summary>
    public void Play(MusicType type, int waitForEndOfFrame = 1, bool isMute = false)
    {
        NativeMusicSource data = GetFreeGIUAudioSource(type);

        if (data == null)
        {
            Logger.Log("Nincs audioSource: " + type.ToString());
            return;
        }

        data.waitForEndOfFrame = waitForEndOfFrame;

        float scheduledTime;
        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Test)
        {
            // A static value shared by all music wrappers, reset each time a track plays on these
            // platforms.
            NativeMusicSource.beatPackValue = 8;

            AudioDatabase.MusicEntry entry = AudioDatabase.Instance.GetAudioData(type);
            if (entry.playingMode == AudioDatabase.PlayingMode.Native_Android)
            {
                data.cutNumber = entry.androidMusicCutsNumber;
                // Builds a circular singly linked chain of cut names starting at cut 1: for 3 cuts
                // with prefix p and extension ogg it is p01.ogg, p02.ogg, p03.ogg and back to
                // p01.ogg. With one cut the loop is skipped and cut 1 points to itself.
                var cut = data.actualMusicCut = new MusicCut(entry.androidMusicCutsPrefix + "01." + entry.androidMusicCutsExtension, 1);
                var tmpCut = cut;
                for (Int32 i = 2; i <= entry.androidMusicCutsNumber; i++)
                {
                    tmpCut.nextMusicCuts = new MusicCut(entry.androidMusicCutsPrefix + (i < 10 ? "0" + i : "" + i) + "." + entry.androidMusicCutsExtension, i);
                    tmpCut = tmpCut.nextMusicCuts;
                }
                tmpCut.nextMusicCuts = cut;
            }
        }

        // The start delay is one beat length from the timeline; without a BeatController the track
        // is scheduled with 0.
        scheduledTime = 0;
        if (BeatController.Instance != null)
        {
            scheduledTime = BeatController.Instance.Timeline.GetBeatLength();
        }

        // For device models containing this substring, the delay is cut by 0.125 and also stored
        // on the wrapper; for example a beat of 0.5 gives 0.375. On other devices
        // data.scheduledTime is not set here.
        if (SystemInfo.deviceModel.Contains("HUAWEI GRA"))
        {
            Logger.Log("HUAWEI GRA devices");
            scheduledTime -= 0.125f;
            data.scheduledTime = scheduledTime;
        }
        data.PlayScheduled(scheduledTime);
        data.Mute(isMute, isMute);
    }

    /// <summary>
    /// Acts only on sources of that track that are currently playing.
    /// </summary>
    public void Mute(MusicType type, bool mute, bool isDirectMute = false)
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.IsPlaying() && audioSourceData.type == type)
            {
                audioSourceData.Mute(mute, isDirectMute);
            }
        }
    }

    /// <summary>
    /// Crossfades: each source of the requested track fades in, and each other playing, unmuted
    /// music source fades out, all over musicFadeTime. The target still gets its fade-in after an
    /// error is logged when it is not playing.
    /// </summary>
    public void FadeIn(MusicType type)
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.type == type)
            {
                if (!audioSourceData.IsPlaying())
                {
                    Logger.LogError("Nem megy a zene: " + type.ToString());
                }
                audioSourceData.Fade(true, musicFadeTime, exchangeRate);
            }
            else if (audioSourceData.IsPlaying() && !audioSourceData.IsMuted())
            {
                audioSourceData.Fade(false, musicFadeTime, exchangeRate);
            }
        }
    }

    /// <summary>
    /// Pauses only playing sources of the given track; Resume below needs a paused source and Stop
    /// a playing one.
    /// </summary>
    public void Pause(MusicType type)
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.IsPlaying() && audioSourceData.type == type)
            {
                audioSourceData.Pause();
            }
        }
    }

    public void Resume(MusicType type)
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.IsPaused() && audioSourceData.type == type)
            {
                audioSourceData.Resume();
            }
        }
    }

    public void Stop(MusicType type)
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.IsPlaying() && audioSourceData.type == type)
            {
                audioSourceData.StopAudio();
            }
        }
    }

    public void PauseAllMusic()
    {
        NativeMusicSource.PauseAll();
    }

    /// <summary>
    /// Resumes through ResumeAllMusicEnumerator, so the native resume runs three frames after this
    /// call.
    /// </summary>
    public void ResumeAllMusic()
    {
        StartCoroutine(ResumeAllMusicEnumerator());
    }

    /// <summary>
    /// Handler for the music-cut event; it holds playingSoundInThisFrame for one frame, so queued
    /// non-3D sounds and voices wait past the frame in which a cut starts.
    /// </summary>
    private void OnPlayMusicCut()
    {
        StartCoroutine(WaitSoundEnumeratorEndOfFrame());
    }

    /// <summary>
    /// Each yield return null waits one frame.
    /// </summary>
    private IEnumerator ResumeAllMusicEnumerator()
    {
        yield return null;
        yield return null;
        yield return null;
        NativeMusicSource.ResumeAll();
    }

    /// <summary>
    /// True as soon as any music wrapper reports playing; IsPausedMusic below does the same for
    /// paused.
    /// </summary>
    private bool IsPlayingMusic()
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.IsPlaying())
            {
                return true;
            }
        }
        return false;
    }

    private bool IsPausedMusic()
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.IsPaused())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The null check lets this run even if Awake never created the set.
    /// </summary>
    public void StopAllMusic()
    {
        if (musicSourceList != null)
        {
            foreach (NativeMusicSource audioSourceData in musicSourceList)
            {
                if (audioSourceData.IsPlaying())
                {
                    audioSourceData.StopAudio();
                }
            }
        }
    }

    private bool IsPlaying(MusicType type)
    {
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            if (audioSourceData.type == type && audioSourceData.IsPlaying())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Wrappers of music started since the last cleanup; finished ones stay here until the next
    /// music Play removes them.
    /// </summary>
    HashSet<NativeMusicSource> musicSourceList;
    /// <summary>
    /// Never reuses a wrapper: it removes those that are stopped or have lost their AudioSource,
    /// keeping muted or paused ones, and destroys their GameObjects, then always creates and
    /// registers a new wrapper from the entry's AudioSource prefab. It returns null only when the
    /// entry is missing, and a wrapper whose checks throw is logged and kept.
    /// </summary>
    private NativeMusicSource GetFreeGIUAudioSource(MusicType type)
    {
        AudioDatabase.MusicEntry entry = AudioDatabase.Instance.GetAudioData(type);
        if (entry == null)
        {
            return null;
        }
        LinkedList<NativeMusicSource> notNeededItems = new LinkedList<NativeMusicSource>();
        foreach (NativeMusicSource audioSourceData in musicSourceList)
        {
            try
            {
                if (!audioSourceData.IsPlaying() || audioSourceData.audioSource == null)
                {
                    if (!audioSourceData.IsMuted() && !audioSourceData.IsPaused())
                    {
                        notNeededItems.AddLast(audioSourceData);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        if (notNeededItems != null && notNeededItems.Count > 0 && notNeededItems.First != null)
        {
            // Removal runs over a separate list after the scan, because a HashSet can't be changed
            // while foreach walks it.
            for (LinkedListNode<NativeMusicSource> item = notNeededItems.First; item != null; item = item.Next)
            {
                musicSourceList.Remove(item.Value);
                if (item.Value != null && item.Value.audioSource != null && item.Value.audioSource.gameObject != null)
                {
                    Destroy(item.Value.audioSource.gameObject);
                }
            }
        }

        // The last flag tells the wrapper whether the entry is in native Android mode.
        NativeMusicSource freeAudioSource = new NativeMusicSource(entry.audioSource, this, transform, type, entry.playingMode == AudioDatabase.PlayingMode.Native_Android);
        musicSourceList.Add(freeAudioSource);
        return freeAudioSource;
    }
    #endregion

    #region Sounds
    public void Load(SoundType[] soundTypes)
    {
        for (Int32 i = 0; i < soundTypes.Length; i++)
        {
            Load(soundTypes[i]);
        }
    }

    /// <summary>
    /// On Android or test, loads a native sound only once, keyed by its enum name, from
    /// Sound/&lt;androidSoundName&gt;.&lt;audioClipExtension&gt;. Non-native entries and other
    /// platforms are not preloaded here.
    /// </summary>
    public void Load(SoundType type)
    {
        AudioDatabase.SoundEntry data = AudioDatabase.Instance.GetAudioData(type);

        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Test)
        {
            if (data.nativeSound)
            {
                if (!NativeSoundSource.IsLoaded(type.ToString(), NativeAudioType.Sound))
                {
                    string fileDirectory = "Sound";
                    fileDirectory = fileDirectory + "/" + data.androidSoundName + "." + data.audioClipExtension;
                    NativeSoundSource.Load(type.ToString(), fileDirectory, NativeAudioType.Sound);
                }
            }
        }
    }

    /// <summary>
    /// Counts a sound only while a matching playing source is at a position below 0.12. Play uses
    /// this to drop a repeat of a copy that has just started, while it still allows overlap once
    /// the earlier copy has moved on.
    /// </summary>
    public bool IsPlaying(SoundType type)
    {
        foreach (NativeSoundSource audioSourceData in soundSourceList)
        {
            if (audioSourceData.type == type && audioSourceData.IsPlaying())
            {
                if (audioSourceData.GetPosition() < 0.12f)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Ignores a null type and a copy that has just started. A native sound that isn't loaded yet
    /// logs an error and is loaded on the spot before playback is queued. A pitch of 4, the
    /// default, means the source's pitch is kept; any lower value is applied.
    /// </summary>
    public void Play(SoundType? type, Transform parent = null, float pitch = 4)
    {
        if (!type.HasValue || IsPlaying(type.Value))
        {
            return;
        }

        AudioDatabase.SoundEntry data = AudioDatabase.Instance.GetAudioData(type.Value);

        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Test)
        {
            if (data.nativeSound)
            {
                if (!AndroidNativeAudioPlayer.IsLoaded(type.Value.ToString(), NativeAudioType.Sound))
                {
                    Logger.LogError("Ez a hang nincs előre betöltve: " + type.ToString());
                    Load(type.Value);
                }
            }
        }

        StartCoroutine(PlaySoundEnumerator(new SoundObject(type, data.nativeSound, pitch, parent, data.audioSourceData._3DSound)));
    }

    private IEnumerator WaitSoundEnumeratorEndOfFrame()
    {
        playingSoundInThisFrame = true;
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// Waits until the end of the frame. A non-3D sound then keeps waiting frame by frame while the
    /// shared flag is held; a 3D sound skips this wait. Both then hold the flag for one frame
    /// around their own start.
    /// </summary>
    private IEnumerator PlaySoundEnumerator(SoundObject sound)
    {
        yield return new WaitForEndOfFrame();

        if (!sound.is3D)
        {
            while (playingSoundInThisFrame)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        playingSoundInThisFrame = true;
        PlaySound(sound);
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// A 3D sound is reparented under the given transform at its local origin. After Play, any
    /// given parent gets a Played message carrying the wrapper. An exception is logged and
    /// swallowed, so the caller never sees a failed start.
    /// </summary>
    private void PlaySound(SoundObject sound)
    {
        try
        {
            NativeSoundSource data = GetFreeGIUAudioSource(sound.type.Value);
            data.nativeSound = sound.nativeSound;
            if (data != null)
            {
                if (sound.is3D)
                {
                    data.audioSource.transform.parent = sound.parent;
                    data.audioSource.transform.localPosition = Vector3.zero;
                }

                if (sound.pitch < 4)
                {
                    data.SetPitch(sound.pitch);
                }

                data.Play();

                if (sound.parent != null)
                {
                    sound.parent.SendMessage("Played", data);
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }

    /// <summary>
    /// Unlike the music Stop, stops every source of the type whether or not it reports playing; the
    /// same goes for Pause below.
    /// </summary>
    public void Stop(SoundType type)
    {
        foreach (NativeSoundSource audioSourceData in soundSourceList)
        {
            if (audioSourceData.type == type)
            {
                audioSourceData.StopAudio();
            }
        }
    }

    public void Pause(SoundType type)
    {
        foreach (NativeSoundSource audioSourceData in soundSourceList)
        {
            if (audioSourceData.type == type)
            {
                audioSourceData.Pause();
            }
        }
    }

    public void Resume(SoundType type)
    {
        foreach (NativeSoundSource audioSourceData in soundSourceList)
        {
            if (audioSourceData.IsPaused() && audioSourceData.type == type)
            {
                audioSourceData.Resume();
            }
        }
    }

    /// <summary>
    /// Wrappers of sound effects; the next sound Play prunes the finished ones.
    /// </summary>
    HashSet<NativeSoundSource> soundSourceList;
    /// <summary>
    /// Removes every wrapper that is not playing or has lost its AudioSource, with no exemption for
    /// muted or paused ones, unlike the music version. It then always creates and registers a new
    /// wrapper from the entry's AudioSource prefab.
    /// </summary>
    private NativeSoundSource GetFreeGIUAudioSource(SoundType type)
    {
        NativeSoundSource freeAudioSource = null;

        AudioDatabase.SoundEntry entry = AudioDatabase.Instance.GetAudioData(type);

        LinkedList<NativeSoundSource> notNeededItems = new LinkedList<NativeSoundSource>();
        foreach (NativeSoundSource audioSourceData in soundSourceList)
        {
            try
            {
                if (!audioSourceData.IsPlaying() || audioSourceData.audioSource == null)
                {
                    notNeededItems.AddLast(audioSourceData);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        if (notNeededItems != null && notNeededItems.Count > 0 && notNeededItems.First != null)
        {
            for (LinkedListNode<NativeSoundSource> item = notNeededItems.First; item != null; item = item.Next)
            {
                soundSourceList.Remove(item.Value);
                if (item.Value != null && item.Value.audioSource != null && item.Value.audioSource.gameObject != null)
                {
                    Destroy(item.Value.audioSource.gameObject);
                }
            }
        }

        freeAudioSource = new NativeSoundSource(entry.audioSource, this, transform, type);
        soundSourceList.Add(freeAudioSource);
        return freeAudioSource;
    }
    #endregion

    #region Voices
    /// <summary>
    /// The voice's equivalent sound entry picks the backend: nativeSound means the native voice
    /// store, checked by enum name; otherwise the AudioClip cache filled by LoadWWW.
    /// </summary>
    public bool IsLoaded(VoiceType type)
    {
        AudioDatabase.VoiceEntry voiceEntry = AudioDatabase.Instance.GetAudioData(type);
        AudioDatabase.SoundEntry data = AudioDatabase.Instance.GetAudioData(voiceEntry.eqvivalentSoundType);
        NativeAudioType nativeAudioType = data.nativeSound ? NativeAudioType.Sound : NativeAudioType.Voice;
        switch (nativeAudioType)
        {
            case NativeAudioType.Sound:
                {
                    return NativeVoiceSource.IsLoaded(type.ToString());
                }
            default:
                {
                    return voiceAudioDictionary.ContainsKey(type);
                }
        }
    }

    /// <summary>
    /// On Android or test, a native voice loads once from persistentDataPath/Voice/ as &lt;enum
    /// name&gt;.&lt;extension&gt;. Non-native voices, and every voice on other platforms, are read
    /// into an AudioClip by LoadWWW.
    /// </summary>
    public void Load(VoiceType type)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Test)
        {
            AudioDatabase.VoiceEntry voiceEntry = AudioDatabase.Instance.GetAudioData(type);
            AudioDatabase.SoundEntry data = AudioDatabase.Instance.GetAudioData(voiceEntry.eqvivalentSoundType);
            NativeAudioType nativeAudioType = data.nativeSound ? NativeAudioType.Sound : NativeAudioType.Voice;
            switch (nativeAudioType)
            {
                case NativeAudioType.Sound:
                    {
                        if (!NativeVoiceSource.IsLoaded(type.ToString()))
                        {
                            string fileName = type.ToString() + "." + voiceEntry.extension;
                            NativeVoiceSource.Load(type.ToString(), Application.persistentDataPath + "/Voice/", fileName);
                        }
                        break;
                    }
                default:
                    {
                        StartCoroutine(LoadWWW(type));
                        break;
                    }
            }
        }
        else
        {
            StartCoroutine(LoadWWW(type));
        }
    }

    IEnumerator LoadWWW(VoiceType type)
    {
        AudioClip clip = null;
        if (voiceAudioDictionary.TryGetValue(type, out clip))
        {
            yield break;
        }

        AudioDatabase.VoiceEntry data = AudioDatabase.Instance.GetAudioData(type);

        string fileName = type.ToString() + "." + data.extension;
        string filePath = "file:///" + Application.persistentDataPath + "/Voice/" + fileName;
        WWW sound = new WWW(filePath);
        yield return sound;

        AudioClip audioClip = sound.GetAudioClip(false, true, AudioType.WAV);
        audioClip.name = type.ToString();
        sound.Dispose();

        if (!voiceAudioDictionary.TryGetValue(type, out clip))
        {
            voiceAudioDictionary.Add(type, audioClip);
        }
    }

    /// <summary>
    /// Same 0.12 position rule as the sound overload.
    /// </summary>
    public bool IsPlaying(VoiceType type)
    {
        foreach (NativeVoiceSource audioSourceData in voiceSourceList)
        {
            if (audioSourceData.type == type && audioSourceData.IsPlaying())
            {
                if (audioSourceData.GetPosition() < 0.12f)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike the sound Play, does not skip a voice that is already playing. A missing native voice
    /// is logged and loaded before queuing.
    /// </summary>
    public void Play(VoiceType? type, float pitch = 4)
    {
        if (!type.HasValue)
        {
            return;
        }

        VoiceType operatedType = type.Value;
        AudioDatabase.VoiceEntry voiceEntry = AudioDatabase.Instance.GetAudioData(operatedType);
        AudioDatabase.SoundEntry soundEntry = AudioDatabase.Instance.GetAudioData(voiceEntry.eqvivalentSoundType);
        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Test)
        {
            if (soundEntry.nativeSound)
            {
                if (!NativeVoiceSource.IsLoaded(operatedType.ToString()))
                {
                    Logger.LogError("Ez a hang nincs előre betöltve: " + type.ToString());
                    Load(operatedType);
                }
            }
        }

        // Only nativeSound and pitch of this SoundObject are read later; the voice type travels as
        // its own argument.
        StartCoroutine(PlayVoiceEnumerator(new SoundObject(null, soundEntry.nativeSound, pitch), operatedType));
    }

    public void Stop(VoiceType type)
    {
        foreach (NativeVoiceSource audioSourceData in voiceSourceList)
        {
            if (audioSourceData.type == type)
            {
                audioSourceData.StopAudio();
            }
        }

    }

    /// <summary>
    /// Always waits while the shared flag is held, with no 3D shortcut, then starts PlayVoice as a
    /// separate coroutine and holds the flag for one frame.
    /// </summary>
    private IEnumerator PlayVoiceEnumerator(SoundObject sound, VoiceType type)
    {
        yield return new WaitForEndOfFrame();

        while (playingSoundInThisFrame)
        {
            yield return new WaitForEndOfFrame();
        }

        playingSoundInThisFrame = true;
        StartCoroutine(PlayVoice(sound, type));
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// On platforms other than Android and test, the voice always plays through Unity. A clip is
    /// assigned from the cache only if LoadWWW has finished for this type; otherwise the source
    /// plays with no cached clip set here.
    /// </summary>
    private IEnumerator PlayVoice(SoundObject sound, VoiceType type)
    {
        NativeVoiceSource data = GetFreeGIUAudioSource(type);

        if (sound.pitch < 4)
        {
            data.SetPitch(sound.pitch);
        }

        bool nativeSound = (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Test) ? sound.nativeSound : false;
        data.nativeSound = nativeSound;
        AudioClip audioClip;
        if (data != null && !nativeSound && voiceAudioDictionary.TryGetValue(type, out audioClip) && data.audioSource != null)
        {
            data.audioSource.clip = voiceAudioDictionary[type];
        }
        data.Play();
        yield return null;
    }

    HashSet<NativeVoiceSource> voiceSourceList;
    Dictionary<VoiceType, AudioClip> voiceAudioDictionary;
    /// <summary>
    /// Removes voice wrappers that are not playing, then builds a new one from the equivalent sound
    /// entry's AudioSource. Before the constructor runs, it sets the voice entry's volume on that
    /// AudioSource.
    /// </summary>
    private NativeVoiceSource GetFreeGIUAudioSource(VoiceType type)
    {
        NativeVoiceSource freeAudioSource = null;

        AudioDatabase.VoiceEntry entry = AudioDatabase.Instance.GetAudioData(type);
        AudioDatabase.SoundEntry soundEntry = AudioDatabase.Instance.GetAudioData(entry.eqvivalentSoundType);

        LinkedList<NativeVoiceSource> notNeededItems = new LinkedList<NativeVoiceSource>();
        foreach (NativeVoiceSource audioSourceData in voiceSourceList)
        {
            try
            {
                if (!audioSourceData.IsPlaying())
                {
                    notNeededItems.AddLast(audioSourceData);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        if (notNeededItems != null && notNeededItems.Count > 0 && notNeededItems.First != null)
        {
            for (LinkedListNode<NativeVoiceSource> item = notNeededItems.First; item != null; item = item.Next)
            {
                voiceSourceList.Remove(item.Value);
                if (item.Value != null && item.Value.audioSource != null && item.Value.audioSource.gameObject != null)
                {
                    Destroy(item.Value.audioSource.gameObject);
                }
            }
        }

        AudioSource audioSource = soundEntry.audioSource;
        audioSource.volume = entry.volume;
        freeAudioSource = new NativeVoiceSource(audioSource, this, transform, type);
        voiceSourceList.Add(freeAudioSource);
        return freeAudioSource;
    }

    /// <summary>
    /// Frees the native data of a single voice, keyed by its enum name.
    /// </summary>
    public void Unload(VoiceType type)
    {
        NativeVoiceSource.Unload(type);
    }
    #endregion

    #region lista kezelő dolgok
    /// <summary>
    /// Shared per-frame gate, held for one frame by a sound start, a voice start or a music cut;
    /// non-3D sound and voice coroutines wait while it is set.
    /// </summary>
    private bool playingSoundInThisFrame = false;

    /// <summary>
    /// Carries queued sound or voice settings across the coroutine wait; is3D picks the reparenting
    /// and wait-skipping path.
    /// </summary>
    class SoundObject
    {
        public SoundType? type;
        public bool nativeSound;
        public float pitch;
        public Transform parent;
        public bool is3D;
        public SoundObject(SoundType? type, bool nativeSound, float pitch, Transform parent = null, bool is3D = false)
        {
            this.type = type;
            this.nativeSound = nativeSound;
            this.pitch = pitch;
            this.parent = parent;
            this.is3D = is3D;
        }
    }

    //initialize this in Awake before any call
    static LinkedList<NativeAudioType> initializedSystemList;
    #endregion
}
