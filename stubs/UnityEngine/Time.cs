/*
 * Stand-in for Unity's Time and Input. Time moves a fixed 1/60 s a frame, so runs repeat exactly;
 * Input holds the keys, mouse buttons, pointer position, axes and buttons that the host feeds in,
 * and gives the keys pressed and let go in a frame as the GUI's key events.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 60f;
        private static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameStep * scale;
            unscaledTime += FrameStep;
            realtimeSinceStartup += FrameStep;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = realtimeSinceStartup = 0;
            frameCount = 0;
            scale = 1f;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressedBeforeFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releasedBeforeFrame = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>
        {
            { "Fire1", KeyCode.Mouse0 }, { "Fire2", KeyCode.Mouse1 }, { "Submit", KeyCode.Return }, { "Cancel", KeyCode.Escape }, { "Jump", KeyCode.Space }
        };

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: presses a key or mouse button; it counts as down in the next frame.</summary>
        public static void Press(KeyCode key)
        {
            pressedBeforeFrame.Add(key);
        }

        /// <summary>Host: lets a key or mouse button go; it counts as up in the next frame.</summary>
        public static void Release(KeyCode key)
        {
            releasedBeforeFrame.Add(key);
        }

        /// <summary>Host: sets an axis value ("Mouse ScrollWheel", "Horizontal"...).</summary>
        public static void SetAxis(string axis, float value)
        {
            axes[axis] = value;
        }

        internal static void BeginFrame()
        {
            foreach (KeyCode k in pressedBeforeFrame)
            {
                if (held.Add(k)) down.Add(k);
            }
            foreach (KeyCode k in releasedBeforeFrame)
            {
                if (held.Remove(k)) up.Add(k);
            }
            pressedBeforeFrame.Clear();
            releasedBeforeFrame.Clear();
        }

        /// <summary>The key events of this frame as OnGUI gets them: keys pressed, then keys let go (mouse buttons are not key events).</summary>
        internal static List<Event> GuiEvents()
        {
            var events = new List<Event>();
            foreach (KeyCode k in down)
            {
                if (k < KeyCode.Mouse0 || k > KeyCode.Mouse6) events.Add(new Event { type = EventType.KeyDown, keyCode = k });
            }
            foreach (KeyCode k in up)
            {
                if (k < KeyCode.Mouse0 || k > KeyCode.Mouse6) events.Add(new Event { type = EventType.KeyUp, keyCode = k });
            }
            return events;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var axis in new List<string>(axes.Keys))
            {
                if (axis.StartsWith("Mouse")) axes[axis] = 0;
            }
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pressedBeforeFrame.Clear();
            releasedBeforeFrame.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetButtonDown(string name)
        {
            return buttons.TryGetValue(name, out KeyCode k) && GetKeyDown(k);
        }

        public static bool GetButtonUp(string name)
        {
            return buttons.TryGetValue(name, out KeyCode k) && GetKeyUp(k);
        }

        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out float v) ? v : 0f;
        }
    }
}
