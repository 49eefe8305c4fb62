// Stand-in for PlayMaker's FsmVariables (a variable looked up by name is created on first use).
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		public FsmVariables() { }

		internal FsmVariables(FsmVariables source)
		{
			foreach (var pair in source.variables)
				variables[pair.Key] = pair.Value.Copy();
		}

		public NamedVariable GetVariable(string name)
		{
			NamedVariable v;
			return name != null && variables.TryGetValue(name, out v) ? v : null;
		}

		T Get<T>(string name) where T : NamedVariable, new()
		{
			var key = name ?? "";
			var v = GetVariable(key) as T;
			if (v == null)
			{
				v = new T { Name = key };
				variables[key] = v;
			}
			return v;
		}

		public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
		public FsmEnum GetFsmEnum(string name) { return Get<FsmEnum>(name); }
		public FsmArray GetFsmArray(string name) { return Get<FsmArray>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }

		/// <summary>
		/// PlayMaker's Find* methods give null for an unknown name; these create and store the
		/// variable instead.
		/// </summary>
		public FsmInt FindFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat FindFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmString FindFsmString(string name) { return Get<FsmString>(name); }
		public FsmGameObject FindFsmGameObject(string name) { return Get<FsmGameObject>(name); }
		public FsmVector3 FindFsmVector3(string name) { return Get<FsmVector3>(name); }
	}
}
