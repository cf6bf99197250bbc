// Stand-in for the Unity engine's runtime services: Debug, Application, PlayerPrefs (a file under
// persistentDataPath), Resources (JSON data from the game's Resources folder, blank placeholders for
// art), Input (set by the host), Screen. Not Unity itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// isDebugBuild is always false in this stub, unlike Unity, where it is true in the editor
        /// and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context object is ignored here, while Unity uses it to highlight that object in the
        /// editor; the same holds for the other context overloads.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsEditor }

    public static class Application
    {
        /// <summary>
        /// Nothing in this stub reads this value, so setting it does not cap the frame rate as in
        /// Unity; the host's frame step sets the pace.
        /// </summary>
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always true in this stub, while Unity reports false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Fixed to Android in this stub, whereas Unity reports the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath
        {
            get
            {
                // Taken from an environment variable or a folder under the user profile, and
                // created on each read, rather than Unity's platform-specific application data
                // folder.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mrasghar2");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Only prints a line and the program goes on running, unlike Unity, which shuts the player
        /// down.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        internal static void Reload() { values = null; }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every set is written to the file at once, while Unity keeps changes in memory until
            // Save or a normal quit.
            Save();
        }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
    }

    public static class Resources
    {
        /// <summary>The folder the data is read from: the build output's Resources folder.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(root, path + ".json");
            if (File.Exists(file)) return FromJson(file, type);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            // A missing asset gives a blank placeholder here, except for ScriptableObject types,
            // which give null; Unity returns null for any asset it cannot find.
            return Placeholder(type, Path.GetFileName(path));
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => FromJson(f, typeof(T))).OfType<T>().ToArray();
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once and the request is only marked done at the end of the
            // frame, unlike Unity, which loads in the background.
            var request = new ResourceRequest { loaded = Load(path, type) };
            StubHost.endOfFrame.Add(request.Complete);
            return request;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded in this stub and the operation is done at once, while Unity
            // frees unreferenced assets over later frames.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>A blank placeholder for art that is not in the repository.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type))
                return new GameObject(name, true).AddComponent(type);
            if (type.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        static Object FromJson(string file, Type type)
        {
            var node = JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
            Type actual = type;
            if (node != null && node["$type"] != null)
                actual = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(node["$type"].GetValue<string>())).First(t => t != null);
            if (!type.IsAssignableFrom(actual)) return null;
            var obj = (Object)Activator.CreateInstance(actual, true);
            obj.name = Path.GetFileNameWithoutExtension(file);
            Fill(obj, node);
            return obj;
        }

        static void Fill(object target, JsonObject node)
        {
            if (node == null) return;
            foreach (var kv in node)
            {
                if (kv.Key == "$type") continue;
                FieldInfo f = target.GetType().GetField(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) f.SetValue(target, Convert(kv.Value, f.FieldType));
            }
        }

        static object Convert(JsonNode node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type) && node is JsonValue v && File.Exists(Path.Combine(root, v.GetValue<string>() + ".json")))
                    return Load(v.GetValue<string>(), type);
                return Placeholder(type, node.ToString());
            }
            if (type.IsEnum) return node is JsonValue ev && ev.TryGetValue(out string s) ? Enum.Parse(type, s) : Enum.ToObject(type, node.GetValue<int>());
            if (type.IsArray)
            {
                var arr = (JsonArray)node;
                Array a = Array.CreateInstance(type.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], type.GetElementType()), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in (JsonArray)node) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            if (node is JsonObject obj && !type.IsPrimitive && type != typeof(string))
            {
                object o = Activator.CreateInstance(type, true);
                Fill(o, obj);
                return o;
            }
            return node.Deserialize(type);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None, Escape, Space, Return, A, D, Q, S, W, E, R, P, Alpha1, Alpha2, Alpha3, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        static Touch[] touchList = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        internal static void Reset()
        {
            touchList = new Touch[0];
            keys.Clear(); down.Clear(); up.Clear();
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            // Touches are cleared after each frame, so the host must set them again every frame;
            // Unity keeps reporting a touch for as long as the finger stays down.
            touchList = new Touch[0];
        }

        /// <summary>Stand-in only: the touches the next frame reports.</summary>
        public static void SetTouches(params Touch[] touches) { touchList = touches; }
        /// <summary>Stand-in only: presses or releases a key for the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && keys.Add(key)) down.Add(key);
            if (!pressed && keys.Remove(key)) up.Add(key);
        }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields with fixed values here, whereas Unity's are read-only and come from the
        /// real display.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }
}
