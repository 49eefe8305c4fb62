// Stand-in for PlayMaker's FsmStateAction: OnEnter when entered, OnUpdate each frame until Finish().
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }
		public string Name { get; set; }
		public bool Finished { get; internal set; }

		public virtual void Reset() { }
		public virtual void Awake() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }

		public void Finish()
		{
			Finished = true;
		}

		// Runs on the PlayMakerFSM component that owns the action.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Fsm.FsmComponent.StartCoroutine(routine);
		}

		public void LogWarning(string text)
		{
			Debug.LogWarning(Fsm.Name + " : " + GetType().Name + " : " + text);
		}
	}
}
