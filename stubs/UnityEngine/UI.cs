// Stand-in for Unity's UnityEngine.UI (engine not available here). Nothing is drawn; values are held and events raised as Unity's setters do.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Material mat;
		internal override void OnCloned() { mat = null; }
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public virtual Material material { get { return mat ?? (mat = new Material { name = "Default UI Material" }); } set { mat = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetNativeSize() { }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
	}
	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public struct UILineInfo
	{
		public int startCharIdx;
		public int height;
		public float topY;
		public float leading;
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
		public int lineCount { get { return lineList.Count; } }
		public int characterCount { get { return last.Length; } }
		public bool Populate(string str, TextGenerationSettings settings)
		{
			last = str ?? "";
			lineList.Clear();
			lineList.Add(new UILineInfo { startCharIdx = 0, height = settings.fontSize });
			for (int i = 0; i < last.Length; i++)
				if (last[i] == '\n') lineList.Add(new UILineInfo { startCharIdx = i + 1, height = settings.fontSize });
			return true;
		}
		public float GetPreferredWidth(string str, TextGenerationSettings settings) { return (str ?? "").Length * settings.fontSize * 0.5f; }
		public float GetPreferredHeight(string str, TextGenerationSettings settings) { Populate(str, settings); return lineCount * settings.fontSize; }
	}

	public class Text : MaskableGraphic
	{
		string stored = "";
		TextGenerator generator = new TextGenerator();
		internal override void OnCloned() { base.OnCloned(); generator = new TextGenerator(); }
		public virtual string text { get { return stored; } set { stored = value ?? ""; } }
		public TextGenerator cachedTextGenerator { get { return generator; } }
		public TextGenerator cachedTextGeneratorForLayout { get { return generator; } }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public float lineSpacing { get; set; } = 1f;
		public bool alignByGeometry { get; set; }
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float preferredWidth { get { return generator.GetPreferredWidth(text, GetGenerationSettings(Vector2.zero)); } }
		public float preferredHeight { get { return generator.GetPreferredHeight(text, GetGenerationSettings(Vector2.zero)); } }
		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText, fontStyle = fontStyle, textAnchor = alignment, resizeTextForBestFit = resizeTextForBestFit, horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, generationExtents = extents, pivot = rectTransform.pivot };
		}
		public override string ToString() { return text; }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		float fill = 1f;
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public int fillOrigin { get; set; }
		public bool fillClockwise { get; set; } = true;
		public bool preserveAspect { get; set; }
		public bool fillCenter { get; set; } = true;
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public Transition transition { get; set; } = Transition.ColorTint;
		public virtual bool IsInteractable() { return interactable && isActiveAndEnabled; }
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent clicked = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
		// A click as Unity's pointer handler does it: only when active and interactable.
		public void Press() { if (IsInteractable()) clicked.Invoke(); }
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
		public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
		public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		string value = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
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
		public ContentType contentType { get; set; }
		public LineType lineType { get; set; }
		public InputType inputType { get; set; }
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public bool readOnly { get; set; }
		public bool isFocused { get; private set; }
		public int caretPosition { get; set; }
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { isFocused = false; }
		// Ends editing as the on-screen keyboard's Done would.
		public void EndEdit() { isFocused = false; onEndEdit.Invoke(value); }
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float min, max = 1f, current;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return min; } set { min = value; Set(current, true); } }
		public float maxValue { get { return max; } set { max = value; Set(current, true); } }
		public bool wholeNumbers { get; set; }
		public Direction direction { get; set; }
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		public float value { get { return wholeNumbers ? Mathf.Round(current) : current; } set { Set(value, true); } }
		public float normalizedValue { get { return Mathf.Approximately(min, max) ? 0f : Mathf.InverseLerp(min, max, value); } set { value = Mathf.Lerp(min, max, value); } }
		void Set(float v, bool send)
		{
			v = Mathf.Clamp(v, Math.Min(min, max), Math.Max(min, max));
			if (wholeNumbers) v = Mathf.Round(v);
			if (current == v) return;
			current = v;
			if (send) onValueChanged.Invoke(v);
		}
	}


	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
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
		public float size { get; set; } = 0.2f;
		public int numberOfSteps { get; set; }
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		Vector2 pos = new Vector2(0f, 1f);
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public bool inertia { get; set; } = true;
		public Vector2 velocity { get; set; }
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		public Vector2 normalizedPosition
		{
			get { return pos; }
			set
			{
				var n = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				if (n.Equals(pos)) return;
				pos = n;
				if (horizontalScrollbar != null) horizontalScrollbar.value = n.x;
				if (verticalScrollbar != null) verticalScrollbar.value = n.y;
				onValueChanged.Invoke(n);
			}
		}
		public float horizontalNormalizedPosition { get { return pos.x; } set { normalizedPosition = new Vector2(value, pos.y); } }
		public float verticalNormalizedPosition { get { return pos.y; } set { normalizedPosition = new Vector2(pos.x, value); } }
		public void StopMovement() { velocity = Vector2.zero; }
	}


}

