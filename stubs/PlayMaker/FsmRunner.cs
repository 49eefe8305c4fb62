// Stand-in for PlayMaker's runtime entry (host and tests only): enters an action, logs sent events.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public static class FsmRunner
	{
		// "fsmName/gameObjectName: EVENT", in the order sent.
		public static readonly List<string> EventLog = new List<string>();

		static FsmRunner()
		{
			EngineLoop.OnReset += () => { lock (EventLog) EventLog.Clear(); };
		}

		// Makes a blank PlayMakerFSM (on owner, or on a new GameObject named after the action), runs
		// Awake and OnEnter; the FSM then calls OnUpdate each frame until Finish().
		public static PlayMakerFSM Enter(FsmStateAction action, GameObject owner = null)
		{
			var name = action.GetType().Name;
			var go = owner != null ? owner : new GameObject(name);
			var fsm = go.AddComponent<PlayMakerFSM>();
			fsm.FsmName = name;
			FillBlankFields(action);
			fsm.Fsm.EnterState(action);
			return fsm;
		}

		internal static void Record(string entry)
		{
			lock (EventLog)
				EventLog.Add(entry);
			Console.WriteLine("[FSM event] " + entry);
		}

		// The editor gives each Fsm* field of an action an instance; here an unset field gets a
		// blank one, and an unset FsmEvent is named after its field.
		static void FillBlankFields(FsmStateAction action)
		{
			foreach (var field in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				var type = field.FieldType;
				if (field.GetValue(action) != null || type.IsAbstract)
					continue;
				object blank = null;
				if (type == typeof(FsmEvent))
					blank = new FsmEvent(field.Name);
				else if (type == typeof(FsmEnum))
				{
					var objectType = field.GetCustomAttribute<ObjectTypeAttribute>();
					var e = new FsmEnum();
					if (objectType != null && objectType.ObjectType.IsEnum)
						e.Value = (Enum)Activator.CreateInstance(objectType.ObjectType);
					blank = e;
				}
				else if (typeof(NamedVariable).IsAssignableFrom(type) || type == typeof(FsmOwnerDefault))
					blank = Activator.CreateInstance(type);
				if (blank != null)
					field.SetValue(action, blank);
			}
		}
	}
}
