// Stand-in for PlayMaker's Fsm (one state; a sent event is recorded and ends it, the graph being absent).
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		readonly List<FsmStateAction> activeActions = new List<FsmStateAction>();

		internal Fsm(PlayMakerFSM component, string name, FsmVariables variables)
		{
			FsmComponent = component;
			Name = name;
			Variables = variables;
		}

		public string Name { get; set; }
		public PlayMakerFSM FsmComponent { get; private set; }
		public GameObject GameObject { get { return FsmComponent.gameObject; } }
		public FsmVariables Variables { get; private set; }

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null)
				return null;
			if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
				return GameObject;
			return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null)
				Event(fsmEvent.Name);
		}

		/// <summary>
		/// PlayMaker moves to the state the event leads to; here every active action gets OnExit
		/// and no state is entered after.
		/// </summary>
		internal void Event(string eventName)
		{
			FsmComponent.SentEvents.Add(eventName);
			FsmRunner.Record(Name + "/" + GameObject.name + ": " + eventName);
			if (activeActions.Count == 0)
				return;
			var exiting = activeActions.ToArray();
			activeActions.Clear();
			foreach (var action in exiting)
				action.OnExit();
		}

		internal void EnterState(FsmStateAction action)
		{
			action.Fsm = this;
			action.Finished = false;
			activeActions.Add(action);
			action.Awake();
			if (activeActions.Contains(action))
				action.OnEnter();
		}

		internal void UpdateState()
		{
			foreach (var action in activeActions.ToArray())
			{
				if (!action.Finished && activeActions.Contains(action))
					action.OnUpdate();
			}
		}

		internal Fsm CopyFor(PlayMakerFSM component)
		{
			return new Fsm(component, Name, new FsmVariables(Variables));
		}
	}
}
