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
				// A path with no prefab still gives a blank placeholder GameObject here (or its
				// component), while Unity's Resources.Load returns null for a missing asset.
				var g = new GameObject(name, true) { IsPlaceholder = true };
				return type == typeof(GameObject) ? (Object)g : g.GetComponent(type);
			}
			if (!Engine.IsOutsideType(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			return Engine.MakePlaceholder(type, name, null);
		}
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
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { result = Load(path, type) };
			// The request is finished before it is returned; Unity's ResourceRequest completes on
			// a later frame.
			r.Complete();
			return r;
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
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
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
	}
	public class Texture2D : Texture
	{
		internal Texture2D() { }
	}

	public sealed class Sprite : Object
	{
		public Sprite() { }
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
	}

	public sealed class AudioClip : Object
	{
	}

	public class Material : Object
	{
		internal Material() { }
		/// <summary>
		/// SetColor stores nothing here; Unity sets the shader colour property.
		/// </summary>
		public void SetColor(string name, Color value) { }
	}
}
