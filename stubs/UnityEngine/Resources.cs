// Stand-in for Unity's Resources and asset types (Sprite, Texture2D, AudioClip, Material, TextAsset, ...) (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	// Art and prefabs are absent: loads give blank named objects; TextAssets are read from <program dir>/Resources.
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void ClearCache() { lock (cache) cache.Clear(); }

		static string TextFile(string path)
		{
			var b = Path.Combine(Root, path.Replace('\\', '/'));
			return textExtensions.Select(e => b + e).FirstOrDefault(File.Exists);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			var key = systemTypeInstance.FullName + ":" + path;
			lock (cache)
			{
				Object o;
				if (cache.TryGetValue(key, out o) && o != null) return o;
				o = Make(path, systemTypeInstance);
				if (o != null) cache[key] = o;
				return o;
			}
		}
		static Object Make(string path, Type type)
		{
			var name = path.Split('/', '\\').Last();
			if (typeof(TextAsset).IsAssignableFrom(type) || (type == typeof(Object) && TextFile(path) != null))
			{
				var f = TextFile(path);
				return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = name };
			}
			if (type == typeof(Object)) type = typeof(GameObject);
			if (type == typeof(GameObject) || Engine.CanMakeUp(type) || type == typeof(Transform))
			{
				var g = new GameObject(name, true) { IsPlaceholder = true };
				return type == typeof(GameObject) ? (Object)g : g.GetComponent(type);
			}
			if (!Engine.IsOutsideType(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			return Engine.MakePlaceholder(type, name, null);
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// Lists <Resources>/<path>/ when that folder exists: one blank object per file name; else the single object at path.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var dir = Path.Combine(Root, path ?? "");
			if (Directory.Exists(dir))
				return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
					.Select(n => Load((path.TrimEnd('/') + "/" + n).TrimStart('/'), systemTypeInstance)).Where(o => o != null).ToArray();
			var one = Load(path, systemTypeInstance);
			return one == null ? new Object[0] : new[] { one };
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { result = Load(path, type) };
			r.Complete();
			return r;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}


	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D() { }
	}

	public sealed class Sprite : Object
	{
		public Sprite() { }
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
		public Vector2 pivot { get; set; }
		public float pixelsPerUnit { get; set; } = 100f;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit }; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}


	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal Material() { }
		public Texture mainTexture { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetInt(string name, int value) { props[name] = (float)value; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public bool HasProperty(string name) { return props.ContainsKey(name); }
	}


}
