/*
 * Stand-in for Unity's Application, PlayerPrefs, Debug, Resources, TextAsset and JsonUtility.
 * dataPath is Assets/ in the project folder (the one holding Game.sln, found above the working
 * folder or the program); persistentDataPath comes from PERSISTENT_DATA_PATH, else a folder under
 * the user's home. PlayerPrefs live in a file there.
 * Resources finds text assets under any Resources folder under Assets (read afresh on each load,
 * not cached) and the prefabs the host registers. The platform is a desktop player.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public static bool quitRequested;

        public static RuntimePlatform platform
        {
            // The platform is fixed to LinuxPlayer in this stub; Unity reports the platform the
            // game is actually running on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isPlaying
        {
            // This is always true here; Unity gives false in the editor outside play mode.
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string dataPath
        {
            get
            {
                return Path.Combine(FindRoot(), "Assets");
            }
        }

        private static string FindRoot()
        {
            for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
            {
                if (Directory.Exists(Path.Combine(dir, "Assets")) && File.Exists(Path.Combine(dir, "Game.sln"))) return dir;
            }
            for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
            {
                if (Directory.Exists(Path.Combine(dir, "Assets")) && File.Exists(Path.Combine(dir, "Game.sln"))) return dir;
            }
            return Directory.GetCurrentDirectory();
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "ball-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            // Every SetInt writes the whole file at once in this stub; Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    public static class Debug
    {
        private static readonly bool quiet = Environment.GetEnvironmentVariable("GAME_LOG") == "0";

        /// <summary>A release player: false.</summary>
        public static bool isDebugBuild
        {
            get { return false; }
        }

        private static void Write(string type, object message)
        {
            // Messages go to standard error, and are dropped entirely when GAME_LOG is 0; Unity
            // writes them to its Console and the player log.
            if (!quiet) Console.Error.WriteLine("[" + type + "] " + message);
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Func<Object>> factories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Host: registers an asset (a prefab, a clip...) under a Resources path; it is built on first load.</summary>
        public static void Register(string path, Func<Object> build)
        {
            factories[path] = build;
            loaded.Remove(path);
        }

        internal static void Reset()
        {
            loaded.Clear();
        }

        private static Object LoadAsset(string path)
        {
            if (loaded.TryGetValue(path, out Object asset) && asset != null) return asset;
            if (factories.TryGetValue(path, out Func<Object> build))
            {
                asset = Engine.CreateAsset(build);
                if (asset != null) asset.name = asset.name ?? Path.GetFileName(path);
                if (asset != null) loaded[path] = asset;
                return asset;
            }
            // A text asset is read afresh each time: the editor writes files under Resources while it runs.
            string file = FindFile(path);
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        private static IEnumerable<string> ResourceFolders()
        {
            string assets = Application.dataPath;
            if (!Directory.Exists(assets)) return Enumerable.Empty<string>();
            return Directory.GetDirectories(assets, "Resources", SearchOption.AllDirectories);
        }

        private static string FindFile(string path)
        {
            foreach (string folder in ResourceFolders())
            {
                string dir = Path.GetDirectoryName(Path.Combine(folder, path));
                if (!Directory.Exists(dir)) continue;
                string baseName = Path.GetFileName(path);
                string match = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == baseName && !f.EndsWith(".meta"));
                if (match != null) return match;
            }
            return null;
        }

        public static Object Load(string path)
        {
            return LoadAsset(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            Object asset = LoadAsset(path);
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        private static Object[] LoadAll(string path, Type type)
        {
            var names = new SortedSet<string>(StringComparer.Ordinal);
            string prefix = path.Length == 0 ? "" : path.TrimEnd('/') + "/";
            foreach (string key in factories.Keys)
            {
                if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && key.IndexOf('/', prefix.Length) < 0) names.Add(key);
            }
            foreach (string folder in ResourceFolders())
            {
                string dir = Path.Combine(folder, path);
                if (!Directory.Exists(dir)) continue;
                foreach (string f in Directory.GetFiles(dir))
                {
                    if (!f.EndsWith(".meta")) names.Add(prefix + Path.GetFileNameWithoutExtension(f));
                }
            }
            var list = names.Select(n => Load(n, type)).Where(o => o != null).ToList();
            Array result = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) result.SetValue(list[i], i);
            return (Object[])result;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed in this stub; Unity unloads assets that are no longer referenced.
            return new AsyncOperation();
        }
    }

    public static class JsonUtility
    {
        // Objects are told apart by reference, so the serializer's loop check calls no Equals of the game's own.
        private static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            EqualityComparer = ReferenceEqualityComparer.Instance
        };

        private class FieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Public and SerializeField fields are taken whatever their type, so dictionaries
                // and classes without Serializable are written here; Unity's JsonUtility skips
                // them.
                return objectType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    .Cast<System.Reflection.MemberInfo>().ToList();
            }

            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        public static string ToJson(object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
