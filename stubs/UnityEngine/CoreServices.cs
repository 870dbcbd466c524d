// Stand-in for Unity's engine: scenes, Resources, TextAsset, PlayerPrefs, Application, Debug, Input, Screen, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Loop.activeScene };
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        /// <summary>
        /// The mode is ignored and only the index is stored as pending, whereas in Unity
        /// LoadSceneMode.Additive adds the scene to those already loaded.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Loop.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.SocialPlatforms.Impl { internal static class NamespaceMarker { } }
namespace UnityEngine.Diagnostics { internal static class NamespaceMarker { } }

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;
        string textField;
        internal TextAsset(byte[] bytes, string text) { data = bytes; textField = text; }
        public string text => textField ??= Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // A registered prefab; else Resources/<path>.* as a TextAsset; Sprite/Material/AudioClip fall back to a blank named after the path.
        static Object Load(string path, Type type)
        {
            if (Loop.prefabs.TryGetValue(path, out var prefab) && Object.Alive(prefab)) return prefab;
            if (type == null && path.StartsWith("Materials/")) type = typeof(Material);
            var key = path + "|" + type;
            if (cache.TryGetValue(key, out var o)) return o;
            // This stub makes such a blank even when no asset exists at the path, unlike Unity,
            // whose Resources.Load gives null then.
            if (type == typeof(Sprite) || type == typeof(Material) || type == typeof(AudioClip))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = Path.GetFileName(path);
            }
            else if (type == null || type == typeof(TextAsset) || type == typeof(Object))
            {
                var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault() : null;
                if (file != null)
                    o = new TextAsset(File.ReadAllBytes(file), file.EndsWith(".bytes") ? null : File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (o != null) cache[key] = o;
            return o;
        }
    }

    // All values in one JSON file, written on each change.
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> data;
        internal static void Use(string path)
        {
            file = Path.GetFullPath(path);
            data = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }
        static Dictionary<string, string> Data { get { if (data == null) Use("player.prefs"); return data; } }
        static void Set(string key, string value) { Data[key] = value; Save(); }
        static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(data));
        static string Get(string key, char kind) => Data.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }
    }

    // The phone's vibration: nothing shakes here; the count of vibrations is kept so it can be read.
    public static class Handheld
    {
        internal static int vibrations;
        public static void Vibrate() => vibrations++;
    }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, which gives false in the Editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// A fixed value here, whereas Unity gives the version set in the project's Player
        /// Settings.
        /// </summary>
        public static string version => "1.0";
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    // Unity's values; only the members the scripts name.
    public enum TouchPhase { Moved = 1, Ended = 3 }
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 deltaPosition { get; set; }
    }
    // Touches set by the host are reported during the next frame only.
    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static void ResetInputAxes() => touches = new Touch[0];
    }

    public static class Screen
    {
        /// <summary>
        /// This stub reports a fixed portrait size, whereas Unity reports the real screen or window
        /// size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped in this stub, while Unity's RangeAttribute keeps them in its min
        /// and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
