// Stand-in for Unity's built-in components: Camera, renderers, colliders, Animator, AudioSource, ParticleSystem, Canvas, TextMesh (engine not available here). Blank: they hold values, nothing is drawn or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera made;
		// The camera tagged MainCamera; else one blank camera the stand-in makes. Screen maps to world one to one.
		public static Camera main
		{
			get
			{
				var g = GameObject.FindGameObjectWithTag("MainCamera");
				var c = g != null ? g.GetComponent<Camera>() : null;
				if (c != null) return c;
				// Unity gives null when no camera is tagged MainCamera; here one placeholder
				// camera is made on first need and then reused.
				if (made == null) { var go = new GameObject("Main Camera") { IsPlaceholder = true, tag = "MainCamera" }; made = go.AddComponent<Camera>(); }
				return made;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Renderer : Component
	{
		Material mat;
		internal override void OnCloned() { mat = null; }
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		/// <summary>
		/// The bounds here are the transform's position and world scale, not the extent of a mesh
		/// as in Unity, and the setter ignores its value.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } set { } }
		public Material material { get { return mat ?? (mat = new Material { name = name + " (Instance)" }); } set { mat = value; } }
	}
	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public new Bounds bounds
		{
			// Sprite bounds are the sprite's size times the world scale, centred on the position,
			// with no pivot offset or rotation taken into account.
			get { var s = sprite != null ? sprite.bounds.size : Vector3.one; return new Bounds(transform.position, Vector3.Scale(s, transform.lossyScale)); }
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class Collider : Component
	{
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	// Blank: parameters are stored and read back; no animation plays.
	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public List<string> Triggers = new List<string>();
		internal override void OnCloned() { parameters = new Dictionary<string, object>(parameters); Triggers = new List<string>(); }
		public void SetTrigger(string name) { parameters[name] = true; Triggers.Add(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public string PlayedState { get; private set; }
		public void Play(string stateName) { PlayedState = stateName; }
	}

	public sealed class AudioSource : Behaviour
	{
	}

	public sealed class ParticleSystem : Component
	{
		[Obsolete] public bool enableEmission { get; set; } = true;
		[Obsolete] public float startSize { get; set; } = 1f;
	}

	public sealed class Canvas : Behaviour
	{
		/// <summary>
		/// This does nothing, since there is no layout to rebuild; Unity brings every canvas up to
		/// date.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}
}
