/*
 * Stand-in for Unity's audio: AudioClip keeps its samples, AudioSource keeps its settings and
 * play state (time moves with the frame loop while playing; nothing is heard), Microphone records
 * from the WAV file named by the environment variable MICROPHONE_WAV (silence without it) and
 * WWW reads local files (a WAV file becomes a clip).
 * Left out: audio output, mixing and effects; the microphone has one device, records mono, does
 * not loop and hears the file from its start at each Start; WWW reads no network addresses.
 */
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    public enum AudioType
    {
        WAV = 20
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public enum AudioSourceCurveType
    {
        CustomRolloff
    }

    public sealed class AudioClip : Object
    {
        private float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length; i++) buffer[i] = start + i < data.Length ? data[start + i] : 0f;
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length && start + i < data.Length; i++) data[start + i] = buffer[i];
            return true;
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// dspTime here is the real time since start; Unity takes it from the audio system's own
        /// clock.
        /// </summary>
        public static double dspTime => Time.realtimeSinceStartup;
    }

    public sealed class AudioSource : Behaviour
    {
        private float startedAt = -1f;
        private float pausedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float reverbZoneMix { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }

        public bool isPlaying
        {
            get
            {
                if (startedAt < 0 || clip == null) return false;
                return loop || Time.unscaledTime - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch));
            }
        }

        public float time
        {
            get
            {
                if (clip == null || clip.length == 0) return 0f;
                if (startedAt < 0) return pausedAt;
                float t = (Time.unscaledTime - startedAt) * Math.Abs(pitch);
                return loop ? t % clip.length : Math.Min(t, clip.length);
            }
            set
            {
                pausedAt = value;
                if (startedAt >= 0) startedAt = Time.unscaledTime - value / Math.Max(0.01f, Math.Abs(pitch));
            }
        }

        public void Play()
        {
            startedAt = Time.unscaledTime - pausedAt;
            pausedAt = 0;
        }

        public void PlayScheduled(double time)
        {
            // The requested time is ignored and playback starts at once; Unity starts the clip at
            // that dspTime.
            Play();
        }

        public void Pause()
        {
            if (startedAt < 0) return;
            pausedAt = time;
            startedAt = -1f;
        }

        public void Stop()
        {
            startedAt = -1f;
            pausedAt = 0;
        }

        /// <summary>
        /// The curve is dropped in this stub; Unity applies it to the source's rolloff.
        /// </summary>
        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
        {
        }

        private void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }
    }

    public static class Microphone
    {
        private static AudioClip recording;
        private static float startedAt;

        /// <summary>
        /// Starts recording into a clip of the asked length: the device hears the MICROPHONE_WAV
        /// file (its first channel, taken at the asked frequency), or silence without it.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            string file = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
            if (!string.IsNullOrEmpty(file))
            {
                AudioClip heard = WavFile.Read(File.ReadAllBytes(file), "Microphone");
                var source = new float[heard.samples * heard.channels];
                heard.GetData(source, 0);
                var samples = new float[recording.samples];
                for (int i = 0; i < samples.Length; i++)
                {
                    long at = (long)i * heard.frequency / frequency;
                    if (at < heard.samples) samples[i] = source[at * heard.channels];
                }
                recording.SetData(samples, 0);
            }
            startedAt = Time.unscaledTime;
            return recording;
        }

        public static bool IsRecording(string deviceName)
        {
            return recording != null && Time.unscaledTime - startedAt < recording.length;
        }

        /// <summary>Stops recording: the part of the clip after the time recorded stays silent.</summary>
        public static void End(string deviceName)
        {
            if (recording == null) return;
            int recorded = Math.Min(recording.samples, (int)((Time.unscaledTime - startedAt) * recording.frequency));
            recording.SetData(new float[recording.samples - recorded], recorded);
            recording = null;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string path;

        public WWW(string url)
        {
            path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (path.StartsWith("//") || path.StartsWith("/")) path = "/" + path.TrimStart('/');
            error = File.Exists(path) ? null : "Cannot connect to destination host";
        }

        private readonly string error;
        /// <summary>
        /// The file is checked in the constructor, so the request is already finished; Unity's WWW
        /// loads over the following frames.
        /// </summary>
        public override bool keepWaiting => false;

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            if (error != null) return AudioClip.Create(Path.GetFileNameWithoutExtension(path), 0, 1, 44100, false);
            // The file is decoded as WAV whatever audioType says; Unity decodes it by that type.
            return WavFile.Read(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
        }

        /// <summary>The file is read whole on each call, so nothing is held.</summary>
        public void Dispose()
        {
        }
    }

    internal static class WavFile
    {
        /// <summary>Reads a 16-bit PCM WAV file into a clip.</summary>
        public static AudioClip Read(byte[] wav, string name)
        {
            if (wav.Length < 44) return AudioClip.Create(name, 0, 1, 44100, false);
            int channels = BitConverter.ToInt16(wav, 22);
            int frequency = BitConverter.ToInt32(wav, 24);
            int pos = 12;
            int dataStart = 44, dataLength = wav.Length - 44;
            while (pos + 8 <= wav.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "data")
                {
                    dataStart = pos + 8;
                    dataLength = Math.Min(size, wav.Length - dataStart);
                    break;
                }
                pos += 8 + size;
            }
            int count = dataLength / 2;
            var samples = new float[count];
            for (int i = 0; i < count; i++) samples[i] = BitConverter.ToInt16(wav, dataStart + i * 2) / 32768f;
            AudioClip clip = AudioClip.Create(name, count / Math.Max(1, channels), Math.Max(1, channels), frequency, false);
            clip.SetData(samples, 0);
            return clip;
        }
    }
}
