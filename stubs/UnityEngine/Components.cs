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
				if (made == null) { var go = new GameObject("Main Camera") { IsPlaceholder = true, tag = "MainCamera" }; made = go.AddComponent<Camera>(); }
				return made;
			}
		}
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60f;
		public float aspect { get; set; } = 16f / 9f;
		public Color backgroundColor { get; set; }
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(p); }
	}


	public class Renderer : Component
	{
		Material mat;
		internal override void OnCloned() { mat = null; }
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } set { } }
		public Material material { get { return mat ?? (mat = new Material { name = name + " (Instance)" }); } set { mat = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return new[] { material }; } set { if (value != null && value.Length > 0) mat = value[0]; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
	}
	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
		public new Bounds bounds
		{
			get { var s = sprite != null ? sprite.bounds.size : Vector3.one; return new Bounds(transform.position, Vector3.Scale(s, transform.lossyScale)); }
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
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
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return true; } }
		public void SetTrigger(string name) { parameters[name] = true; Triggers.Add(name); }
		public void ResetTrigger(string name) { parameters[name] = false; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public string PlayedState { get; private set; }
		public void Play(string stateName) { PlayedState = stateName; }
		public void Play(string stateName, int layer) { PlayedState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { PlayedState = stateName; }
		public void CrossFade(string stateName, float transitionDuration) { PlayedState = stateName; }
		public void Rebind() { }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public float time { get; set; }
		public float spatialBlend { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Play(ulong delay) { isPlaying = true; }
		public void PlayDelayed(float delay) { isPlaying = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public bool isPaused { get; private set; }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
		public void Play() { isPlaying = true; isPaused = false; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { isPaused = true; }
		public void Clear() { }
		public void Emit(int count) { }
		public int particleCount { get { return 0; } }
		[Obsolete] public bool enableEmission { get; set; } = true;
		[Obsolete] public float startSize { get; set; } = 1f;
		[Obsolete] public float startLifetime { get; set; } = 5f;
		[Obsolete] public float startSpeed { get; set; } = 5f;
		[Obsolete] public Color startColor { get; set; } = Color.white;
		[Obsolete] public bool loop { get; set; } = true;
		[Obsolete] public float duration { get { return 5f; } }
		[Obsolete] public float playbackSpeed { get; set; } = 1f;
		public MainModule main { get { return new MainModule { ps = this }; } }
		public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
		public struct MainModule
		{
			internal ParticleSystem ps;
			public float duration { get { return 5f; } }
			public bool loop { get { return ps.loop; } set { ps.loop = value; } }
			public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value.constant; } }
			public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value.constant; } }
			public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value.color; } }
			public float simulationSpeed { get { return ps.playbackSpeed; } set { ps.playbackSpeed = value; } }
		}
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get { return ps.enableEmission; } set { ps.enableEmission = value; } }
		}
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public sealed class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public Camera worldCamera { get; set; }
		public Canvas rootCanvas { get { return this; } }
	}
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
