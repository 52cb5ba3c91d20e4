using UnityEngine;

public class AndroidStorage
{
    public static string GetInternalStoragePath()
    {
		string path = Application.persistentDataPath;
		
    #if UNITY_ANDROID && !UNITY_EDITOR
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
        {
			using (AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity")) 
			{
				using (AndroidJavaClass cls = new AndroidJavaClass("com.zalderex.storage.Storage"))
				{
					path = cls.CallStatic<string>("GetInternalStoragePath", context);
				}
			}
		}
    #endif
		return path;
    }
	
	public static string GetExternalStoragePath()
    {
		string path = Application.persistentDataPath;
		
    #if UNITY_ANDROID && !UNITY_EDITOR
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
        {
			using (AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity")) 
			{
				using (AndroidJavaClass cls = new AndroidJavaClass("com.zalderex.storage.Storage"))
				{
					path = cls.CallStatic<string>("GetExternalStoragePath", context);
				}
			}
		}
    #endif
		return path;
    }
}
