// Stand-in for Unity's UnityEngine.Events (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	// Only runtime listeners exist (scene-wired persistent calls are absent).
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> listeners = new List<Delegate>();
		public void RemoveAllListeners() { listeners.Clear(); }
		protected IEnumerable<T> Snapshot<T>() where T : class { return listeners.ToList().Cast<T>(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { foreach (var l in Snapshot<UnityAction>()) l(); }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		/// <summary>
		/// UnityEvent&lt;T0&gt; has no RemoveListener here, unlike Unity's.
		/// </summary>
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (var l in Snapshot<UnityAction<T0>>()) l(arg0); }
	}
}
