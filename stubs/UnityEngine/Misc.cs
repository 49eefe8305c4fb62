// Stand-in for Unity's GUI, WWW, legacy Network, Android bridge and Analytics (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TextAnchor { LowerLeft = 6 }
	public enum FontStyle { }

	public class GUIStyleState { public Color textColor { get; set; } }
	public class GUIStyle
	{
		public GUIStyle() { }
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}
	// Immediate-mode GUI draws nothing here; buttons are never pressed.
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	// Reads file paths and file: URLs from disk, other URLs over HTTP; waitable in a coroutine.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task task;
		byte[] data;
		public string url { get; private set; }
		public string error { get; private set; }
		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					Uri uri;
					if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile) { data = File.ReadAllBytes(uri != null && uri.IsFile ? uri.LocalPath : url); return; }
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null) foreach (var h in headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					var resp = await http.SendAsync(req);
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; data = new byte[0]; }
			});
		}
		public bool isDone { get { return task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public byte[] bytes { get { task.Wait(); return data ?? new byte[0]; } }
		public string text { get { var b = bytes; int s = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return System.Text.Encoding.UTF8.GetString(b, s, b.Length - s); } }
		public void Dispose() { }
	}

	// Legacy networking: no peers exist; the game stays Disconnected.
	public enum NetworkPeerType { Disconnected = 0 }
	public enum NetworkConnectionError { CreateSocketOrThreadFailure = -1 }
	public static class Network
	{
		public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
		/// <summary>
		/// This stub fails at once with a fixed error and never tries to connect, unlike Unity's
		/// legacy Network, which opens a real connection.
		/// </summary>
		public static NetworkConnectionError Connect(string IP, int remotePort) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		public static void Disconnect() { }
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		// Without a network this is a plain local Instantiate, as Unity does when not connected.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) { return Object.Instantiate(prefab, position, rotation); }
	}

	// The Android bridge does nothing off-device: calls return defaults.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
		public string ClassName { get; private set; }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Analytics
{
	public enum Gender { Male = 0 }
	public enum AnalyticsResult { Ok = 0 }

	// Records what would be sent; nothing leaves the machine.
	public static class Analytics
	{
		public static readonly List<string> Sent = new List<string>();
		/// <summary>
		/// Every call returns Ok here, whereas Unity's Analytics can report other results, for
		/// example when the service is not initialized or is disabled.
		/// </summary>
		static AnalyticsResult Add(string s) { lock (Sent) Sent.Add(s); return AnalyticsResult.Ok; }
		public static AnalyticsResult CustomEvent(string customEventName) { return Add("event " + customEventName); }
		public static AnalyticsResult SetUserId(string userId) { return Add("userId " + userId); }
		public static AnalyticsResult SetUserGender(Gender gender) { return Add("gender " + gender); }
		public static AnalyticsResult SetUserBirthYear(int birthYear) { return Add("birthYear " + birthYear); }
	}
}
