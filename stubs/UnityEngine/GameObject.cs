// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keep, isAsset;
		internal GameObject placeholderOwner;
		Transform tr;

		// True for objects the stand-in made up (field placeholders, Resources.Load prefabs and their clones).
		public bool IsPlaceholder { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			// Every GameObject in this stub gets a RectTransform, unlike Unity, which gives a
			// plain Transform to objects that are not UI elements.
			tr = new RectTransform();
			tr.go = this;
			tr.awoken = true;
			components.Add(tr);
			if (!asset) Engine.Register(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
		}
		[Obsolete]
		public void SetActiveRecursively(bool state) { SetActive(state); foreach (Transform c in tr) c.gameObject.SetActiveRecursively(state); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		static bool Is(Type t, Component c) { return !c.destroyed && t.IsInstanceOfType(c); }

		public Component GetComponent(Type type)
		{
			var c = components.FirstOrDefault(x => Is(type, x));
			// A placeholder object makes up the missing component here, unlike Unity, where
			// GetComponent returns null when the component is absent.
			if (c == null && IsPlaceholder && Engine.CanMakeUp(type)) c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(x => Is(typeof(T), x)).Cast<T>().ToArray(); }

		IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in tr.children.ToList())
				foreach (var d in c.gameObject.Descendants(includeInactive)) yield return d;
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var c = Descendants(includeInactive).SelectMany(g => g.components).FirstOrDefault(x => Is(type, x));
			if (c == null && IsPlaceholder && Engine.CanMakeUp(type)) c = AddComponent(type);
			return c;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Descendants(includeInactive).SelectMany(g => g.components).Where(x => Is(typeof(T), x)).Cast<T>().ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = tr; t != null; t = t.parent)
			{
				var c = t.gameObject.components.FirstOrDefault(x => Is(typeof(T), x));
				if (c != null) return (T)(object)c;
			}
			return IsPlaceholder && Engine.CanMakeUp(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default(T);
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rootOnly = name.StartsWith("/");
			var parts = name.Trim('/').Split(new[] { '/' }, 2);
			foreach (var g in Engine.Live())
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (rootOnly && g.tr.parent != null)) continue;
				if (parts.Length == 1) return g;
				var t = g.tr.FindExisting(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}
