// Stand-in for Unity's UnityEngine.UI (engine not available here). Nothing is drawn; values are held and events raised as Unity's setters do.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Material mat;
		internal override void OnCloned() { mat = null; }
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
	public abstract class MaskableGraphic : Graphic
	{
	}

	/// <summary>
	/// Both enums are empty here; Unity's HorizontalWrapMode has Wrap and Overflow, and
	/// VerticalWrapMode has Truncate and Overflow.
	/// </summary>
	public enum HorizontalWrapMode { }
	public enum VerticalWrapMode { }

	public struct UILineInfo
	{
		public int startCharIdx;
		public int height;
	}
	public struct TextGenerationSettings
	{
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public bool richText;
		public FontStyle fontStyle;
		public TextAnchor textAnchor;
		public bool resizeTextForBestFit;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public Vector2 generationExtents;
		public Vector2 pivot;
	}
	// Lines follow the text's own line breaks (no font metrics here, so no width wrapping).
	public class TextGenerator
	{
		readonly List<UILineInfo> lineList = new List<UILineInfo>();
		string last = "";
		public IList<UILineInfo> lines { get { return lineList; } }
		public bool Populate(string str, TextGenerationSettings settings)
		{
			last = str ?? "";
			lineList.Clear();
			lineList.Add(new UILineInfo { startCharIdx = 0, height = settings.fontSize });
			for (int i = 0; i < last.Length; i++)
				if (last[i] == '\n') lineList.Add(new UILineInfo { startCharIdx = i + 1, height = settings.fontSize });
			return true;
		}
	}

	public class Text : MaskableGraphic
	{
		string stored = "";
		TextGenerator generator = new TextGenerator();
		internal override void OnCloned() { base.OnCloned(); generator = new TextGenerator(); }
		public virtual string text { get { return stored; } set { stored = value ?? ""; } }
		public TextGenerator cachedTextGenerator { get { return generator; } }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText, fontStyle = fontStyle, textAnchor = alignment, resizeTextForBestFit = resizeTextForBestFit, horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, generationExtents = extents, pivot = rectTransform.pivot };
		}
		public override string ToString() { return text; }
	}

	public class Image : MaskableGraphic
	{
		float fill = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent clicked = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		string value = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public string text
		{
			get { return value; }
			set
			{
				var v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == this.value) return;
				this.value = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		public int characterLimit { get; set; }
		public Text textComponent { get; set; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float max = 1f, current;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public bool wholeNumbers { get; set; }
		public float value { get { return wholeNumbers ? Mathf.Round(current) : current; } set { Set(value); } }
		void Set(float v)
		{
			// There is no minValue here, so the value is held between 0 and maxValue; Unity's
			// Slider clamps between minValue and maxValue.
			v = Mathf.Clamp(v, Math.Min(0f, max), Math.Max(0f, max));
			if (wholeNumbers) v = Mathf.Round(v);
			if (current == v) return;
			current = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(on);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float v;
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float value { get { return v; } set { var c = Mathf.Clamp01(value); if (c == v) return; v = c; onValueChanged.Invoke(v); } }
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		Vector2 pos = new Vector2(0f, 1f);
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		public Vector2 normalizedPosition
		{
			get { return pos; }
			set
			{
				// The clamped position is only stored and passed on to the scrollbars and
				// listeners; Unity's setter moves the content inside the viewport.
				var n = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				if (n.Equals(pos)) return;
				pos = n;
				if (horizontalScrollbar != null) horizontalScrollbar.value = n.x;
				if (verticalScrollbar != null) verticalScrollbar.value = n.y;
				onValueChanged.Invoke(n);
			}
		}
		public float verticalNormalizedPosition { get { return pos.y; } set { normalizedPosition = new Vector2(pos.x, value); } }
	}
}

