/*
 * Stand-in for Unity's runtime services: Time, Screen, Application, Debug (to standard output),
 * PlayerPrefs (kept in a file under persistentDataPath), JsonUtility (public fields, over
 * System.Text.Json), Resources (prefabs registered by the start, TextAssets from the Resources
 * folder beside the program), the yield instructions, and plain asset and component types
 * (Sprite, AudioClip, TextAsset, silent AudioSource, Camera, Canvas, Rigidbody2D with fields only).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here; Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 2272; } }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        static string dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");

        /// <summary>
        /// isEditor and platform are fixed values here; Unity reports where the game actually runs.
        /// </summary>
        public static bool isEditor { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// The folder for saved data: the PERSISTENT_DATA_PATH environment variable, else a folder
        /// beside the program; tests set their own.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// Only writes a line to the console, where Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }

        public static void LogError(object message)
        {
            Host.Errors.Add(message + "");
            Console.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { LogError(exception); }
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Each change is written to the file at once, where Unity keeps changes in memory
            // until Save or quit.
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) && int.TryParse(value, out int result) ? result : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions Options(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                if (info.Kind != JsonTypeInfoKind.Object)
                    return;
                for (int i = info.Properties.Count - 1; i >= 0; i--)
                {
                    var field = info.Properties[i].AttributeProvider as FieldInfo;
                    // Only public fields survive, unlike Unity's JsonUtility, which also writes
                    // private fields marked SerializeField.
                    if (field == null || !field.IsPublic || field.IsNotSerialized)
                        info.Properties.RemoveAt(i);
                }
            });
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = indented, TypeInfoResolver = resolver };
        }

        static readonly JsonSerializerOptions compact = Options(false), pretty = Options(true);

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, compact); }
    }

    public static class Resources
    {
        /// <summary>A prefab the start registered for the path, else a TextAsset from the Resources folder.</summary>
        public static Object Load(string path)
        {
            Object prefab = Host.Prefab(path);
            if (prefab != null)
                return prefab;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>Silent: the sound device is not rebuilt.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;

        public void Play() { }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns any active Camera here, where Unity returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    /// <summary>Fields only: the physics engine is not rebuilt.</summary>
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public float gravityScale = 1;
        public Vector2 velocity;

        /// <summary>
        /// Velocity changes at once, as if the body had mass 1 and a 0.02-second step. Unity
        /// instead applies the force during the next physics step, divided by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force * 0.02f; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class YieldInstruction { }

    /// <summary>Keeps no state of its own: the code caches these and yields the same one again and again.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal Host.Routine routine;
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
}
