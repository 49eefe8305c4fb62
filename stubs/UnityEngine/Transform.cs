// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only Self exists here; Unity's Space also has World.
	/// </summary>
	public enum Space { Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTr;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool wasActive = go.activeInHierarchy;
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; var ps = p == null ? Vector3.one : p.lossyScale; localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z)); }
			if (wasActive != go.activeInHierarchy) Engine.ActiveChanged(go, !wasActive);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		internal void Detach() { if (parentTr != null) parentTr.children.Remove(this); parentTr = null; }

		public Transform GetChild(int index)
		{
			// On a placeholder object, an index past the end but below 1000 makes blank children
			// named child0, child1 and so on. Unity throws for an index out of range.
			if (index >= children.Count && go.IsPlaceholder && index < 1000)
				while (children.Count <= index) Engine.MakePlaceholderChild(this, "child" + children.Count);
			return children[index];
		}
		internal Transform FindExisting(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part == "" ) continue;
				t = part == ".." ? t.parentTr : t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform Find(string n)
		{
			var t = FindExisting(n);
			// A missing single-name child of a placeholder object is made on demand here; Unity's
			// Find returns null when nothing matches.
			if (t == null && go.IsPlaceholder && !n.Contains("/")) t = Engine.MakePlaceholderChild(this, n);
			return t;
		}
		[Obsolete("FindChild has been deprecated. Use Find instead (UnityUpgradable) -> Find([mscorlib] System.String)", false)]
		public Transform FindChild(string n) { return Find(n); }

		public void SetSiblingIndex(int index)
		{
			if (parentTr == null) return;
			parentTr.children.Remove(this);
			parentTr.children.Insert(Math.Max(0, Math.Min(index, parentTr.children.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentTr == null ? local : parentTr.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var l = parentTr == null ? p : parentTr.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRotation) * (l - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 position
		{
			get { return parentTr == null ? localPosition : parentTr.TransformPoint(localPosition); }
			set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTr == null ? localRotation : parentTr.rotation * localRotation; }
			set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.Self ? rotation * t : t; }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		/// <summary>
		/// The size here comes from sizeDelta alone; in Unity the rect also widens with the anchor
		/// span inside the parent.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
