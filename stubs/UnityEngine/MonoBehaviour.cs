// Stand-in for the Unity engine (MonoBehaviour, coroutines, Invoke): headless, only the members the project calls.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) EngineHost.StopRoutines(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) EngineHost.StopRoutines(this, null, routine); }
        public void StopAllCoroutines() { EngineHost.StopRoutines(this, null, null); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int kind, frame;
        internal double until;
        internal Coroutine child, parent;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
