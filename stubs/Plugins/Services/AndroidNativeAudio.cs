/*
 * Stand-in for the Android native audio bridge (SoundPool behind JNI), one pool an audio type.
 * No device plays here: loads hand out sound ids, plays hand out stream ids, and the other calls
 * only keep the pool's bookkeeping.
 */
using System.Collections.Generic;

public static class AndroidNativeAudio
{
    private static readonly Dictionary<NativeAudioType, int> poolSizes = new Dictionary<NativeAudioType, int>();
    private static readonly Dictionary<NativeAudioType, HashSet<int>> loaded = new Dictionary<NativeAudioType, HashSet<int>>();
    private static int nextSoundId = 1;
    private static int nextStreamId = 1;

    private static HashSet<int> Sounds(NativeAudioType audioType)
    {
        HashSet<int> set;
        if (!loaded.TryGetValue(audioType, out set)) loaded[audioType] = set = new HashSet<int>();
        return set;
    }

    public static void makePool(int maxStreams, NativeAudioType audioType)
    {
        poolSizes[audioType] = maxStreams;
    }

    public static void releasePool(NativeAudioType audioType)
    {
        poolSizes.Remove(audioType);
        Sounds(audioType).Clear();
    }

    public static int load(string path, NativeAudioType audioType)
    {
        int id = nextSoundId++;
        Sounds(audioType).Add(id);
        return id;
    }

    public static int load(string path, string file, NativeAudioType audioType)
    {
        return load(path + "/" + file, audioType);
    }

    public static void unload(int soundId, NativeAudioType audioType)
    {
        Sounds(audioType).Remove(soundId);
    }

    /// <summary>
    /// Nothing limits streams here: the maxStreams that makePool stores is never checked, unlike
    /// SoundPool, which stops a lower-priority stream once maxStreams are playing.
    /// </summary>
    public static int play(int soundId, float leftVolume, float rightVolume, int priority, int loop, float rate, NativeAudioType audioType)
    {
        return Sounds(audioType).Contains(soundId) ? nextStreamId++ : 0;
    }

    /// <summary>
    /// These calls do nothing here, unlike SoundPool, which acts on the stream or streams.
    /// </summary>
    public static void stop(int streamId, NativeAudioType audioType)
    {
    }

    public static void pause(int streamId, NativeAudioType audioType)
    {
    }

    public static void resume(int streamId, NativeAudioType audioType)
    {
    }

    public static void pauseAll(NativeAudioType audioType)
    {
    }

    public static void resumeAll(NativeAudioType audioType)
    {
    }

    public static void setVolume(int streamId, float leftVolume, float rightVolume, NativeAudioType audioType)
    {
    }
}
