// Replaces Thread Ninja's StartCoroutineAsync: runs the coroutine on the engine's main loop instead of a worker thread.
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return behaviour.StartCoroutine(OnMainLoop(routine));
        }

        static IEnumerator OnMainLoop(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                var current = routine.Current;
                yield return current == Ninja.JumpBack || current == Ninja.JumpToUnity ? null : current;
            }
        }
    }
}
