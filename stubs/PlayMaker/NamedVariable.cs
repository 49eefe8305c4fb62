// Stand-in for PlayMaker's FSM variable types (NamedVariable, FsmInt, FsmString, ... FsmArray).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		protected NamedVariable() { }
		protected NamedVariable(string name) { Name = name; }

		public string Name { get; set; }
		public bool UseVariable { get; set; }
		// "None" in the editor: set to use a variable, but no variable chosen.
		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }
		public abstract object RawValue { get; set; }

		internal NamedVariable Copy() { return (NamedVariable)MemberwiseClone(); }

		public override string ToString() { return RawValue == null ? "" : RawValue.ToString(); }
	}

	public abstract class FsmValue<T> : NamedVariable
	{
		protected FsmValue() { }
		protected FsmValue(string name) : base(name) { }

		public T Value { get; set; }
		public override object RawValue { get { return Value; } set { Value = (T)value; } }
	}

	public class FsmInt : FsmValue<int>
	{
		public FsmInt() { }
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}

	public class FsmFloat : FsmValue<float>
	{
		public FsmFloat() { }
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmBool : FsmValue<bool>
	{
		public FsmBool() { }
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmString : FsmValue<string>
	{
		public FsmString() { Value = ""; }
		// As in PlayMaker, the string names the variable; its value starts empty.
		public FsmString(string name) : base(name) { Value = ""; }
		public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
	}

	public class FsmEnum : FsmValue<Enum>
	{
		public FsmEnum() { }
	}

	public class FsmGameObject : FsmValue<GameObject>
	{
		public FsmGameObject() { }
	}

	public class FsmObject : FsmValue<UnityEngine.Object>
	{
		public FsmObject() { }
	}

	public class FsmVector2 : FsmValue<Vector2>
	{
		public FsmVector2() { }
	}

	public class FsmVector3 : FsmValue<Vector3>
	{
		public FsmVector3() { }
		public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
	}

	public class FsmQuaternion : FsmValue<Quaternion>
	{
		public FsmQuaternion() { Value = Quaternion.identity; }
	}

	/// <summary>
	/// Only Values is kept; PlayMaker's FsmArray also carries an element type and typed get and set
	/// methods.
	/// </summary>
	public class FsmArray : NamedVariable
	{
		public FsmArray() { Values = new object[0]; }

		public object[] Values { get; set; }
		public override object RawValue { get { return Values; } set { Values = (object[])value; } }
	}
}
