// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here). No scene content exists: a load records the name and clears what was not kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only Single exists here; Unity's LoadSceneMode also has Additive.
	/// </summary>
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName ?? ""; } }
		public bool IsValid() { return sceneName != null; }
		public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
		public static bool operator !=(Scene a, Scene b) { return !(a == b); }
		public override bool Equals(object o) { return o is Scene && this == (Scene)o; }
		public override int GetHashCode() { return name.GetHashCode(); }
	}

	public static class SceneManager
	{
		// Every scene load that happened, in order.
		public static readonly List<string> LoadedScenes = new List<string>();
		static Scene active = new Scene { sceneName = "" };
		static readonly List<KeyValuePair<Scene, AsyncOperation>> pending = new List<KeyValuePair<Scene, AsyncOperation>>();

		public static event Action<Scene, Scene> activeSceneChanged;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		public static Scene GetActiveScene() { return active; }
		static Scene Make(string name) { return new Scene { sceneName = name }; }

		// As in Unity, the load completes at the start of the next frame.
		public static void LoadScene(string sceneName) { Queue(Make(sceneName)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(Make(sceneName)); }

		static AsyncOperation Queue(Scene s)
		{
			var op = new AsyncOperation();
			pending.Add(new KeyValuePair<Scene, AsyncOperation>(s, op));
			return op;
		}

		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				if (!p.Value.allowSceneActivation) return;
				pending.RemoveAt(0);
				Load(p.Key);
				p.Value.Complete();
			}
		}

		static bool Kept(GameObject root, int depth = 0)
		{
			if (root.keep) return true;
			var owner = root.placeholderOwner;
			return owner != null && depth < 10 && Kept(owner.transform.root.gameObject, depth + 1);
		}

		static void Load(Scene s)
		{
			var roots = Engine.objects.Where(g => !g.destroyed && g.transform.parent == null).ToList();
			var doomed = roots.Where(g => !Kept(g)).ToList();
			foreach (var g in doomed)
				try { Engine.DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
			var old = active;
			active = s;
			LoadedScenes.Add(s.name);
			// Each load is also printed to standard output, which Unity does not do.
			Console.WriteLine("scene loaded: " + s.name);
			if (sceneUnloaded != null && old.IsValid()) Raise(sceneUnloaded, old);
			if (activeSceneChanged != null) Raise(activeSceneChanged, old, s);
			if (sceneLoaded != null) Raise(sceneLoaded, s, LoadSceneMode.Single);
		}

		static void Raise(Delegate d, params object[] args)
		{
			foreach (var h in d.GetInvocationList())
				try { h.DynamicInvoke(args); }
				catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		internal static void ResetState() { pending.Clear(); LoadedScenes.Clear(); active = new Scene { sceneName = "" }; }
	}
}
