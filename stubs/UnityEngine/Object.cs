// Stand-in for Unity's UnityEngine.Object, Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = System.Threading.Interlocked.Increment(ref nextId);
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value ?? ""; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so reference-typed fields stay shared with the
		/// original unless OnCloned unshares them, whereas Unity's Instantiate copies serialized
		/// fields into the new object.
		/// </summary>
		internal Object CloneRaw() { var c = (Object)MemberwiseClone(); c.id = System.Threading.Interlocked.Increment(ref nextId); c.destroyed = false; return c; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Instantiate(original, parent, false, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, null, false, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, enabledState, started;
		// Called on the copy after Instantiate's member-wise clone, to unshare per-instance state.
		internal virtual void OnCloned() { }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; Engine.EnabledChanged(this); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}
}
