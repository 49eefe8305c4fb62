// Stand-in for Unity's Debug, Application, PlayerPrefs, Screen, SystemInfo and Input (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();
		static void Write(string level, object message)
		{
			lock (gate) Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("Log", message); }
		public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogException(Exception exception)
		{
			lock (EngineLoop.Exceptions) EngineLoop.Exceptions.Add(exception);
			Write("Exception", exception);
		}
	}

	public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

	public static class Application
	{
		// Everything the code asked Application to open or quit, in order (host/tests read it).
		public static readonly List<string> OpenedURLs = new List<string>();
		public static int QuitCount;
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// This is a fixed default that the host can set; Unity reports the platform that is
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool runInBackground { get; set; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("open url: " + url); }
		/// <summary>
		/// Quit here only counts the call and the process keeps running, whereas a Unity player
		/// build closes.
		/// </summary>
		public static void Quit() { QuitCount++; Console.WriteLine("application quit"); }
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
		static T Get<T>(string key, T def)
		{
			lock (typeof(PlayerPrefs))
			{
				object v;
				if (!Data.TryGetValue(key, out v) || v == null) return def;
				try { return (T)Convert.ChangeType(v, typeof(T)); } catch (Exception) { return def; }
			}
		}
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
	}

	public sealed class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		/// <summary>
		/// These are fixed defaults that the host can set; Unity reports the real screen size and
		/// does not let code set these values.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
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
	}

	// Settable by the host/tests; MouseDown/MouseUp are cleared after the next frame.
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static bool[] MouseHeld = new bool[3], MouseDown = new bool[3], MouseUp = new bool[3];
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButtonDown(int button) { return MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return MouseUp[button]; }
		// Down/Up last one frame, as in Unity.
		internal static void EndFrame() { for (int i = 0; i < 3; i++) MouseDown[i] = MouseUp[i] = false; }
		internal static void ResetState()
		{
			mousePosition = Vector3.zero;
			for (int i = 0; i < 3; i++) MouseHeld[i] = MouseDown[i] = MouseUp[i] = false;
		}
	}
}
