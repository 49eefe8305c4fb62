// Stand-in for Unity's engine core: object registry, lifecycle calls, coroutines, Invoke, Destroy, cloning (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static bool inFrame, pastCoroutines;
		[ThreadStatic] static int placeholderDepth;

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			var live = Live().Where(g => g.activeInHierarchy).ToList();
			if (type.IsAssignableFrom(typeof(GameObject))) return live.Cast<Object>();
			return live.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();
		}

		// ---- reflection calls (lifecycle methods are found private or public, in the class or its bases, as Unity does)
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = type.AssemblyQualifiedName + "|" + name;
			MethodInfo m;
			lock (methodCache)
			{
				if (methodCache.TryGetValue(key, out m)) return m;
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == 0);
				methodCache[key] = m;
			}
			return m;
		}
		internal static void Callback(Component c, string name)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return;
			object r = null;
			try { r = m.Invoke(c, new object[0]); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			var routine = r as IEnumerator;
			if (routine != null && c is MonoBehaviour && !c.destroyed) StartCoroutine((MonoBehaviour)c, routine);
		}

		// ---- components and lifecycle
		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return g.transform;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: " + type + " is not a component"); return null; }
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && !g.components.Any(x => !x.destroyed && r.m_Type0.IsInstanceOfType(x))) AddComponent(g, r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			FillPlaceholders(c);
			if (!g.isAsset && g.activeInHierarchy) Wake(c);
			return c;
		}
		static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Callback(c, "Awake"); }
			var b = c as Behaviour;
			if (b != null && b.enabled && !b.enabledState && !c.destroyed && c.go.activeInHierarchy) { b.enabledState = true; Callback(c, "OnEnable"); }
		}
		static void Sleep(Component c)
		{
			if (c.enabledState) { c.enabledState = false; Callback(c, "OnDisable"); }
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.go.isAsset || !b.go.activeInHierarchy || b.destroyed) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}
		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (g.isAsset) return;
			foreach (var d in Subtree(g))
			{
				if (d != g && !d.activeSelf) continue;
				foreach (var c in d.components.ToList())
					if (nowActive) Wake(c);
					else { Sleep(c); StopCoroutines(c as MonoBehaviour); }
			}
		}
		static List<GameObject> Subtree(GameObject g)
		{
			var list = new List<GameObject>();
			var stack = new Stack<GameObject>(); stack.Push(g);
			while (stack.Count > 0)
			{
				var x = stack.Pop(); list.Add(x);
				if (x != g && !x.activeSelf) continue;
				for (int i = x.transform.children.Count - 1; i >= 0; i--) stack.Push(x.transform.children[i].gameObject);
			}
			return list;
		}

		// ---- placeholders: engine or plug-in types are those of the stand-in assembly (this one),
		// plus engine-namespace types kept among the project's files (UnityEngine.UI.RtlText).
		internal static bool IsOutsideType(Type t)
		{
			return t.Assembly == typeof(Engine).Assembly || (t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.")));
		}
		internal static bool CanMakeUp(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && IsOutsideType(t) && !t.IsAbstract && !t.IsInterface
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
		}
		/// <summary>
		/// Each null serialized field whose type is an engine or plug-in object gets a made-up
		/// object here, nested at most two levels deep, where Unity leaves an unassigned reference
		/// null.
		/// </summary>
		static void FillPlaceholders(Component c)
		{
			if (placeholderDepth >= 2) return;
			placeholderDepth++;
			try
			{
				foreach (var f in SerializedFields(c.GetType()))
				{
					if (!typeof(Object).IsAssignableFrom(f.FieldType) || !IsOutsideType(f.FieldType)) continue;
					if ((Object)f.GetValue(c) != null) continue;
					var v = MakePlaceholder(f.FieldType, f.Name, c.go);
					if (v != null) f.SetValue(c, v);
				}
			}
			finally { placeholderDepth--; }
		}
		internal static Object MakePlaceholder(Type type, string name, GameObject owner)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type != typeof(GameObject) && type != typeof(Transform) && type != typeof(RectTransform) && !CanMakeUp(type)) return null;
				var g = new GameObject(name, owner != null && owner.isAsset) { IsPlaceholder = true, placeholderOwner = owner };
				return type == typeof(GameObject) ? (Object)g : g.GetComponent(type);
			}
			if (type.IsAbstract || type == typeof(Object)) return null;
			try { var o = (Object)Activator.CreateInstance(type, true); o.name = name; return o; }
			catch (Exception) { return null; }
		}
		internal static Transform MakePlaceholderChild(Transform parent, string name)
		{
			var g = new GameObject(name, parent.gameObject.isAsset) { IsPlaceholder = true };
			g.transform.SetParent(parent, false);
			return g.transform;
		}

		// ---- destroy
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (destroyQueue.Any(p => ReferenceEquals(p.Key, obj))) return;
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			var g = obj as GameObject;
			var c = obj as Component;
			if (g != null)
			{
				foreach (Transform ch in g.transform.children.ToList()) DestroyNow(ch.gameObject);
				foreach (var x in g.components.ToList()) if (!(x is Transform)) DestroyNow(x);
				g.transform.Detach();
				objects.Remove(g);
				g.destroyed = true; g.transform.destroyed = true;
			}
			else if (c != null)
			{
				if (c is Transform) { DestroyNow(c.go); return; }
				Sleep(c);
				StopCoroutines(c as MonoBehaviour);
				if (c.awoken) Callback(c, "OnDestroy");
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		// ---- instantiate
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (srcGo == null)
			{
				var copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var clone = CloneTree(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			clone.IsPlaceholder = srcGo.IsPlaceholder;
			if (parent != null) clone.transform.SetParent(parent, worldStays);
			if (pos.HasValue) clone.transform.position = pos.Value;
			if (rot.HasValue) clone.transform.rotation = rot.Value;
			foreach (var pair in map.ToList())
			{
				var cc = pair.Value as Component;
				if (cc == null || cc is Transform) continue;
				Remap(cc, map);
			}
			foreach (var d in Subtree(clone))
				if (d.activeInHierarchy) foreach (var cc in d.components.ToList()) { FillPlaceholders(cc); Wake(cc); }
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, IsPlaceholder = src.IsPlaceholder };
			g.activeSelfFlag = src.activeSelfFlag;
			var st = src.transform; var gt = (RectTransform)g.transform;
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			var sr = st as RectTransform;
			if (sr != null) { gt.anchorMin = sr.anchorMin; gt.anchorMax = sr.anchorMax; gt.pivot = sr.pivot; gt.sizeDelta = sr.sizeDelta; }
			map[src] = g; map[st] = gt;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)c.CloneRaw();
				cc.go = g; cc.awoken = false; cc.enabledState = false; cc.started = false;
				cc.OnCloned();
				g.components.Add(cc);
				map[c] = cc;
			}
			foreach (var ch in st.children)
			{
				var cg = CloneTree(ch.gameObject, map);
				cg.transform.SetParent(gt, false);
			}
			return g;
		}
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					var v = f.GetValue(c);
					if (v == null) continue;
					Object o;
					// A placeholder made for a field of a cloned object stands for a part of that prefab: it is cloned too.
					var pg = v is GameObject ? (GameObject)v : v is Component ? ((Component)v).go : null;
					if (pg != null && pg.IsPlaceholder && pg.placeholderOwner != null && !map.ContainsKey(pg) && map.ContainsKey(pg.placeholderOwner))
					{
						var pc = CloneTree(pg, map);
						pc.placeholderOwner = (GameObject)map[pg.placeholderOwner];
						foreach (var x in pc.components.ToList()) Wake(x);
					}
					// Besides pointing references at the cloned objects, this chain gives a
					// UnityEvent field a new, empty event, where Unity's Instantiate copies its
					// persistent listeners.
					if (v is Object && map.TryGetValue((Object)v, out o)) f.SetValue(c, o);
					else if (v is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType()));
					else if (v is Array && f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						var a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) { var e = a.GetValue(i) as Object; if (e != null && map.TryGetValue(e, out o)) a.SetValue(o, i); }
						f.SetValue(c, a);
					}
					else if (v is IList && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)
						&& typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
					{
						var l = (IList)Activator.CreateInstance(f.FieldType);
						foreach (var e in (IList)v) { var eo = e as Object; l.Add(eo != null && map.TryGetValue(eo, out o) ? o : e); }
						f.SetValue(c, l);
					}
				}
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.go == null || !owner.go.activeInHierarchy || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			if (ReferenceEquals(owner, null)) return;
			foreach (var c in coroutines.Where(x => ReferenceEquals(x.owner, owner)).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		// ---- the frame
		internal static void RunFrame()
		{
			inFrame = true; pastCoroutines = false;
			try
			{
				EngineLoop.FrameCount++;
				Time.Advance();
				EngineLoop.RunPosted();
				UnityEngine.SceneManagement.SceneManager.ProcessPending();
				RunStarts();
				// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
				// times per frame on its fixed timestep.
				ForEachStarted("FixedUpdate");
				ForEachStarted("Update");
				foreach (var c in coroutines.ToList()) if (!c.done && !c.endOfFrame && c.Ready()) c.Step();
				ForEachStarted("LateUpdate");
				pastCoroutines = true;
				foreach (var c in coroutines.ToList()) if (!c.done && c.endOfFrame && c.resumeFrame <= EngineLoop.FrameCount) c.Step();
				coroutines.RemoveAll(c => c.done);
				foreach (var p in destroyQueue.ToList())
					if (p.Value <= Time.timeD + 1e-9) { destroyQueue.Remove(p); DestroyNow(p.Key); }
				Input.EndFrame();
			}
			finally { inFrame = false; }
		}
		static List<MonoBehaviour> Behaviours() { return objects.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().ToList(); }
		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var todo = Behaviours().Where(b => !b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed).ToList();
				if (todo.Count == 0) return;
				foreach (var b in todo) if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Callback(b, "Start"); }
			}
		}
		static void ForEachStarted(string method)
		{
			foreach (var b in Behaviours())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Callback(b, method);
		}

		internal static void ResetAll()
		{
			foreach (var g in objects.Where(x => x.transform.parent == null).ToList())
				try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear();
		}
	}
}
