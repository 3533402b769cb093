// Stand-in for the rest of the Unity engine's runtime (UnityEngine): time, logging, application, resources,
// player prefs, screen, input, camera, curves, particles, audio, renderers, canvas and WWW. No renderer and no
// sound: these only keep the state that the game's scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Game time, advanced by EngineHost one frame at a time.</summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale = 1;
    }

    public enum LogType { Error, Warning, Log, Exception }

    /// <summary>The platforms a build can run on.</summary>
    public enum RuntimePlatform { Android, IPhonePlayer }

    /// <summary>Logging to the console.</summary>
    public static class Debug
    {
        public static bool isDebugBuild { get { return EngineHost.debugBuild; } }
        public static void Log(object message) { Application.Print(message, LogType.Log); }
        public static void LogWarning(object message) { Application.Print(message, LogType.Warning); }
        public static void LogError(object message) { Application.Print(message, LogType.Error); }
        public static void LogException(Exception exception) { Application.Print(exception, LogType.Exception); }
    }

    /// <summary>Scene loading, URLs and the log.</summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>The stand-in plays as an Android phone.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>Every message logged.</summary>
        public static event LogCallback logMessageReceived;

        internal static void Print(object message, LogType type)
        {
            string text = type == LogType.Log ? "" + message : type + ": " + message;
            Console.WriteLine(text);
            if (logMessageReceived != null) logMessageReceived("" + message, "", type);
        }

        /// <summary>True until the scenes asked for are loaded.</summary>
        public static bool isLoadingLevel { get { return EngineHost.pendingLoads.Count > 0; } }

        /// <summary>Adds the host's scene of this name at the start of the next frame.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            EngineHost.pendingLoads.Add(levelName);
            return new AsyncOperation();
        }

        /// <summary>Prints the address; there is no browser.</summary>
        public static void OpenURL(string url) { Console.WriteLine("Opened URL: " + url); }
    }

    /// <summary>A scene load in progress.</summary>
    public class AsyncOperation : YieldInstruction { }

    /// <summary>Assets the host registered by path.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return EngineHost.resources.TryGetValue(path, out asset) ? asset as T : null;
        }
    }

    /// <summary>Saved values, kept as on the device: in a file beside the program, read on first use.</summary>
    public static class PlayerPrefs
    {
        internal static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        internal static Dictionary<string, int> values;

        public static int GetInt(string key, int defaultValue = 0) { int v; return Values().TryGetValue(key, out v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(path, lines);
        }

        private static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            if (!File.Exists(path)) return values;
            foreach (var line in File.ReadAllLines(path))
            {
                string[] keyAndValue = line.Split('=');
                values[keyAndValue[0]] = int.Parse(keyAndValue[1]);
            }
            return values;
        }
    }

    public enum ScreenOrientation { LandscapeLeft, AutoRotation }

    /// <summary>A landscape phone screen of 1280 by 720 pixels.</summary>
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The frame's input, set by EngineHost.</summary>
    public static class Input
    {
        internal static bool mouseDown, mouseHeld, mouseUp;
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        internal static void Clear()
        {
            mouseDown = mouseUp = false;
            keysUp.Clear();
            touches = new Touch[0];
        }
    }

    /// <summary>A perspective camera; the first active one is main.</summary>
    public class Camera : Behaviour
    {
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (var camera in EngineHost.Components<Camera>())
                    if (camera.enabled) return camera;
                return null;
            }
        }

        private float TanHalf { get { return Mathf.Tan(this.fieldOfView * Mathf.Deg2Rad / 2); } }
        private float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The ray from the camera through a screen pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (2 * position.x / Screen.width - 1) * this.TanHalf * this.Aspect;
            float y = (2 * position.y / Screen.height - 1) * this.TanHalf;
            return new Ray(this.transform.position, this.transform.rotation * new Vector3(x, y, 1));
        }

        /// <summary>The screen pixel of a world point, with its depth in z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(this.transform.rotation) * (position - this.transform.position);
            float x = local.x / local.z / (this.TanHalf * this.Aspect);
            float y = local.y / local.z / this.TanHalf;
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, local.z);
        }
    }

    /// <summary>A key of a curve.</summary>
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve, linear between its keys and flat past its ends.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (this.keys.Length == 0) return 0;
            if (time <= this.keys[0].time) return this.keys[0].value;
            for (int i = 1; i < this.keys.Length; i++)
            {
                var a = this.keys[i - 1];
                var b = this.keys[i];
                if (time <= b.time) return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
            }
            return this.keys[this.keys.Length - 1].value;
        }
    }

    /// <summary>A particle effect: it has particles while it plays, for its duration.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        private float playedAt = float.NegativeInfinity;

        public void Play() { this.playedAt = Time.time; }
        public bool isPlaying { get { return Time.time < this.playedAt + this.duration; } }
        public int particleCount { get { return this.isPlaying ? 1 : 0; } }
    }

    /// <summary>A sound clip of a given length.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays a clip: it is playing for the clip's length of real time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float panStereo;
        private float playedAt = float.NegativeInfinity;

        public void Play() { this.playedAt = Time.realtimeSinceStartup; }
        public bool isPlaying { get { return this.clip != null && Time.realtimeSinceStartup < this.playedAt + this.clip.length / Mathf.Abs(this.pitch); } }
    }

    /// <summary>An image asset.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A shader's named values.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name) { foreach (var pair in source.values) this.values[pair.Key] = pair.Value; }

        public void SetColor(string name, Color value) { this.values[name] = value; }
        public void SetFloat(string name, float value) { this.values[name] = value; }
        public Color GetColor(string name) { object v; return this.values.TryGetValue(name, out v) ? (Color)v : default(Color); }
        public float GetFloat(string name) { object v; return this.values.TryGetValue(name, out v) ? (float)v : 0; }
    }

    /// <summary>Draws an object with a material; material is this renderer's own instance.</summary>
    public class Renderer : Behaviour
    {
        [SerializeField] private Material shared;
        private Material instance;

        public Material sharedMaterial { get { return this.shared; } set { this.shared = value; } }

        public Material material
        {
            get { return this.instance ?? (this.instance = new Material(this.shared ?? new Material("Default"))); }
            set { this.instance = value; }
        }
    }

    /// <summary>The root of the UI.</summary>
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    /// <summary>An HTTP GET (through the environment's proxy); a coroutine can yield it.</summary>
    public class WWW
    {
        private readonly Task task;

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return this.task.IsCompleted; } }

        public WWW(string url)
        {
            this.url = url;
            this.task = this.Get();
        }

        private async Task Get()
        {
            try
            {
                // A client per request, so that the proxy set now (HttpClient.DefaultProxy) applies, not the first one's.
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                var response = await client.GetAsync(this.url).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (response.IsSuccessStatusCode) this.text = body;
                else this.error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                this.error = e.Message;
            }
        }

        /// <summary>The host waits for the answer, so that runs repeat frame for frame.</summary>
        internal void Wait() { this.task.Wait(); }
    }
}
