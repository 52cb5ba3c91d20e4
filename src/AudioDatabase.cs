/*
 * Holds the audio configuration for music, sound and voice entries, plus per-channel mixer
 * volumes, and hands out one shared AudioSource. Each AudioEntry reads the static instance that
 * Awake sets and rewrites that single child AudioSource with its own settings on every read of
 * audioSource. The three GetAudioData overloads look entries up by enum type, and other classes
 * use them to pick pitch ranges and voice substitutes.
 */
using System;
using System.Collections.Generic;
using ALLETOR;
using UnityEngine;

public class AudioDatabase : MonoBehaviour
{
    public const string androidNativeSoundPaths = "Assets/StreamingAssets/Sound";

    public const string musicDirectory = "Music";

    public const string soundDirectory = "Sound";

    private static AudioDatabase instance;

    /// <summary>
    /// Falls back to a scene search only when no Awake has stored an instance yet. ReferenceEquals
    /// skips Unity's overloaded null check, so a destroyed instance is still returned rather than
    /// searched for again.
    /// </summary>
    public static AudioDatabase Instance 
    {
        get
        {
            if (ReferenceEquals(instance, null))
                instance = FindObjectOfType<AudioDatabase>();

            return instance;
        }
    }

    /// <summary>
    /// Multiplies every 3D entry's maxDistance, but only while an AudioListenerManager instance
    /// exists; otherwise a factor of 1 is used.
    /// </summary>
    public float soundDistanceScale;

    /// <summary>
    /// Applied as the custom rolloff curve of every 3D entry, shared by all of them.
    /// </summary>
    public AnimationCurve fallOffCurve = new AnimationCurve();

    /// <summary>
    /// Looked up linearly by GetMixerChanelVolume; a channel type that is absent here plays at
    /// volume factor 1.
    /// </summary>
    public List<MixerChannel> Mixer = new List<MixerChannel>();

    public AudioDatabase.MusicEntry[] musicEntrties;

    public AudioDatabase.SoundEntry[] soundEntrties;

    public AudioDatabase.VoiceEntry[] voiceEntrties;

    /// <summary>
    /// Created in Awake and reused by every entry, so two entries read in a row share and overwrite
    /// the same component.
    /// </summary>
    private AudioSource audioSourcePrefab;

    public enum PlayingMode
    {
        Unity_Editor_iOS,
        Native_Android
    }

    [Serializable]
    public class AudioEntry
    {
        /// <summary>
        /// Reads the shared source through the static field rather than Instance, so Awake must
        /// have run first. In native mode the clip is cleared and only the settings are filled in.
        /// Example: data volume 0.5 on the Music channel at 0.8 gives 0.5 × 0.8 = 0.4.
        /// </summary>
        public AudioSource audioSource
        {
            get
            {
                switch(playingMode)
                {
                    case PlayingMode.Unity_Editor_iOS:
                        AudioDatabase.instance.audioSourcePrefab.clip = audioClip;
                        break;
                    case PlayingMode.Native_Android:
                        AudioDatabase.instance.audioSourcePrefab.clip = null;
                        break;
                    default:
                        break;
                }

                AudioDatabase.instance.audioSourcePrefab.playOnAwake = this.audioSourceData.playOnAwake;
                AudioDatabase.instance.audioSourcePrefab.loop = this.audioSourceData.loop;
                AudioDatabase.instance.audioSourcePrefab.volume = this.audioSourceData.volume * GetMixerChanelVolume(this.audioSourceData.mixerChannel);
                AudioDatabase.instance.audioSourcePrefab.pitch = this.audioSourceData.pitch;
                AudioDatabase.instance.audioSourcePrefab.panStereo = this.audioSourceData.stereoPan;

                if (this.audioSourceData._3DSound)
                {
                    AudioDatabase.instance.audioSourcePrefab.spatialBlend = this.audioSourceData.spatialBlend;
                    AudioDatabase.instance.audioSourcePrefab.reverbZoneMix = this.audioSourceData.reverbZoneMix;
                    AudioDatabase.instance.audioSourcePrefab.dopplerLevel = this.audioSourceData.dopplerLevel;
                    // Example: maxDistance 15 with scale 2 becomes 30 when a listener manager
                    // exists, and stays 15 without one.
                    AudioDatabase.instance.audioSourcePrefab.maxDistance = this.audioSourceData.maxDistance * (AudioListenerManager.Instance ? AudioDatabase.Instance.soundDistanceScale : 1);
                    AudioDatabase.instance.audioSourcePrefab.minDistance = 0;
                    AudioDatabase.instance.audioSourcePrefab.rolloffMode = AudioRolloffMode.Custom;
                    AudioDatabase.instance.audioSourcePrefab.SetCustomCurve(AudioSourceCurveType.CustomRolloff, AudioDatabase.Instance.fallOffCurve);
                }
                else
                {
                    // Non-3D entries are forced fully 2D with a fixed 500 range; rolloff mode,
                    // minDistance and the curve keep whatever an earlier 3D entry set.
                    AudioDatabase.instance.audioSourcePrefab.spatialBlend = 0f;
                    AudioDatabase.instance.audioSourcePrefab.reverbZoneMix = 0f;
                    AudioDatabase.instance.audioSourcePrefab.dopplerLevel = 0f;
                    AudioDatabase.instance.audioSourcePrefab.maxDistance = 500f;
                }

                return AudioDatabase.instance.audioSourcePrefab;
            }
        }

        public PlayingMode playingMode;

        public AudioClip audioClip;

        public NativeAudioSourceData audioSourceData;

        /// <summary>
        /// Scans every channel without stopping, so if a type is listed twice the last match's
        /// volume wins. Returns 1 when no channel matches.
        /// </summary>
        private float GetMixerChanelVolume(MixerChannelTypes channelType)
        {
            float vol = 1f;

            for (int i = 0; i < AudioDatabase.instance.Mixer.Count; i++)
            {
                if (AudioDatabase.instance.Mixer[i].mixerChannelTypes == channelType)
                {
                    vol = AudioDatabase.instance.Mixer[i].volume;
                }
            }

            return vol;
        }
    }

    [Serializable]
    public class MusicEntry : AudioEntry
    {
        public MusicType type;

        public Audio.Extension androidMusicCutsExtension;

        [ALLETOR.AssetPath("*.*", "Assets/StreamingAssets/Music", false, true, true)]
        public string androidMusicCutsFolderName;

        public string androidMusicCutsPrefix;

        public int androidMusicCutsNumber;
    }

    [Serializable]
    public class SoundEntry : AudioEntry
    {
        public SoundType type;

        public Audio.Extension audioClipExtension;

        [ALLETOR.AssetPath("*.*", AudioDatabase.androidNativeSoundPaths, false, false, true)]
        public string androidSoundName;

        public bool randomPitch;

        /// <summary>
        /// x is the lower and y the upper bound for the random pitch picked when randomPitch is
        /// set.
        /// </summary>
        public Vector2 minMaxPitch = new Vector2(.8f, 1.2f);

        /// <summary>
        /// True only for entries marked for native Android playback.
        /// </summary>
        public bool nativeSound
        {
            get
            {
                return playingMode == PlayingMode.Native_Android;
            }
        }
    }

    [Serializable]
    public class VoiceEntry
    {
        public VoiceType type;

        public VoiceName name;

        public Audio.Extension extension;

        /// <summary>
        /// The sound this voice can replace; GetEqualsVoice in AudioEvents matches on it to swap a
        /// recorded voice in for that sound.
        /// </summary>
        public SoundType eqvivalentSoundType;

        [Range(0, 5)]
        public float clipSize;

        [Range(0,1)]
        public float volume = 1;

        /// <summary>
        /// Together with maxPitch, forms the range a random playback pitch is drawn from whenever
        /// this voice is used.
        /// </summary>
        public float minPitch;

        public float maxPitch;
    }

    [Serializable]
    public class MixerChannel
    {
        public MixerChannelTypes mixerChannelTypes;

        public float volume = 1f;
    }

    [Serializable]
    public class NativeAudioSourceData
    {
        public bool _3DSound;

        public bool playOnAwake;

        public bool loop;

        public MixerChannelTypes mixerChannel;

        [Range(-1, 1)]
        public float stereoPan;

        [Range(0, 1)]
        public float spatialBlend;

        [Range(0, 5)]
        public float dopplerLevel;

        public float maxDistance = 15;

        [Range(0, 1)]
        public float volume = 1;

        [Range(-3, 3)]
        public float pitch = 1;

        [Range(0, 1.1f)]
        public float reverbZoneMix = 1;
    }

    public enum MixerChannelTypes
    {
        none,
        Music,
        Character,
        Menu,
        Environment,
    }

    /// <summary>
    /// Registers this component as the instance and builds the shared template source as its child,
    /// so entries can configure it afterwards.
    /// </summary>
    private void Awake()
    {
        instance = this;

        GameObject source = new GameObject("Audio Source Prefab");
        audioSourcePrefab = source.AddComponent<AudioSource>();
        audioSourcePrefab.transform.SetParent(transform);
    }

    /// <summary>
    /// Tries to find an entry in the database
    /// </summary>
    /// <param name="type">the type we're looking for</param>
    public AudioDatabase.MusicEntry GetAudioData(MusicType type)
    {
        // Returns the first entry whose type matches, or null without logging when none does.
        foreach (AudioDatabase.MusicEntry entry in musicEntrties)
        {
            if (entry.type == type)
                return entry;
        }

        return null;
    }
    
    /// <summary>
    /// Tries to find an entry in the database
    /// </summary>
    /// <param name="type">the type we're looking for</param>
    public AudioDatabase.SoundEntry GetAudioData(SoundType type)
    {
        // Same first-match search, but a miss logs a warning with the type name before returning
        // null.
        foreach (AudioDatabase.SoundEntry entry in soundEntrties)
        {
            if (entry.type == type)
                return entry;
        }

        Logger.LogWarning($"Hiányzó adat (type:{type.ToString()})");
        return null;
    }

    /// <summary>
    /// Tries to find an entry in the database
    /// </summary>
    /// <param name="type">the type we're looking for</param>
    public AudioDatabase.VoiceEntry GetAudioData(VoiceType type)
    {
        // A miss here is logged as an error, since callers read the pitch range of the result.
        foreach (AudioDatabase.VoiceEntry entry in voiceEntrties)
        {
            if (entry.type == type)
                return entry;
        }

        Logger.LogError($"Hiányzó adat (type:{type.ToString()})");
        return null;
    }
}
