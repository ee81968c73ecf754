/*
 * Stand-in for Unity's platform classes, playing an Android phone: Time (a frame clock), Debug,
 * Input (back key, location), Application, Screen, SystemInfo, PlayerPrefs (a file under
 * persistentDataPath), Camera, audio by the clock, and the Java bridge, which logs each call.
 * Settings (environment): UNITY_PERSISTENT_DATA_PATH, UNITY_INTERNET (none|carrier|lan),
 * UNITY_BRAND, UNITY_LOCATION ("lat,lng").
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Gives the frame clock's time rather than real elapsed seconds, unlike Unity, where it
        /// keeps running between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Each step adds dt to time and deltaTime as given, whatever timeScale is set to; in
        /// Unity, timeScale scales both.
        /// </summary>
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
    }

    public static class Debug
    {
        /// <summary>Every logged line; the player prints them, tests read them.</summary>
        public static event Action<string> Logged;
        static void Write(string line)
        {
            Action<string> h = Logged;
            if (h != null) h(line); else Console.WriteLine(line);
        }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static bool backQueued, backNow;
        public static LocationService location { get; } = new LocationService();
        /// <summary>The player's "back": Escape is down in the next frame.</summary>
        public static void PressBack() { backQueued = true; }
        internal static void BeginFrame() { backNow = backQueued; backQueued = false; }
        /// <summary>
        /// Only Escape, after PressBack, ever reports down here; every other key gives false,
        /// unlike Unity, which reads the real keys.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && backNow; }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }
    public struct LocationInfo
    {
        public float latitude, longitude;
    }
    public class LocationService
    {
        public bool isEnabledByUser { get { return true; } }
        public LocationServiceStatus status { get; private set; }
        /// <summary>
        /// The service runs as soon as Start is called, with no Initializing step and no failure,
        /// unlike Unity, which starts asynchronously and can fail.
        /// </summary>
        public void Start(float desiredAccuracyInMeters = 10f, float updateDistanceInMeters = 10f) { status = LocationServiceStatus.Running; }
        public void Stop() { status = LocationServiceStatus.Stopped; }
        public LocationInfo lastData
        {
            get
            {
                LocationInfo info = new LocationInfo();
                // The position comes from UNITY_LOCATION or a built-in pair; the result stays at
                // zero when the service is stopped or the text doesn't split into two parts.
                string[] s = (Environment.GetEnvironmentVariable("UNITY_LOCATION") ?? "39.915,116.404").Split(',');
                if (status == LocationServiceStatus.Running && s.Length == 2)
                {
                    float.TryParse(s[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out info.latitude);
                    float.TryParse(s[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out info.longitude);
                }
                return info;
            }
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>The package's path; "jar:file://" + dataPath + "!/assets" is streamingAssetsPath.</summary>
        public static string dataPath { get { return Path.Combine(Engine.DataDir, "base.apk"); } }
        /// <summary>
        /// A plain local folder, unlike Unity on Android, where this is the jar: URL inside the
        /// package.
        /// </summary>
        public static string streamingAssetsPath { get { return Path.Combine(Engine.DataDir, "StreamingAssets"); } }
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "app-persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static NetworkReachability internetReachability
        {
            get
            {
                switch ((Environment.GetEnvironmentVariable("UNITY_INTERNET") ?? "lan").ToLowerInvariant())
                {
                    case "none": return NetworkReachability.NotReachable;
                    case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
                    default: return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }
        public static void Quit() { Engine.Quit(); }
        /// <summary>
        /// Nothing is loaded here; a new AsyncOperation comes back at once.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string levelName) { return new AsyncOperation(); }

        /// <summary>Maps file:// and jar:file://...!/assets URLs (and plain paths) to a local path.</summary>
        internal static string LocalPath(string url)
        {
            int bang = url.IndexOf("!/assets", StringComparison.Ordinal);
            if (url.StartsWith("jar:", StringComparison.Ordinal) && bang >= 0)
                return streamingAssetsPath + url.Substring(bang + "!/assets".Length);
            if (url.StartsWith("file:", StringComparison.Ordinal))
                return "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
            return url;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 and never changes, unlike Unity, which reports
        /// the device's display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Hashes the machine and user names, so the value stays the same on a given
                // account rather than coming from the phone.
                byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return string.Concat(h.Select(b => b.ToString("x2")));
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return prefs;
            }
        }
        internal static void Reload() { prefs = null; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs)); }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        /// <summary>Reads name and length from a WAV file's header.</summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            AudioClip clip = new AudioClip { name = name };
            int byteRate = wav.Length >= 32 ? BitConverter.ToInt32(wav, 28) : 0;
            for (int i = 12; i + 8 <= wav.Length && byteRate > 0; i += 8 + BitConverter.ToInt32(wav, i + 4))
                if (Encoding.ASCII.GetString(wav, i, 4) == "data") { clip.length = BitConverter.ToInt32(wav, i + 4) / (float)byteRate; break; }
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        float startedAt = -1;
        /// <summary>
        /// Nothing sounds; the call logs the clip and records the clock time, and isPlaying then
        /// counts clip.length seconds from it.
        /// </summary>
        public void Play() { startedAt = Time.time; Debug.Log("AudioSource plays " + (clip == null ? "nothing" : clip.name)); }
        public void Stop() { startedAt = -1; }
        public bool isPlaying { get { return startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length); } }
    }

    /// <summary>Stands in for the Java side: each call is logged and answers a default.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        /// <summary>
        /// The constructor keeps only the class name and ignores args, unlike Unity, which builds a
        /// Java object from them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        protected static object Answer<T>(string call)
        {
            Debug.Log("AndroidJava: " + call);
            if (typeof(T) == typeof(AndroidJavaObject)) return new AndroidJavaObject(call);
            if (call == "android.os.Build.BRAND") return Environment.GetEnvironmentVariable("UNITY_BRAND") ?? "HUAWEI";
            return default(T);
        }
        static string Args(object[] args) { return "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject j ? j.className : Convert.ToString(a))) + ")"; }
        public void Call(string methodName, params object[] args) { Answer<object>(className + "." + methodName + Args(args)); }
        public T Call<T>(string methodName, params object[] args) { return (T)Answer<T>(className + "." + methodName + Args(args)); }
        public T GetStatic<T>(string fieldName) { return (T)Answer<T>(className + "." + fieldName); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Answer<T>(className + "." + methodName + Args(args)); }
        /// <summary>
        /// Does nothing, unlike Unity, which releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
