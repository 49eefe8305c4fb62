// Stand-in for Unity's UnityEngine attributes (engine not available here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public class PropertyAttribute : Attribute { }
	public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
