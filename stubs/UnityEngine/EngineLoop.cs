// Stand-in for Unity's player loop, Time and coroutine yield instructions (engine not available here).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	// Host/test API: runs the simulated frames.
	public static class EngineLoop
	{
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		public static int FrameCount;
		// Exceptions thrown by game code called from the loop (logged as Unity does, and kept here).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		// Raised by Reset so other stand-ins can clear their own static state.
		public static event Action OnReset;

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Engine.RunFrame(); }
		public static bool RunUntil(Func<bool> condition, double timeoutSeconds = 10)
		{
			var sw = Stopwatch.StartNew();
			while (true)
			{
				if (condition()) return true;
				if (sw.Elapsed.TotalSeconds > timeoutSeconds) return false;
				Engine.RunFrame();
				System.Threading.Thread.Sleep(2);
			}
		}
		public static void Post(Action action) { posted.Enqueue(action); }
		internal static void RunPosted()
		{
			int n = posted.Count;
			Action a;
			while (n-- > 0 && posted.TryDequeue(out a))
				try { a(); } catch (Exception e) { Debug.LogException(e); }
		}
		public static void Reset()
		{
			Engine.ResetAll();
			Action a;
			while (posted.TryDequeue(out a)) { }
			FrameCount = 0;
			Exceptions.Clear();
			Time.ResetClock();
			PlayerPrefs.ClearCache();
			Resources.ClearCache();
			Input.ResetState();
			Application.ResetState();
			UnityEngine.SceneManagement.SceneManager.ResetState();
			var h = OnReset;
			if (h != null) h();
		}
	}

	public static class Time
	{
		internal static double timeD, unscaledD;
		public const float Step = 0.02f;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// deltaTime is fixed at Step times timeScale in this stub, unlike Unity, where it is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return Step * timeScale; } }
		public static float fixedDeltaTime { get; set; } = Step;
		internal static void Advance() { timeD += Step * timeScale; unscaledD += Step; }
		internal static void ResetClock() { timeD = unscaledD = 0; timeScale = 1f; fixedDeltaTime = Step; }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		double until = -1;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			// This stub counts time in simulated unscaled frames of Step seconds each, not in real
			// elapsed time as Unity does, so a wait of 0.1 ends after 5 frames however fast those
			// frames run.
			get { if (until < 0) until = Time.unscaledD + waitTime; if (Time.unscaledD + 1e-9 < until) return true; until = -1; return false; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int resumeFrame;
		internal double resumeTime;
		internal object waitOn;

		internal bool Ready()
		{
			if (EngineLoop.FrameCount < resumeFrame) return false;
			if (Time.timeD + 1e-6 < resumeTime) return false;
			var c = waitOn as Coroutine;
			if (c != null) return c.done;
			var op = waitOn as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		internal void Step()
		{
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; break; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				Wait(y);
				return;
			}
			done = true;
			Engine.coroutines.Remove(this);
		}

		void Wait(object y)
		{
			waitOn = y; resumeTime = 0; endOfFrame = false;
			resumeFrame = EngineLoop.FrameCount + 1;
			if (y is WaitForSeconds) resumeTime = Time.timeD + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame)
			{
				endOfFrame = true;
				if (Engine.inFrame && !Engine.pastCoroutines) resumeFrame = EngineLoop.FrameCount;
			}
			else if (y is Coroutine || y is AsyncOperation) resumeFrame = EngineLoop.FrameCount;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Complete()
		{
			done = true;
			var h = completed;
			if (h != null) h(this);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object result;
		public Object asset { get { return result; } }
	}
}
