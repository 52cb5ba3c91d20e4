/*
 * Voice variant of the sound wrapper: each instance is keyed and named by its VoiceType's enum
 * name. The static helpers and playback overrides forward to NativeSoundSource members, passing
 * either that name or NativeAudioType.Voice, so voices use the sound backend in their own
 * category.
 */
using UnityEngine;

public class NativeVoiceSource : NativeSoundSource
{
    public VoiceType type;

    /// <summary>
    /// Passes null as the base type, then switches the category to Voice and names the GameObject
    /// after the voice.
    /// </summary>
    public NativeVoiceSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, VoiceType type) : base(audioSourcePrefab, script, parent, null)
    {
        nativeAudioType = NativeAudioType.Voice;
        this.type = type;
        audioSource.gameObject.name = type.ToString();
    }

    #region Native Argumentumok
    public static new void Initialize(int soundNumber)
    {
        NativeSoundSource.Initialize(soundNumber, NativeAudioType.Voice);
    }

    public static new void Load(string id, string directory)
    {
        NativeSoundSource.Load(id, directory, NativeAudioType.Voice);
    }

    public static new void Load(string id, string path, string file)
    {
        NativeSoundSource.Load(id, path, file, NativeAudioType.Voice);
    }

    public static new bool IsLoaded(string id)
    {
        return NativeSoundSource.IsLoaded(id, NativeAudioType.Voice);
    }

    public static void Unload(VoiceType type)
    {
        NativeSoundSource.Unload(type.ToString(), NativeAudioType.Voice);
    }

    public static new void UnloadAll()
    {
        NativeSoundSource.UnloadAll(NativeAudioType.Voice);
    }
    #endregion

    /// <summary>
    /// Each override sends the call to the base's string-keyed overload, using the enum name as the
    /// native id.
    /// </summary>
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
}
