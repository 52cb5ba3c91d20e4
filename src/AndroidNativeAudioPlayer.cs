/*
 * Keeps three separate sound tables, one each for music, sound effects and voice, on top of the
 * AndroidNativeAudio calls. Load registers a clip under a string ID and stores the native sound ID
 * that the loader returns. Play looks that ID up and records the stream ID returned by the native
 * play call, keyed by sound ID. Stop, Pause, Resume and SetVolume follow both maps from clip name
 * to that latest stream. A sound or stream ID of 0 stands for not found, so those calls do nothing
 * for unknown clips. Initialize builds each type's native pool once, and UnLoadAll tears it down
 * again.
 */
using System;
using System.Collections.Generic;

public static class AndroidNativeAudioPlayer
{
    /// <summary>
    /// Each audio type has a pair of maps: clip name to native sound ID, and sound ID to the stream
    /// ID of its most recent Play. The constructor arguments are only starting capacities.
    /// </summary>
    static Dictionary<string, int> soundIDs = new Dictionary<string, int>(maxSoundNumber);
    static Dictionary<int, int> soundStreamIDs = new Dictionary<int, int>(maxSoundNumber);

    static Dictionary<string, int> musicIDs = new Dictionary<string, int>(maxMusicCut);
    static Dictionary<int, int> musicStreamIDs = new Dictionary<int, int>(maxMusicCut);

    static Dictionary<string, int> voiceIDs = new Dictionary<string, int>(maxMusicCut);
    static Dictionary<int, int> voiceStreamIDs = new Dictionary<int, int>(maxMusicCut);

    private const int maxMusicCut = 150;
    private const int maxSoundNumber = 50;
    private const int maxVoiceNumber = 8;

    /// <summary>
    /// Audio types whose native pool has been made. Initialize checks this list so a pool is built
    /// only once, until UnLoadAll removes the entry.
    /// </summary>
    static LinkedList<NativeAudioType> initializedAudioList = new LinkedList<NativeAudioType>();

    /// <summary>
    /// Picks the name-to-sound map for an audio type. Any other enum value yields null.
    /// </summary>
    private static Dictionary<string, int> GetIDs(NativeAudioType audioType)
    {
        switch (audioType)
        {
            case NativeAudioType.Music:
                return musicIDs;

            case NativeAudioType.Sound:
                return soundIDs;

            case NativeAudioType.Voice:
                return voiceIDs;

            default: return null;
        }
    }

    private static Dictionary<int,int> GetStreamIDs(NativeAudioType audioType)
    {
        switch (audioType)
        {
            case NativeAudioType.Music:
                return musicStreamIDs;

            case NativeAudioType.Sound:
                return soundStreamIDs;

            case NativeAudioType.Voice:
                return voiceStreamIDs;

            default: return null;
        }
    }

    /// <summary>
    /// soundNumber goes straight to the native pool. A repeat call for a type that is already
    /// initialized is ignored, even with a different number.
    /// </summary>
    public static void Initialize(int soundNumber,NativeAudioType audioType)
    {
        if (!initializedAudioList.Contains(audioType))
        {
            initializedAudioList.AddLast(audioType);
            AndroidNativeAudio.makePool(soundNumber, audioType);
        }
    }

    /// <summary>
    /// A clip ID that is already present is not reloaded, so the first path registered under an ID
    /// stays until Unload or UnLoadAll.
    /// </summary>
    public static void Load(string ID, string path, NativeAudioType audioType)
    {
        if (!GetIDs(audioType).ContainsKey(ID))
        {
            int soundId = AndroidNativeAudio.load(path, audioType);
            GetIDs(audioType).Add(ID, soundId);
        }
    }

    /// <param name="ID"></param>
    /// <param name="path">In Android you have to use the GameObject path e.g.: "/Player" - from root.</param>
    /// <param name="file">File name with extension.</param>
    public static void Load(string ID, string path, string file, NativeAudioType audioType)
    {
        if (!GetIDs(audioType).ContainsKey(ID))
        {
            int soundId = AndroidNativeAudio.load(path, file, audioType);
            GetIDs(audioType).Add(ID, soundId);
        }
    }

    /// <summary>
    /// Only checks the local map, not whether the native load succeeded.
    /// </summary>
    public static bool IsLoaded(string ID, NativeAudioType audioType)
    {
        if (GetIDs(audioType).ContainsKey(ID))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Every loaded clip is unloaded natively before the maps are cleared. The pool is then
    /// released and the type removed from the initialized list, so a later Initialize call builds a
    /// new pool.
    /// </summary>
    public static void UnLoadAll(NativeAudioType audioType)
    {
        foreach (int i in GetIDs(audioType).Values)
        {
            AndroidNativeAudio.unload(i, audioType);
        }
        GetStreamIDs(audioType).Clear();
        GetIDs(audioType).Clear();
        AndroidNativeAudio.releasePool(audioType);
        initializedAudioList.Remove(audioType);
    }

    public static void Play(string ID, float volume = 1.0f, int priority = 1, int loop = 0, float rate = 1.0F, NativeAudioType audioType = NativeAudioType.Sound)
    {
        //Rate should be between 0.5 - 2.0
        if (rate > 2.0f)
        {
            rate = 2.0f;
        }
        else if (rate < 0.5f)
        {
            rate = 0.5f;
        }
        // A rate of 3.0 becomes 2.0 and 0.2 becomes 0.5 before this point. Unknown IDs map to 0,
        // so playing an unloaded clip returns without any native call.
        int soundId = GetSoundIdByClipName(ID, audioType);
        if (soundId == 0)
        {
            return;
        }

        // The same volume goes to both volume arguments. Only the newest stream ID per sound is
        // kept, so after a clip is played twice the first stream is out of reach of Stop, Pause,
        // Resume and SetVolume.
        int streamId = AndroidNativeAudio.play(soundId, volume, volume, priority, loop, rate,audioType);
        if (!GetStreamIDs(audioType).ContainsKey(soundId))
        {
            GetStreamIDs(audioType).Add(soundId, streamId);
        }
        else
        {
            GetStreamIDs(audioType)[soundId] = streamId;
        }
    }

    public static void Stop(string ID, NativeAudioType audioType)
    {
        // The lookup chains clip name to sound ID to stream ID. A clip that was never played, or
        // was unloaded, gives 0 and the call is skipped.
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.stop(streamId, audioType);
        }
    }

    public static void Pause(string ID, NativeAudioType audioType)
    {
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.pause(streamId, audioType);
        }
    }

    public static void Resume(string ID, NativeAudioType audioType)
    {
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.resume(streamId, audioType);
        }
    }

    /// <summary>
    /// Acts on every stream of the type through the native call, without consulting the maps.
    /// </summary>
    public static void ResumeAll(NativeAudioType audioType)
    {
        AndroidNativeAudio.resumeAll(audioType);
    }

    public static void PauseAll(NativeAudioType audioType)
    {
        AndroidNativeAudio.pauseAll(audioType);
    }

    public static void SetVolume(string ID, float value, NativeAudioType audioType)
    {
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.setVolume(streamId, value, -1.0f, audioType);
        }
    }

    /// <summary>
    /// Unloads the selected clip from memory.
    /// </summary>
    /// <param name="ID">The name of the clip.</param>
    public static void Unload(string ID, NativeAudioType audioType)
    {
        int soundId = GetSoundIdByClipName(ID, audioType);
        if (soundId != 0)
        {
            AndroidNativeAudio.unload(soundId, audioType);
            // The clip's stream entry is removed as well, so later Stop or Pause calls for this
            // name find nothing.
            GetStreamIDs(audioType).Remove(soundId);
            GetIDs(audioType).Remove(ID);
        }
    }

    /// <summary>
    /// Returns an existing sound ID if the name has one. Otherwise it registers the name under the
    /// smallest positive integer not yet used as a value in that type's map, without any native
    /// load. For example, with 1, 2 and 4 taken, the loop stops at 3. Starting at 1 keeps 0 free as
    /// the not-found value.
    /// </summary>
    internal static int CreateSoundIdByClipName(string ID,NativeAudioType audioType)
    {
        int result = 0;
        if (GetIDs(audioType).TryGetValue(ID, out result))
        {
            return result;
        }

        int id = 1;
        while (true)
        {
            if (!GetIDs(audioType).ContainsValue(id))
            {
                break;
            }
            id++;
        }

        GetIDs(audioType).Add(ID, id);
        return id;
    }

    internal static int GetStreamIdByClipName(string ID, NativeAudioType audioType)
    {
        // Yields 0 when either lookup fails. 0 is never a stream key, because Play returns before
        // storing one for sound ID 0.
        return GetStreamIdBySoundId(GetSoundIdByClipName(ID, audioType), audioType);
    }

    internal static int GetSoundIdByClipName(string ID, NativeAudioType audioType)
    {
        int result = 0;
        if (GetIDs(audioType).TryGetValue(ID, out result))
        {
            return result;
        }
        return 0;
    }

    private static int GetStreamIdBySoundId(int soundId, NativeAudioType audioType)
    {
        int result = 0;
        if (GetStreamIDs(audioType).TryGetValue(soundId, out result))
        {
            return result;
        }
        return 0;
    }
}

public class Audio
{
    public enum Extension { wav, ogg, mp3 };
}
