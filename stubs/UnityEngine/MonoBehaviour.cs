// Stand-in for the Unity engine (MonoBehaviour, coroutines, Invoke): headless, only the members the project calls.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// StartCoroutine, StopAllCoroutines, Invoke and CancelInvoke hand their work to EngineHost,
    /// which runs it; Coroutine and the wait classes only hold data for it.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { EngineHost.StopRoutines(this); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { EngineHost.CancelInvokes(this); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int kind, frame;
        internal double until;
        internal Coroutine child, parent;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForFixedUpdate { }
}
