// Stand-in for Unity's Debug, Application, PlayerPrefs, Screen, SystemInfo and Input (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static readonly object gate = new object();
		public static bool isDebugBuild { get { return true; } }
		static void Write(string level, object message)
		{
			lock (gate) Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void LogException(Exception exception)
		{
			lock (EngineLoop.Exceptions) EngineLoop.Exceptions.Add(exception);
			Write("Exception", exception);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		// Everything the code asked Application to open or quit, in order (host/tests read it).
		public static readonly List<string> OpenedURLs = new List<string>();
		public static int QuitCount;
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string dataPath { get; set; } = AppContext.BaseDirectory;
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get; set; }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isFocused { get { return true; } }
		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "com.example.game";
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "Company";
		public static string unityVersion { get { return "2017.4"; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("open url: " + url); }
		public static void Quit() { QuitCount++; Console.WriteLine("application quit"); }
		[Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		[Obsolete] public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		[Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		[Obsolete] public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void ResetState() { OpenedURLs.Clear(); QuitCount = 0; }
	}

	// Kept as JSON in <persistentDataPath>/playerprefs.json.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> cache;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, object> Data
		{
			get
			{
				if (cache != null && loadedFrom == FilePath) return cache;
				loadedFrom = FilePath;
				cache = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, object>() : new Dictionary<string, object>();
				return cache;
			}
		}
		internal static void ClearCache() { cache = null; }
		static void Put(string key, object v) { lock (typeof(PlayerPrefs)) { Data[key] = v; Save(); } }
		static T Get<T>(string key, T def)
		{
			lock (typeof(PlayerPrefs))
			{
				object v;
				if (!Data.TryGetValue(key, out v) || v == null) return def;
				try { return (T)Convert.ChangeType(v, typeof(T)); } catch (Exception) { return def; }
			}
		}
		public static void SetInt(string key, int value) { Put(key, value); }
		public static void SetFloat(string key, float value) { Put(key, value); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) { Data.Remove(key); Save(); } }
		public static void DeleteAll() { lock (typeof(PlayerPrefs)) { Data.Clear(); Save(); } }
		public static void Save()
		{
			lock (typeof(PlayerPrefs))
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
			}
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
	public sealed class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 160f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool fullScreen { get; set; } = true;
	}

	public static class SystemInfo
	{
		static string deviceId;
		// Stable per machine: a hash of the machine and user names.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId != null) return deviceId;
				using (var sha = System.Security.Cryptography.SHA1.Create())
					deviceId = BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).Replace("-", "").ToLowerInvariant();
				return deviceId;
			}
		}
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 4096; } }
	}


	// Settable by the host/tests; MouseDown/MouseUp are cleared after the next frame.
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static bool[] MouseHeld = new bool[3], MouseDown = new bool[3], MouseUp = new bool[3];
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButton(int button) { return MouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return MouseUp[button]; }
		public static float GetAxis(string axisName) { return 0f; }
		// Down/Up last one frame, as in Unity.
		internal static void EndFrame() { for (int i = 0; i < 3; i++) MouseDown[i] = MouseUp[i] = false; }
		internal static void ResetState()
		{
			mousePosition = Vector3.zero;
			for (int i = 0; i < 3; i++) MouseHeld[i] = MouseDown[i] = MouseUp[i] = false;
		}
	}

}
