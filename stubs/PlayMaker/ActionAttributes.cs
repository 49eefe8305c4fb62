// Stand-in for PlayMaker's action attributes and the enums they take (editor hints only, no effect here).
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// These enums hold only a few members, while PlayMaker's ActionCategory, UIHint and
	/// VariableType have many more.
	/// </summary>
	public enum ActionCategory { Audio, Logic }

	public enum UIHint { Variable }

	public enum VariableType { String }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category) { Category = category; }
		public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
		public string Category { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) { Text = text; }
		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ReadOnlyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) { Hint = hint; }
		public UIHint Hint { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ObjectTypeAttribute : Attribute
	{
		public ObjectTypeAttribute(Type objectType) { ObjectType = objectType; }
		public Type ObjectType { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type) { Type = type; }
		public Type Type { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TitleAttribute : Attribute
	{
		public TitleAttribute(string text) { Text = text; }
		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class NoteAttribute : Attribute
	{
		public NoteAttribute(string text) { Text = text; }
		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
		public float MinValue { get; private set; }
		public float MaxValue { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ArrayEditorAttribute : Attribute
	{
		public ArrayEditorAttribute(VariableType variableType) { VariableType = variableType; }
		public VariableType VariableType { get; private set; }
	}
}
