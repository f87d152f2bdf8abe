// Stand-in for Unity's platform classes: Application (paths, identity, reachability, OpenURL),
// Screen (GAME_SCREEN), Time (simulated), Debug, PlayerPrefs (a file under persistentDataPath),
// Input (fed by the Player: touches, mouse, keys), SystemInfo, and the device: Handheld and
// Android's Java bridge, which log what they are asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Application
    {
        static string s_DataPath;

        /// <summary>GAME_REMOTE: where every http(s) request goes instead of the host in the code's URL; null when offline.</summary>
        public static string remote;

        /// <summary>Tests may switch the connection off (and on) at any time.</summary>
        public static NetworkReachability internetReachability;

        internal static void ReadSettings()
        {
            string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "PianoKidsGame");
            }
            Directory.CreateDirectory(dir);
            s_DataPath = Path.GetFullPath(dir).TrimEnd('/');
            remote = Environment.GetEnvironmentVariable("GAME_REMOTE");
            if (string.IsNullOrEmpty(remote)) remote = null;
            else remote = remote.TrimEnd('/');
            internetReachability = remote == null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static string persistentDataPath { get { return s_DataPath; } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>
        /// A fixed value in this stub, unlike Unity, which returns the version set in the project's
        /// player settings; the product name and identifier below are fixed in the same way.
        /// </summary>
        public static string version { get { return "1.0"; } }

        public static string productName { get { return "Kids Learning Game"; } }

        public static string identifier { get { return "com.example.kidslearning"; } }

        /// <summary>
        /// In this stub the URL is only logged, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Runtime.Log("[device] open URL " + url); }
    }

    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;
        static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

        internal static void ReadSettings()
        {
            s_Width = 1920;
            s_Height = 1080;
            string size = Environment.GetEnvironmentVariable("GAME_SCREEN");
            if (!string.IsNullOrEmpty(size))
            {
                string[] parts = size.ToLowerInvariant().Split('x');
                s_Width = int.Parse(parts[0], CultureInfo.InvariantCulture);
                s_Height = int.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            s_Orientation = ScreenOrientation.LandscapeLeft;
        }

        public static int width { get { return s_Width; } }

        public static int height { get { return s_Height; } }

        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set
            {
                s_Orientation = value;
                Runtime.Log("[device] screen orientation " + value);
            }
        }

        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, which gives true in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Runtime.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Runtime.Log("Error: " + message); }
        public static void LogException(Exception exception) { Runtime.Log("Exception: " + exception); }
    }

    /// <summary>Kept in memory and written to persistentDataPath/PlayerPrefs.txt on Save() and when the player quits.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
                string value = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
                if (parts[0] == "i") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else s_Values[key] = value;
            }
        }

        public static void Save()
        {
            var lines = s_Values.Select(p =>
                (p.Value is int ? "i" : "s") + "\t" +
                Convert.ToBase64String(Encoding.UTF8.GetBytes(p.Key)) + "\t" +
                Convert.ToBase64String(Encoding.UTF8.GetBytes(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_Values.Remove(key); }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input for one frame, as the Player delivers it (a touch, a key).</summary>
    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static bool s_Mouse;
        static Vector3 s_MousePosition;

        /// <summary>Host side: a touch at a screen point for the next frame (also mouse button 0); it ends the frame after.</summary>
        public static void SimulateTouch(float x, float y)
        {
            s_Touches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began });
            s_Mouse = true;
            s_MousePosition = new Vector3(x, y, 0);
        }

        /// <summary>Host side: a key pressed for the next frame.</summary>
        public static void SimulateKeyDown(KeyCode key) { s_KeysDown.Add(key); }

        /// <summary>A touch that began this frame ends the next (TouchPhase.Ended), as a lifted finger.</summary>
        internal static void EndFrame()
        {
            List<Touch> ending = s_Touches.Where(t => t.phase == TouchPhase.Began).Select(t => { t.phase = TouchPhase.Ended; return t; }).ToList();
            s_Touches.Clear();
            s_Touches.AddRange(ending);
            s_KeysDown.Clear();
            s_Mouse = false;
        }

        internal static void Reset()
        {
            s_Touches.Clear();
            EndFrame();
        }

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        /// <summary>
        /// In this stub only button 0 can be down, and only in a frame that got a simulated touch,
        /// while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Mouse; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
    }

    public static class Handheld
    {
        /// <summary>
        /// In this stub the call is only logged, unlike Unity, which vibrates the handheld device.
        /// </summary>
        public static void Vibrate() { Runtime.Log("[device] vibrate"); }
    }

    /// <summary>The device behind Android's Java bridge: it logs each call; no other app is installed.</summary>
    public class AndroidJavaObject
    {
        internal readonly string m_Name;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Name = className;
            Runtime.Log("[android] new " + className + "(" + Describe(args) + ")");
        }

        internal AndroidJavaObject(string name, bool quiet) { m_Name = name; }

        internal static string Describe(object[] args)
        {
            return string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.m_Name : a is Array arr ? "[" + string.Join(",", arr.Cast<object>()) + "]" : Convert.ToString(a, CultureInfo.InvariantCulture)));
        }

        public void Call(string methodName, params object[] args)
        {
            Runtime.Log("[android] " + m_Name + "." + methodName + "(" + Describe(args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Runtime.Log("[android] " + m_Name + "." + methodName + "(" + Describe(args) + ")");
            return Result<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName, new object[0]); }

        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }

        static T Result<T>(string member, object[] args)
        {
            // No app other than this one is installed on the stand-in device.
            if (member == "getLaunchIntentForPackage") return default(T);
            // In this stub an object result is a placeholder named after the arguments or the
            // member, and a string result is empty, unlike Unity, which returns what the Java side
            // returned.
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(args.Length > 0 ? Describe(args) : member, true);
            if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
