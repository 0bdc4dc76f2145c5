// Stand-in for the Unity engine: Time, Debug, Application, Screen, Input, PlayerPrefs, SystemInfo and small services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 30f;
        internal static double s_Time;
        internal static double s_Unscaled;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_Unscaled;
        /// <summary>
        /// This is the unscaled frame clock, not the wall clock that Unity reads, so it stands
        /// still between frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        /// <summary>
        /// deltaTime is fixed: a frame always lasts 1/30 s times timeScale, for example about
        /// 0.0167 at timeScale 0.5. In Unity it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => FrameSeconds * s_TimeScale;
        public static float unscaledDeltaTime => FrameSeconds;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => s_FrameCount;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }

        internal static void Advance()
        {
            s_Time += FrameSeconds * s_TimeScale;
            s_Unscaled += FrameSeconds;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();
        public static ILogger unityLogger => s_Logger;

        internal static void Write(LogType type, string message, string stack)
        {
            if (!s_Logger.logEnabled) return;
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            Console.Error.WriteLine(prefix + message + (type == LogType.Exception && stack != null ? "\n" + stack : ""));
            Application.RaiseLog(message, stack ?? "", type);
        }

        static string Str(object o) => o == null ? "Null" : o.ToString();

        public static void Log(object message) => Write(LogType.Log, Str(message), null);
        /// <summary>
        /// The context argument is ignored here; Unity uses it to point at the object in the editor
        /// console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message), null);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Str(message), null);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace);
        public static void LogException(Exception e, Object context) => LogException(e);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        internal static string s_PersistentDataPath;
        internal static readonly List<string> s_OpenedUrls = new List<string>();
        internal static bool s_QuitRequested;

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; internal set; } = "1.0";
        public static string identifier { get; internal set; } = "com.game.client";
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    // The folder comes from UNITY_PERSISTENT_DATA_PATH or is "persistent" under
                    // the working directory, not the per-platform folder Unity picks.
                    string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    s_PersistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(p) ? "persistent" : p);
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        /// <summary>
        /// This is the working directory, not the game's data folder as in Unity.
        /// </summary>
        public static string dataPath => Path.GetFullPath(".");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stack, type);
        }

        // no browser: the URL it would open is printed
        public static void OpenURL(string url) { s_OpenedUrls.Add(url); Console.Error.WriteLine("[OpenURL] " + url); }
        // as Unity ends the app: OnApplicationQuit goes to the scripts; the host (the player) exits on the flag
        public static void Quit() { if (s_QuitRequested) return; s_QuitRequested = true; EngineHost.SendApplicationQuit(); }

        internal static void Reset()
        {
            s_OpenedUrls.Clear();
            s_QuitRequested = false;
            s_PersistentDataPath = null;   // read again: a new run may name another folder
            logMessageReceivedThreaded = null;
            // read again: a host that starts another install sets UNITY_PERSISTENT_DATA_PATH first
            s_PersistentDataPath = null;
        }
    }


    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed 1280 by 720 until SetResolution is called, not the size of a real
        /// display.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
    }

    // No location device: the position is the setting UNITY_LOCATION ("LATITUDE,LONGITUDE[,ALTITUDE]"); without it the user never enabled the service.
    public class LocationService
    {
        static string Setting => Environment.GetEnvironmentVariable("UNITY_LOCATION");
        public bool isEnabledByUser => !string.IsNullOrEmpty(Setting);
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData { get; private set; }
        public void Start()
        {
            string[] v = Setting?.Split(',') ?? new string[0];
            // The status becomes Running or Failed at once, and never passes through Initializing
            // as it does in Unity.
            status = v.Length >= 2 ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
            if (v.Length >= 2) lastData = new LocationInfo { latitude = Number(v[0]), longitude = Number(v[1]), altitude = v.Length > 2 ? Number(v[2]) : 0 };
        }
        static float Number(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly LocationService s_Location = new LocationService();
        internal static readonly List<Touch> s_Touches = new List<Touch>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static LocationService location => s_Location;
        /// <summary>
        /// The orientation is always LandscapeLeft, whatever the device.
        /// </summary>
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => s_Touches.Count;
        public static Touch[] touches => s_Touches.ToArray();
        public static Touch GetTouch(int index) => s_Touches[index];

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButton(int button) => s_Held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => s_Down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => s_Up.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Every axis always reads 0, unlike Unity, where the input settings give it a value.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;

        internal static void Press(KeyCode key) { lock (s_Pending) s_Pending.Add(key); }

        // A pressed key is down and held for one frame, and up the frame after.
        internal static void BeginFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Held);
            s_Held.Clear();
            s_Down.Clear();
            lock (s_Pending)
            {
                s_Down.UnionWith(s_Pending);
                s_Pending.Clear();
            }
            s_Held.UnionWith(s_Down);
            s_Up.ExceptWith(s_Held);
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Touches.Clear();
            lock (s_Pending) s_Pending.Clear();
        }
    }

    // Kept in a JSON file under Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, JsonElement>();
                    try
                    {
                        if (File.Exists(FilePath))
                            s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Values;
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                }
                return s_Values;
            }
        }

        static void Put(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs not saved: " + e.Message); }
        }

        internal static void Reload() { s_Values = null; }
    }

    public static class SystemInfo
    {
        static string s_DeviceId;

        // UNITY_DEVICE_ID, else derived from the persistent data folder, so each installed copy is a device of its own.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                    if (!string.IsNullOrEmpty(env)) s_DeviceId = env;
                    else
                    {
                        byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Application.persistentDataPath));
                        s_DeviceId = Convert.ToHexString(hash).ToLowerInvariant();
                    }
                }
                return s_DeviceId;
            }
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This is only a string in memory, not the system clipboard as in Unity.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class Caching
    {
        /// <summary>
        /// Nothing is cleared, and the call always reports success.
        /// </summary>
        public static bool ClearCache() => true;
    }

    // Unity's JsonUtility: public and [SerializeField] fields of the target type.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json reads only public fields and properties here. A private
        /// [SerializeField] field stays at its default, although Unity's JsonUtility fills it.
        /// Public properties are read as well, which Unity ignores.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Only a log line is written, and no image file is made.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) => Debug.Log("CaptureScreenshot: " + filename);
        /// <summary>
        /// The texture is blank, sized to the screen times superSize, for example 2560 by 1440 at
        /// superSize 2.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture(int superSize) => new Texture2D(Screen.width * superSize, Screen.height * superSize);
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads do nothing, so the destination texture keeps its contents.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    // No Java runtime: objects answer with default values.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default(T);
        public T GetStatic<T>(string fieldName) => default(T);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // A real ICMP echo, sent on a worker thread; time stays -1 until a reply comes.
    public sealed class Ping
    {
        readonly System.Threading.Tasks.Task<long> m_Task;

        public Ping(string address)
        {
            m_Task = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
                    {
                        System.Net.NetworkInformation.PingReply r = p.Send(address, 2000);
                        return r.Status == System.Net.NetworkInformation.IPStatus.Success ? Math.Max(1L, r.RoundtripTime) : -1L;
                    }
                }
                catch (Exception) { return -1L; }
            });
        }

        public bool isDone => m_Task.IsCompleted;
        public int time => m_Task.IsCompleted ? (int)m_Task.Result : -1;
    }
}
