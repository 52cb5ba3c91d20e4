/*
 * Writes AudioClips as 16-bit PCM WAV files. A 44-byte blank header is reserved, the samples are
 * written after it, then the stream is rewound and the header is filled in from the final file
 * length. The overload that takes a directory first trims quiet ends and scales the clip to full
 * peak. The two-argument overload writes the clip unchanged into a Voice folder under
 * persistentDataPath. VolumeUp and the clip overload of TrimSilence return new clips, while the
 * list overloads trim the list they are given.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;



public static class SavWav 
{

    private const int HEADER_SIZE = 44;

    /// <summary>
    /// A null directory falls back to the unnormalized overload. The directory is joined by plain
    /// concatenation, so it must already end in a separator. The extension check ignores case, so
    /// "take.WAV" is left alone.
    /// </summary>
    public static bool Save(string filename, AudioClip clip,string filepath,int silencePercentage = 4)
    {
        if (filepath == null)
        {
            return Save(filename, clip);
        }

        if (!filename.ToLower().EndsWith(".wav"))
        {
            filename += ".wav";
        }

        filepath += filename;
        Logger.Log(filepath);

        Directory.CreateDirectory(Path.GetDirectoryName(filepath));
        AudioClip normalizedClip = Normalize(clip, silencePercentage);

        // Data is written before the header because the header's size fields come from the stream
        // length.
        using (var fileStream = CreateEmpty(filepath))
        {
            ConvertAndWrite(fileStream, normalizedClip);
            WriteHeader(fileStream, normalizedClip);
        }
        return true;
    }


    public static bool Save(string filename, AudioClip clip)
    {
        if (!filename.ToLower().EndsWith(".wav"))
        {
            filename += ".wav";
        }

        var filepath = Path.Combine( ( Application.persistentDataPath + "/Voice/"), filename);
        Debug.Log(filepath);

        // Make sure directory exists if user is saving to sub dir.
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));

        using (var fileStream = CreateEmpty(filepath))
        {
            ConvertAndWrite(fileStream, clip);
            WriteHeader(fileStream, clip);
        }
        return true;

    }

    public static AudioClip Normalize(AudioClip clip, int silencePercentage) 
    {

        float[] samples = new float[clip.samples];
        clip.GetData(samples, 0);
        float ParcelSize = 0.01f;
        // 101 counters: one per 0.01-wide amplitude band from 0 to 1, plus a last slot the inner
        // loop never reaches. Magnitudes of 1.0 or more land in no band.
        int[] ModeBox = new int[(int)(1.0f / ParcelSize) + 1];
        for (int i = 0; i < ModeBox.Length; i++)
            ModeBox[i] = 0;
        float fmin = samples[0];
        float fmax = samples[0];
        for (int i = 0; i < clip.samples; i++)
        {
            if (Mathf.Abs(samples[i]) < fmin)
                fmin = samples[i];
            // fmax ends as the peak magnitude of the untrimmed clip.
            if (Mathf.Abs(samples[i]) > fmax)
                fmax = Mathf.Abs(samples[i]);

            for (int j = 0; j < (ModeBox.Length - 1); j++)
            {
                float xmin = (j) * ParcelSize;
                float xmax = (j + 1) * ParcelSize;

                if (Mathf.Abs(samples[i]) >= xmin && Mathf.Abs(samples[i]) < xmax)
                {
                    ModeBox[j]++;
                    break;
                }
            }
        }

        // With the default silencePercentage of 4, the trim threshold is 0.04.
        AudioClip trimmedClip = TrimSilence(clip, ParcelSize * silencePercentage);
        fmin = ParcelSize * silencePercentage;

        samples = new float[trimmedClip.samples];
        trimmedClip.GetData(samples, 0);
        for (int i = 0; i < trimmedClip.samples; i++)
        {
            // Scales so the peak reaches 1: a peak of 0.5 gives a gain of 2, turning 0.3 into 0.6.
            float Target = 1.0f / fmax;
            samples[i] = Mathf.Clamp(samples[i] * Target, -1.0f, 1.0f);
        }
        AudioClip normalizedClip = AudioClip.Create("TempClip", trimmedClip.samples, trimmedClip.channels, trimmedClip.frequency, false);
        normalizedClip.SetData(samples, 0);


        return normalizedClip;
    }

    public static AudioClip TrimSilence(AudioClip clip, float min)
    {
        float[] samples = new float[clip.samples];
        clip.GetData(samples, 0);

        return TrimSilence(new List<float>(samples), min, clip.channels, clip.frequency);
    }

    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz)
    {
        return TrimSilence(samples, min, channels, hz, false, false);
    }

    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz, bool _3D, bool stream)
    {
        int i = 0;
        for (; i < samples.Count; i++)
        {
            if (Mathf.Abs(samples[i]) > min)
            {
                break;
            }
        }
        // Steps back one so the quiet sample just before the onset survives. When the first sample
        // is already loud, i becomes -1 and Max keeps it at 0. If no sample is loud, all but the
        // last sample are removed.
        i--;

        samples.RemoveRange(0, Mathf.Max(i, 0));


        // Stops at the last loud sample; the loop never tests index 0, so a list with no loud
        // sample after the first keeps only that first one.
        for (i = samples.Count - 1; i > 0; i--)
        {
            if (Mathf.Abs(samples[i]) > min)
            {
                break;
            }
        }

        samples.RemoveRange(i + 1, samples.Count - i - 1);

        // The clip is created with at least one sample, and data is set only when samples remain,
        // so an empty list yields a one-sample clip with no data set.
        AudioClip clip = AudioClip.Create("TempClip", samples.Count < 1 ? 1 : samples.Count, channels, hz, stream);

        if (samples.Count > 0)
        {
            clip.SetData(samples.ToArray(), 0);
        }
        return clip;
    }

    public static AudioClip VolumeUp(AudioClip inClip, float value)
    {
        float[] samples = new float[inClip.samples];
        inClip.GetData(samples, 0);
        for (int i = 0; i < inClip.samples; i++)
        {
            // Results are clamped: 0.6 with a value of 2 becomes 1.0, not 1.2.
            samples[i] = Mathf.Clamp(samples[i] * value, -1.0f, 1.0f);
        }
        AudioClip c = AudioClip.Create("TempClip", inClip.samples, inClip.channels, inClip.frequency, false);
        c.SetData(samples, 0);
        return c;
    }
    private static FileStream CreateEmpty(string filepath)
    {
        // FileMode.Create truncates any existing file of the same name.
        var fileStream = new FileStream(filepath, FileMode.Create);
        byte emptyByte = new byte();

        for (int i = 0; i < HEADER_SIZE; i++) //preparing the header
        {
            fileStream.WriteByte(emptyByte);
        }
        return fileStream;
    }

    private static void ConvertAndWrite(FileStream fileStream, AudioClip clip)
    {

        // GetData fills interleaved frames, so the buffer holds the per-channel sample count times
        // the channel count.
        var samples = new float[clip.samples * clip.channels];

        clip.GetData(samples, 0);

        Int16[] intData = new Int16[samples.Length];
        //converting in 2 float[] steps to Int16[], //then Int16[] to Byte[]

        Byte[] bytesData = new Byte[samples.Length * 2];
        //bytesData array is twice the size of
        //dataSource array because a float converted in Int16 is 2 bytes.

        int rescaleFactor = 32767; //to convert float to Int16

        for (int i = 0; i < samples.Length; i++)
        {
            // Maps [-1, 1] onto the 16-bit range: 0.5 becomes 16383 after truncation.
            intData[i] = (short)(samples[i] * rescaleFactor);
            Byte[] byteArr = new Byte[2];
            byteArr = BitConverter.GetBytes(intData[i]);
            byteArr.CopyTo(bytesData, i * 2);
        }

        fileStream.Write(bytesData, 0, bytesData.Length);
    }

    private static void WriteHeader(FileStream fileStream, AudioClip clip)
    {

        var hz = clip.frequency;
        var channels = clip.channels;
        var samples = clip.samples;

        fileStream.Seek(0, SeekOrigin.Begin);

        Byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
        fileStream.Write(riff, 0, 4);

        // The RIFF size excludes the 8 bytes of the tag and this field: a 2044-byte file stores
        // 2036.
        Byte[] chunkSize = BitConverter.GetBytes(fileStream.Length - 8);
        fileStream.Write(chunkSize, 0, 4);

        Byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
        fileStream.Write(wave, 0, 4);

        Byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
        fileStream.Write(fmt, 0, 4);

        Byte[] subChunk1 = BitConverter.GetBytes(16);
        fileStream.Write(subChunk1, 0, 4);
        //SubChunk1Size is 16 for PCM

        UInt16 one = 1;

        // Format code 1 marks uncompressed PCM.
        Byte[] audioFormat = BitConverter.GetBytes(one);
        fileStream.Write(audioFormat, 0, 2);

        // GetBytes of an int gives four bytes; only the first two go into this 16-bit field.
        Byte[] numChannels = BitConverter.GetBytes(channels);
        fileStream.Write(numChannels, 0, 2);

        Byte[] sampleRate = BitConverter.GetBytes(hz);
        fileStream.Write(sampleRate, 0, 4);

        Byte[] byteRate = BitConverter.GetBytes(hz * channels * 2); // sampleRate * bytesPerSample*number of channels, here 44100*2*2
        fileStream.Write(byteRate, 0, 4);

        // Bytes per frame are two per sample times the channel count, so 4 for stereo.
        UInt16 blockAlign = (ushort)(channels * 2);
        fileStream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

        UInt16 bps = 16; //bits per sample
        Byte[] bitsPerSample = BitConverter.GetBytes(bps);
        fileStream.Write(bitsPerSample, 0, 2);

        Byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
        fileStream.Write(datastring, 0, 4);

        // Size of the sample data in bytes: 1000 stereo frames give 4000.
        Byte[] subChunk2 = BitConverter.GetBytes(samples * channels * 2);
        fileStream.Write(subChunk2, 0, 4);

    }




}
