/*
 * Holds three quality presets that are edited in the Unity inspector and applies the one chosen in
 * save data. QualityManager finds the active preset through SaveManager and falls back to the high
 * preset when it cannot. It broadcasts the preset through onQualityChanged, to which Awake
 * subscribes the resolution, outline and ramp handlers before firing it once. Changing the preset
 * goes through SetQuality, which stores the preset in SaveManager first, then sets the frame rate
 * and notifies subscribers. On Android, the resolution is scaled from native display metrics read
 * through JNI.
 */
using UnityEngine;
using System;
/// <summary>
/// Holds one preset's values, serializable both by Unity and by FullSerializer. The preset field
/// names which enum value this data stands for, and SetQuality stores that value in save data.
/// </summary>
[Serializable]
[FullSerializer.fsObject]
public class QualitySettingsData
{
    [Header("MainMenu")]
    public int targetFPS = 60;
    public bool showMenuParticles = true;
    public bool showMenuAnimations = true;

    [Header("WorldMap")]
    public bool showLineRenderer = true;

    [Header("InGame")]
    public bool showBlobParticles = true;
    public bool showBlobBirthDeathParticles = true;
    public bool animatePickups = true;
    public bool groundShader = true;
    public bool backgroundShader = true;
    public bool platformParticles = true;

    /// <summary>
    /// These are squared distances, so 400 and 225 correspond to distances of 20 and 15.
    /// </summary>
    public float glowMaxDistanceSqr = 400;
    public float glowFadeDistanceSqr = 225;
    public float gameCameraFarMultiply = 1;
    public bool cameraInGameParticle = true;

    public int environmentLOD;
    public int tileLOD;

    [Header("Other")]
    public bool showEnvironmentParticles = true;
    public bool showEnvironmentAnimations = true;
    public bool coinParticle = true;
    public bool outline = true;

    [Header("Char customization / selection")]
    public bool showBlur = true;
    /// <summary>
    /// SetResolution applies this factor to the native screen size on Android; for example, 0.75 on
    /// 2560x1440 gives 1920x1080.
    /// </summary>
    public float resolutionMultiplier = 1;
    public bool useRamp = true;

    public QualityPreset preset = QualityPreset.Medium;


}
public class QualityManager : MonoBehaviour
{
    private static QualityManager instance;
    /// <summary>
    /// Lazily finds the component in the scene when Awake has not run yet, and still returns null
    /// if the scene has none.
    /// </summary>
    public static QualityManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<QualityManager>();
            return instance;
        }
    }
    public QualitySettingsData lowPreset;
    public QualitySettingsData mediumPreset;
    public QualitySettingsData highPreset;
    /// <summary>
    /// Starts as an empty lambda, so it can be invoked without a null check even when nothing is
    /// subscribed.
    /// </summary>
    public System.Action<QualitySettingsData> onQualityChanged = (a) => { };

    private void Awake()
    {
        instance = this;
        // Subscribing before the first invocation lets the initial settings reach all three
        // handlers.
        onQualityChanged += SetResolution;
        onQualityChanged += SetOutlineShader;
        onQualityChanged += SetRampShader;
        onQualityChanged(GetQuality());
    }

    private void SetRampShader(QualitySettingsData qsd)
    {
        if (qsd.useRamp) PostRenderEffect.EnableRamp();
        else PostRenderEffect.DisableRamp();
    }
    private void SetOutlineShader(QualitySettingsData qsd)
    {
        if (qsd.outline) PostRenderEffect.EnableOutline();
        else PostRenderEffect.DisableOutline();
    }
    private void SetResolution(QualitySettingsData preset)
    {
        // Only Android changes resolution; every other platform keeps its current size.
        if (Application.platform != RuntimePlatform.Android) return;
        int resX, resY;
        GetScreenDim(out resX, out resY);
        Debug.Log("Display  is [" + resX + "x" + resY + "]");
        // A screen smaller than 1280x720 in either dimension is left unscaled.
        if (resX < 1280 || resY < 720)
        {
            Debug.Log("Screen in if [" + Screen.width + "x" + Screen.height + "] >> RETURN");
            return;
        }
        float scale = preset.resolutionMultiplier;
        int newResX = Mathf.CeilToInt(resX * scale);
        int newResY = Mathf.CeilToInt(resY * scale);
        // If scaling pushed both sides under 1280x720, the scale is reset so the width becomes
        // 1280. For example, 2560x1440 at 0.4 gives 1024x576, so the scale becomes 0.5 and the
        // result is 1280x720.
        if (newResX < 1280 && newResY < 720)
        {
            scale = 1280f / resX;
            newResX = Mathf.CeilToInt(resX * scale);
            newResY = Mathf.CeilToInt(resY * scale);
        }
        Debug.Log("Resolution is [" + newResX + "x" + newResY + "]");
        Screen.SetResolution(newResX, newResY, true);
    }
    public static void GetScreenDim(out int w, out int h)
    {
        // Walks the Android activity, window manager and default display to fill a DisplayMetrics
        // object. This gives the physical pixel size rather than Unity's Screen size, which
        // SetResolution itself changes.
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaClass cls_DisplayMetrics = new AndroidJavaClass("android.util.DisplayMetrics");
        AndroidJavaObject obj_Metrics = new AndroidJavaObject("android.util.DisplayMetrics");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject obj_WindowManager = obj_Activity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject obj_Display = obj_WindowManager.Call<AndroidJavaObject>("getDefaultDisplay");
        obj_Display.Call("getMetrics", obj_Metrics);
        h = obj_Metrics.Get<int>("heightPixels");
        w = obj_Metrics.Get<int>("widthPixels");
    }
    /// <summary>
    /// Uses the preset saved in options. With no SaveManager, or with a preset value that is not
    /// recognised, the high preset is returned.
    /// </summary>
    public QualitySettingsData GetQuality()
    {
        if (SaveManager.Instance == null) return GetDefaultQuality();
        var q = GetQuality(SaveManager.Instance.GetQualityPreset());
        if (q == null) q = GetDefaultQuality();
        return q;
    }
    /// <summary>
    /// Enum values other than Low, Medium and High are ignored and nothing changes.
    /// </summary>
    public void SetQuality(QualityPreset preset)
    {
        switch (preset)
        {
            case QualityPreset.Low: SetQuality(lowPreset); break;
            case QualityPreset.Medium: SetQuality(mediumPreset); break;
            case QualityPreset.High: SetQuality(highPreset); break;
            default: break;
        }
    }
    private QualitySettingsData GetQuality(QualityPreset preset)
    {
        switch (preset)
        {
            case QualityPreset.Low: return lowPreset;
            case QualityPreset.Medium: return mediumPreset;
            case QualityPreset.High: return highPreset;
            default: return null;
        }
    }
    /// <summary>
    /// Order matters here: the preset is saved first, so GetQuality then takes the frame rate from
    /// it, and only afterwards are subscribers notified with these settings.
    /// </summary>
    private void SetQuality(QualitySettingsData settings)
    {
        SaveManager.Instance.SetQualityPreset(settings.preset);
        Application.targetFrameRate = GetQuality().targetFPS;
        onQualityChanged(settings);
    }
    private QualitySettingsData GetDefaultQuality()
    {
        return highPreset;
    }
}
