/*
 * Chooses which Android audio stream the hardware volume buttons adjust, reading the stream
 * constants from android.media.AudioManager and passing the chosen one to the current Unity
 * activity.
 */
using UnityEngine;

public class AndroidVolumeControls
{
    public enum StreamType
    {
        Default,
        StreamMusic
    }

    /// <summary>
    /// Read through JNI when the class is first used, so it works only where Android Java classes
    /// are reachable.
    /// </summary>
    private static int streamMusic = new AndroidJavaClass("android.media.AudioManager").GetStatic<int>("STREAM_MUSIC");
    private static int streamDefault = new AndroidJavaClass("android.media.AudioManager").GetStatic<int>("USE_DEFAULT_STREAM_TYPE");

    /// <summary>
    /// Any unmatched value falls back to the default stream type.
    /// </summary>
    public static void SetVolumeControlStream(StreamType streamType)
    {
        int stream = AndroidVolumeControls.streamDefault;
        switch(streamType)
        {
            case StreamType.Default:
                stream = AndroidVolumeControls.streamDefault;
                break;

            case StreamType.StreamMusic:
                stream = AndroidVolumeControls.streamMusic;
                break;

            default:
                stream = AndroidVolumeControls.streamDefault;
                break;
        }
        using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("setVolumeControlStream", stream);
        }
    }
}
