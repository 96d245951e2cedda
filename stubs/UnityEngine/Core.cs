// Stand-in for Unity (UnityEngine): time, input set by the host, PlayerPrefs kept in a file, Application, Debug,
// scenes and resources through the host, physics and camera components, audio, render settings and assets as plain values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time, fixedTime;
        /// <summary>
        /// A fixed step of 1/30 second here, where Unity's default is 0.02.
        /// </summary>
        public static float fixedDeltaTime = 1f / 30f;
        public static float timeScale = 1f;
    }

    public enum KeyCode { None, Space, Escape, F10 }

    public struct Touch
    {
        public Vector2 position;
    }

    // What the player does: set by the host for a frame (taps, keys, clicks); the tilt stays as it was set.
    public static class Input
    {
        public static Vector3 mousePosition, acceleration;
        public static bool mouseDown;
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        /// <summary>
        /// Only button 0 can report a press in this stub; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseDown && button == 0;
        internal static void EndFrame()
        {
            touches.Clear();
            keysDown.Clear();
            keysUp.Clear();
            mouseDown = false;
        }
    }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional, Japanese, Korean }
    public enum RuntimePlatform { Android, WindowsPlayer, WindowsEditor }

    public static class Application
    {
        static string dataDir = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".flightgame");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataDir); return dataDir; }
            set => dataDir = value;
        }
        public static string dataPath = "", streamingAssetsPath = "";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);
        public static void CaptureScreenshot(string filename) => Console.WriteLine("[screenshot] " + filename);
        public static void Quit() { Console.WriteLine("[quit]"); Host.quit = true; }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger logger = new Logger();
        public static void Log(object message) { if (logger.logEnabled) Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs()
        {
            if (prefs == null || loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                prefs = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return prefs;
        }
        static void Set(string key, string value)
        {
            Prefs()[key] = value;
            // Every set rewrites the whole file at once, while Unity writes PlayerPrefs to disk on
            // Save or on quit.
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
        }
        public static bool HasKey(string key) => Prefs().ContainsKey(key);
        public static int GetInt(string key) => Prefs().TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static float GetFloat(string key) => Prefs().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.ResourceLoader?.Invoke(path);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float fieldOfView = 60f;

        // Perspective projection: x and y in 0..1 across the view, z the depth in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), z = Math.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
            // Assumes a 16:9 view for the width, where Unity uses the camera's real aspect.
            return new Vector3(0.5f + p.x / (z * h * 16f / 9f) / 2, 0.5f + p.y / (z * h) / 2, p.z);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// Play and Stop do nothing here, unlike Unity, which starts and stops the clip.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    public static class RenderSettings
    {
        public static FogMode fogMode;
        public static Color fogColor, ambientLight;
        public static float fogDensity;
    }

    public static class Shader
    {
        public static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static void SetGlobalTexture(string name, Texture value) => globals[name] = value;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Cubemap : Texture { }
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    // Reads a local file.
    public class WWW : IDisposable
    {
        public string error { get; }
        public Texture2D texture { get; }
        public bool isDone => true;
        public WWW(string url)
        {
            if (File.Exists(url)) texture = new Texture2D { name = Path.GetFileName(url) };
            else error = "not found: " + url;
        }
        public void Dispose() { }
    }

    public static class GUI
    {
        public static Color color, backgroundColor;
        public static bool Button(Rect position, Texture image) => Host.click.HasValue && position.Contains(Host.click.Value);
    }
}
