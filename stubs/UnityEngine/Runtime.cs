/*
 * Stand-in for the engine's runtime services: Time, Input (with setters for the host), Screen,
 * Application, QualitySettings, PlayerPrefs (a JSON file in the folder that PLAYERPREFS_DIR names),
 * Resources (files under Resources/ beside the program, and prefabs the host registers), Debug,
 * WWW (a real GET), the Android locale bridge, LayerMask and the attributes the scripts carry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;

        internal static void Advance(float delta)
        {
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        None, Escape, Space, Return, Backspace, LeftAlt, RightAlt, LeftShift, RightShift, LeftControl, RightControl
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool button, buttonDown, buttonUp;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled;
        /// <summary>
        /// Always empty, so no touch is ever seen, where Unity lists the touches on the screen.
        /// </summary>
        public static Touch[] touches => new Touch[0];

        /// <summary>
        /// Only the left button (index 0) can be pressed, where Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int index) => index == 0 && button;
        public static bool GetMouseButtonDown(int index) => index == 0 && buttonDown;
        public static bool GetMouseButtonUp(int index) => index == 0 && buttonUp;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>For the host: the left button's state for the next frame.</summary>
        public static void SetMouseButton(bool pressed)
        {
            if (pressed != button)
            {
                buttonDown |= pressed;
                buttonUp |= !pressed;
            }
            button = pressed;
        }

        /// <summary>For the host: a key's state for the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
                down.Add(key);
            if (!pressed && held.Remove(key))
                up.Add(key);
        }

        internal static void EndFrame()
        {
            buttonDown = buttonUp = false;
            down.Clear();
            up.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 320;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer, Android, IPhonePlayer
    }

    public enum SystemLanguage
    {
        English, Russian, French, German, Spanish, Portuguese, Chinese, ChineseSimplified, ChineseTraditional, Japanese, Korean, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool runInBackground;
        /// <summary>
        /// Fixed values, where Unity reports the device's platform and language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.Unknown;

        /// <summary>Set once Quit was called; the host ends then.</summary>
        public static bool quitting { get; private set; }

        /// <summary>
        /// Prints the address instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("url: " + url);

        public static void Quit()
        {
            Console.WriteLine("quit");
            quitting = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        /// <summary>
        /// A fixed list, where Unity gives the quality levels set in the project.
        /// </summary>
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int level { get; private set; }

        public static void SetQualityLevel(int index) => level = index;
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, JsonElement> values;

        static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "colour-puzzle");
                return Path.Combine(folder, "prefs.json");
            }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;

        public static void SetString(string key, string value) => Set(key, JsonSerializer.SerializeToElement(value));

        public static void SetInt(string key, int value) => Set(key, JsonSerializer.SerializeToElement(value));

        static void Set(string key, JsonElement value)
        {
            Values[key] = value;
            // Each set writes the whole file at once, where Unity keeps changes in memory until
            // Save or quit.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>For the host: builds the prefab at path when it is first loaded.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            builders[path] = build;
            prefabs.Remove(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                if (!prefabs.TryGetValue(path, out GameObject prefab) || prefab.destroyed)
                {
                    if (!builders.TryGetValue(path, out Func<GameObject> build))
                        return null;
                    prefab = prefabs[path] = build();
                    Engine.MakeAsset(prefab);
                    prefab.SetActive(true);
                }
                return (T)(Object)prefab;
            }
            string file = Find(path);
            if (file == null)
                return null;
            Object result;
            if (typeof(T) == typeof(TextAsset))
                result = new TextAsset(File.ReadAllText(file));
            else
                result = (Object)Activator.CreateInstance(typeof(T));
            result.name = Path.GetFileNameWithoutExtension(file);
            return (T)result;
        }

        static string Find(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder, Path.GetFileName(full) + ".*");
            return files.Length > 0 ? files[0] : null;
        }

        /// <summary>
        /// Reports done at once and frees nothing, where Unity unloads unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToLayer(string name)
        {
            // An unknown name is added as a new layer, where Unity returns -1 for a name with no
            // layer.
            if (!names.Contains(name))
                names.Add(name);
            return names.IndexOf(name);
        }
    }

    /// <summary>A GET with the platform's HTTP client (which follows the standard proxy variables); text is empty on failure.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = client.GetStringAsync(url);
        }

        /// <summary>Waits for the answer, so that the request takes no game time and runs go the same way each time.</summary>
        public bool isDone
        {
            get
            {
                ((IAsyncResult)request).AsyncWaitHandle.WaitOne();
                return true;
            }
        }

        public string text => request.IsCompletedSuccessfully ? request.Result : string.Empty;

        public string error => request.IsFaulted ? request.Exception.InnerException.Message : null;

        public void Dispose()
        {
        }
    }

    /// <summary>Answers only java.util.Locale.getDefault().getLanguage(), from the machine's current culture.</summary>
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public T Call<T>(string method)
        {
            if (className == "java.util.Locale" && method == "getLanguage")
                return (T)(object)CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            throw new InvalidOperationException("No Java method " + className + "." + method);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) : base(className)
        {
            this.className = className;
        }

        public T CallStatic<T>(string method)
        {
            if (className == "java.util.Locale" && method == "getDefault")
                return (T)(object)new AndroidJavaObject(className);
            throw new InvalidOperationException("No Java method " + className + "." + method);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so nothing adds the required component, as Unity does when the
        /// component is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
