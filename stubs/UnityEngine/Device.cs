/*
 * Plain device stand-ins: SystemInfo describes a desktop machine, and the Android Java bridge
 * (AndroidJavaClass and AndroidJavaObject) answers as a device with no Java classes: objects keep
 * the fields they are given, "getMetrics" fills a DisplayMetrics with the screen size, and any
 * other call returns the type's default or a fresh empty object.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        OpenGLES2 = 8,
        OpenGLES3 = 11,
        Null = 4,
        Vulkan = 21
    }
}

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVersion => "NULL 1.0";
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static string processorType => "stand-in";
        public static int systemMemorySize => 4096;
        public static string deviceModel => "Desktop";
        public static string deviceName => Environment.MachineName;
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public T Get<T>(string fieldName)
        {
            return fields.TryGetValue(fieldName, out object v) ? (T)v : DefaultOf<T>();
        }

        internal void Set<T>(string fieldName, T value)
        {
            fields[fieldName] = value;
        }

        public T GetStatic<T>(string fieldName)
        {
            return DefaultOf<T>();
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "getMetrics" && args.Length == 1 && args[0] is AndroidJavaObject metrics)
            {
                metrics.Set("widthPixels", Screen.width);
                metrics.Set("heightPixels", Screen.height);
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return DefaultOf<T>();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return DefaultOf<T>();
        }

        internal static T DefaultOf<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8
    }

    /// <summary>The GUI event being handled in OnGUI (the keys pressed and let go in the frame).</summary>
    public class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public EventType rawType => type;
        public KeyCode keyCode { get; set; }
    }
}
