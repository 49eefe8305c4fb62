// Stand-in for Unity's UnityEngine attributes (engine not available here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public class PropertyAttribute : Attribute { }
	/// <summary>
	/// The tooltip and the range are dropped here; Unity keeps them in fields that its inspector
	/// reads.
	/// </summary>
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
