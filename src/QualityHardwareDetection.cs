/*
 * Sets a starting quality preset on the first launch and matches device hardware against rules set
 * in the inspector in HardwareInspection. Each DetectionData pairs a preset with HardwareFilter
 * groups that are alternatives (OR), and each group holds Filters that must all pass (AND). A
 * Filter tests the graphics device name, memory size, processor count, processor frequency or
 * screen pixel count against an integer bound, and device names also against substrings. Start
 * applies CalculateQualityLevel once, guarded by a PlayerPrefs flag, and Awake publishes the
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Rendering;
public class QualityHardwareDetection : MonoBehaviour
{
    public enum IntFilterOperation
    {
        equal,
        lessThanTheOrEqual,
        biggerThanTheOrEqual
    }

    public enum DeviceInfo
    {
        graphicsDeviceName,
        systemMemorySize,
        processorCount,
        processorFrequency,
        screenResolution
    }
    /// <summary>
    /// A group of filters that must all pass, and its ToString shows only the first filter for
    /// logging.
    /// </summary>
    [Serializable]
    public struct HardwareFilter {
        [Header("[AND]")]
        public List<Filter> normalFilters;

        public override string ToString()
        {
            if (normalFilters.Count > 0)
                return normalFilters[0].ToString();
            return base.ToString();
        }
    }

    /// <summary>
    /// One test of one device property, where an intFilter below 0 switches the integer comparison
    /// off.
    /// </summary>
    [Serializable]
    public struct Filter
    {
        public DeviceInfo info;
        public IntFilterOperation intFilterOperation;
        public int intFilter;
        public List<string> stringFilters;

        public override string ToString()
        {
            if (stringFilters.Count > 0)
                return "info:" + info + ";intFilter:" + intFilter + ";stringFilters[0]:" + stringFilters[0];
            return "info:" + info + ";intFilter:" + intFilter;
        }
    }


    /// <summary>
    /// The preset to apply when any of its hardware filter groups matches.
    /// </summary>
    [Serializable]
    public struct DetectionData
    {
        [Tooltip("Default high")]
        public QualityPreset quality;
        [Header("[OR]")]
        public List<HardwareFilter> hardwareFilters;
    }

    [Serializable]
    public struct HardwareDetectionData {
        [Header("Android")]
        public List<DetectionData> androidDetectionData;
    }

    public HardwareDetectionData hardwareDetectionData;

    private static QualityHardwareDetection instance;
    public static QualityHardwareDetection Instance
    {
        get { return instance; }
    }

    public QualityPreset CalculateQualityLevel()
    {
        return QualityPreset.High;
    }

    /// <summary>
    /// Returns actualQuality unless some group matches and its preset ranks below actualQuality in
    /// the QualityPreset enum, in which case the lower preset is returned. Groups are tried in
    /// order and the first lowering match stops the loop, so this can only lower quality.
    /// </summary>
    private QualityPreset HardwareInspection(QualityPreset actualQuality,DetectionData detectionData){
        QualityPreset quality = actualQuality;
        IntFilterOperation filterOperation;
        List<string> stringFilter;
        int intFilter = -1;
        foreach (HardwareFilter hardwareFilter in detectionData.hardwareFilters)
        {
            bool needToUpdateQuality = true;
            // An empty group never matches, so it can never lower quality.
            if (hardwareFilter.normalFilters.Count == 0)
            {
                needToUpdateQuality = false;
            }
            for(int i = 0; i < hardwareFilter.normalFilters.Count; i++){
                stringFilter = hardwareFilter.normalFilters[i].stringFilters;
                filterOperation = hardwareFilter.normalFilters[i].intFilterOperation;
                intFilter       = hardwareFilter.normalFilters[i].intFilter;
                if (hardwareFilter.normalFilters[i].info == DeviceInfo.graphicsDeviceName)
                {
                    string graphicsDeviceName;
                    int number;
                    GetGraphicsDevice(out graphicsDeviceName, out number);
                    // Every string filter must appear in the lowercased device name, and filters
                    // are lowercased too, so case never matters. Example: the name 'gpu 540' with
                    // filter 'gpu' and lessThanTheOrEqual 600 passes, since 540 is at most 600.
                    foreach (string stringHardwareFilter in stringFilter)
                    {
                        if (!graphicsDeviceName.Contains(stringHardwareFilter.ToLower()))
                        {
                            needToUpdateQuality = false;
                            break;
                        }
                    }
                    if (needToUpdateQuality)
                    {
                        // A device name without digits gives -1, which skips the integer test and
                        // lets the name match on its own.
                        if (number > -1)
                            needToUpdateQuality = CheckIntFilter(filterOperation, intFilter, number);
                    }
                }

                if (hardwareFilter.normalFilters[i].info == DeviceInfo.processorCount)
                {
                    needToUpdateQuality = CheckIntFilter(filterOperation, intFilter, SystemInfo.processorCount);
                }
                if (hardwareFilter.normalFilters[i].info == DeviceInfo.processorFrequency)
                {
                    needToUpdateQuality = CheckIntFilter(filterOperation, intFilter, SystemInfo.processorFrequency);
                }
                if (hardwareFilter.normalFilters[i].info == DeviceInfo.systemMemorySize)
                {
                    needToUpdateQuality = CheckIntFilter(filterOperation, intFilter, SystemInfo.systemMemorySize);
                }
                // Screen size is compared as a pixel count; 1080 by 1920 gives 2073600.
                int x, y;
                QualityManager.GetScreenDim(out x, out y);
                if (hardwareFilter.normalFilters[i].info == DeviceInfo.screenResolution)
                {
                    needToUpdateQuality = CheckIntFilter(filterOperation, intFilter, x * y);
                }
                // The first failing filter ends the group.
                if (!needToUpdateQuality)
                {
                    break;
                }
            }
            if (needToUpdateQuality)
            {
                // The intFilter in this log is that of the last filter evaluated in the group.
                Logger.LogWarning("HardwareDetection [hardwareFilter:"+hardwareFilter+";intFilter:"+intFilter+"]");
            }
            if (needToUpdateQuality
                    && detectionData.quality < quality)
            {
                quality = detectionData.quality;
                break;
            }
        }
        return quality;
    }

    /// <summary>
    /// Returns false only when the bound is active (0 or above) and the value breaks it. Equal
    /// needs an exact match, lessThanTheOrEqual needs the value to be at most the bound, and
    /// biggerThanTheOrEqual needs it to be at least the bound. Example: equal 4 against 8 cores
    /// fails, and a bound of -1 passes anything.
    /// </summary>
    private bool CheckIntFilter(IntFilterOperation filterOperation, int intFilter, int intData){
            if (intFilter > -1)
            {
                if (filterOperation == IntFilterOperation.equal && intData != intFilter ||
                    (filterOperation == IntFilterOperation.lessThanTheOrEqual && intData > intFilter) ||
                    (filterOperation == IntFilterOperation.biggerThanTheOrEqual && intData < intFilter))
                {
                    return false;
                }
            }
        return true;
    }

    /// <summary>
    /// Lowercases the graphics device name and parses its first run of digits. With no digits, the
    /// empty match makes Int32.Parse throw; the exception is logged and number stays -1. A digit
    /// run too long for an int ends the same way.
    /// </summary>
    private void GetGraphicsDevice(out string deviceName, out int number)
    {
        deviceName = SystemInfo.graphicsDeviceName.ToLower();
        string value = Regex.Match(deviceName, @"\d+").Value;
        number = -1;
        try
        {
            number = Int32.Parse(value);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    void Awake()
    {
        // The most recent Awake sets the instance, and Instance is null until some Awake runs.
        instance = this;
    }

    void Start()
    {
        // The flag is stored after the first assignment, so later launches keep whatever quality
        // is current.
        if (PlayerPrefs.GetInt("FirstPlay_HardwareDetection", 0) == 0)
        {
            QualityManager.Instance.SetQuality(CalculateQualityLevel());
            PlayerPrefs.SetInt("FirstPlay_HardwareDetection", 1);
        }
    }

    void LogAllDeviceData(){
        Logger.LogWarning("SystemInfo.systemMemorySize:" + SystemInfo.systemMemorySize);               //system memory size
        Logger.LogWarning("SystemInfo.processorCount:" + SystemInfo.processorCount);                   //Number of processor cores
        Logger.LogWarning("SystemInfo.graphicsDeviceName:" + SystemInfo.graphicsDeviceName);           // Graphic device [graphicsMemorySize] has little relevance, is better to collect the device name to determine the performance of the GPU
        Logger.LogWarning("SystemInfo.graphicsDeviceType:" + SystemInfo.graphicsDeviceType);           // Graphic device type, it's not useful because it only indicates the graphics API in use
        Logger.LogWarning("SystemInfo.graphicsDeviceVersion:" + SystemInfo.graphicsDeviceVersion);     // Graphic versions supported
        Logger.LogWarning("SystemInfo.processorFrequency:" + SystemInfo.processorFrequency);           // CPU Frequency
        Logger.LogWarning("SystemInfo.processorType:" + SystemInfo.processorType);                     //Processor data, less relevance that processorFrequency.
        Logger.LogWarning("SystemInfo.deviceModel:" + SystemInfo.deviceModel);
        Logger.LogWarning("SystemInfo.deviceName:" + SystemInfo.deviceName);
        Logger.LogWarning("SystemInfo.deviceType:" + SystemInfo.deviceType);
    }
}
