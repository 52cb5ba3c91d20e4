/*
 * Test bodies of the music select panel (disks, samples, the saved choice, unlocking by video) and
 * of the voice maker, which records from the WAV file that MICROPHONE_WAV names.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        private const string MusicPanel = "Canvas/MusicSelectPanel";

        private static string Track(string music)
        {
            return MusicPanel + "/Name: \"" + Text("Music.Name." + music) + "\"\n" + MusicPanel + "/Description: \"" + Text("Music.Description." + music) + "\"";
        }

        public static void MusicScrollSampleAndSelect()
        {
            Session session = Menu();
            string first = session.Type("click Music", "wait 1", "show");
            Assert.Contains(Track("Laboratory001"), first);
            Assert.NotNull(Session.Find(MusicPanel + "/Using"));
            Assert.Contains("~ Audio Events(Clone)/Sample_Laboratory001", session.Type("click Preview", "wait 1", "show"));
            string next = session.Swipe("Disks", 1);
            Assert.Contains(Track("Laboratory002"), next);
            Assert.DoesNotContain("Sample_Laboratory001", next);
            session.Type("click Select", "wait 1");
            Assert.Equal(MusicType.Laboratory002, SaveManager.Instance.GetSelectedMusic());
            Assert.Contains("[" + MainPanel + "/Music]*", session.Show());
        }

        public static void MusicChoiceKeptAfterRestart()
        {
            Session session = Menu();
            string shown = session.Type("click Music", "wait 1", "show");
            Assert.Contains(Track("Laboratory002"), shown);
            Assert.NotNull(Session.Find(MusicPanel + "/Using"));
            Assert.DoesNotContain(MusicPanel + "/Select]", shown);
        }

        public static void LockedMusicOnlyUnlocksByTheVideo()
        {
            Session session = Menu();
            session.Type("click Music", "wait 1");
            string locked = session.Swipe("Disks", 2);
            Disk forest = Session.Find(MusicPanel + "/Disks/Grid").transform.GetChild(2).GetComponent<Disk>();
            Assert.Contains(Track("Forest001") + "\n[" + MusicPanel + "/Preview]*\n[" + MusicPanel + "/Unlock]*", locked);
            Assert.True(forest.lockObject.activeSelf);

            string asked = session.Type("click Unlock", "wait 1", "show");
            Assert.Contains("Canvas/GenericPopup/Header: \"" + Text("Popup.UnlockMusic.Title").ToUpper() + "\"", asked);
            session.Type("click GenericPopup/Close", "wait 1");
            Assert.True(forest.lockObject.activeSelf);
            Assert.False(SaveManager.Instance.HasMusic(MusicType.Forest001));

            string unlocked = session.Type("click Unlock", "wait 1", "click Okay", "wait 1", "show");
            Assert.False(forest.lockObject.activeSelf);
            Assert.Contains("[" + MusicPanel + "/Select]*", unlocked);
            Assert.DoesNotContain(MusicPanel + "/Unlock]", unlocked);
        }

        /// <summary>A 16-bit mono WAV file of the given samples.</summary>
        private static byte[] Wav(short[] samples, int frequency)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write("RIFF".ToCharArray());
            writer.Write(36 + samples.Length * 2);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(frequency);
            writer.Write(frequency * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write("data".ToCharArray());
            writer.Write(samples.Length * 2);
            foreach (short sample in samples) writer.Write(sample);
            return stream.ToArray();
        }

        /// <summary>
        /// Opens the voice maker, grants the microphone from its popup and records Jump 1 while the
        /// microphone hears a 16 kHz WAV: a quarter second of silence, half a second of a square wave
        /// at a quarter of full scale, a quarter second of silence. Returns the saved file's path.
        /// </summary>
        private static string RecordJump(Session session)
        {
            short[] heard = Enumerable.Range(0, 16000).Select(i => (short)(i < 4000 || i >= 12000 ? 0 : i % 2 == 0 ? 8192 : -8192)).ToArray();
            string wav = Path.Combine(Application.persistentDataPath, "heard.wav");
            File.WriteAllBytes(wav, Wav(heard, 16000));
            string asked = session.Type("click Voice Maker", "wait 1", "show");
            Assert.Contains("Canvas/GenericPopup/Header: \"" + Text("VoiceMaker.MicrophonePermission").ToUpper() + "\"", asked);
            string before = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
            Environment.SetEnvironmentVariable("MICROPHONE_WAV", wav);
            try
            {
                session.Type("click Okay", "wait 1", "click Jump001", "click Record", "wait 6");
            }
            finally
            {
                Environment.SetEnvironmentVariable("MICROPHONE_WAV", before);
            }
            return Path.Combine(Application.persistentDataPath, "Voice", "Jump001.wav");
        }

        public static void VoiceMakerRecordPlayDeleteAndInfo()
        {
            Session session = Menu();
            string file = RecordJump(session);
            Assert.True(File.Exists(file));
            Assert.Contains("~ Canvas/Voicemaker Panel/Voice Player: Jump001", session.Type("click Play", "wait 0.2", "show"));
            session.Type("wait 2", "click Delete", "wait 1");
            Assert.False(File.Exists(file));

            for (int opened = 0; opened < 2; opened++)
            {
                string info = session.Type("click Info", "wait 1", "show") + "\n";
                Assert.Contains("Canvas/GenericPopup/Message: \"" + Text("VoiceMaker.Message1") + "\"\n[Canvas/GenericPopup/Page Left]\n[Canvas/GenericPopup/Page Right]*\n", info);
                string last = session.Type("click Page Right", "click Page Right", "click Page Right", "show") + "\n";
                Assert.Contains("Canvas/GenericPopup/Message: \"" + Text("VoiceMaker.Message4") + "\"\n[Canvas/GenericPopup/Page Left]*\n[Canvas/GenericPopup/Page Right]\n", last);
                session.Type("click GenericPopup/Close", "wait 1");
            }
        }

        /// <summary>
        /// The microphone takes the file at 48 kHz, each sample three times. The saved voice keeps the
        /// sound from the last quiet sample before it to its last loud one, raised to full scale, under
        /// a 44-byte PCM header.
        /// </summary>
        public static void RecordedVoiceIsTrimmedAndNormalized()
        {
            Session session = Menu();
            byte[] saved = File.ReadAllBytes(RecordJump(session));
            short[] expected = new short[] { 0 }.Concat(Enumerable.Range(0, 24000).Select(i => (short)(i / 3 % 2 == 0 ? 32767 : -32767))).ToArray();
            Assert.Equal(44 + 24001 * 2, saved.Length);
            Assert.Equal(Wav(expected, 48000), saved);
        }

        /// <summary>
        /// A stereo clip is saved whole; the native player neither plays nor counts as loaded a clip
        /// never loaded, and unloads a loaded one that never played.
        /// </summary>
        public static void StereoWavAndNativeClips()
        {
            new Session();
            SavWav.Save("Stereo", AudioClip.Create("Stereo", 100, 2, 8000, false));
            Assert.Equal(44 + 100 * 2 * 2, new FileInfo(Path.Combine(Application.persistentDataPath, "Voice", "Stereo.wav")).Length);
            AndroidNativeAudioPlayer.Play("Jump001", 1, 1, 0, 1, NativeAudioType.Voice);
            Assert.False(AndroidNativeAudioPlayer.IsLoaded("Jump001", NativeAudioType.Voice));
            AndroidNativeAudioPlayer.Load("Jump002", "Voice/Jump002.wav", NativeAudioType.Voice);
            AndroidNativeAudioPlayer.Unload("Jump002", NativeAudioType.Voice);
            Assert.False(AndroidNativeAudioPlayer.IsLoaded("Jump002", NativeAudioType.Voice));
        }
    }
}
