// Stand-in for the Unity engine: behaviours, their messages, coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (destroyed || owner == null || !awoken || !owner.activeInHierarchy) return;
                Call(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && owner.activeInHierarchy; } }

        // A copy made by Instantiate starts its own life, without the original's coroutines.
        internal void ResetLifecycle()
        {
            awoken = false;
            started = false;
            if (this is MonoBehaviour mb) mb.coroutines = new List<Coroutine>();
        }

        // The object became active: Awake once, then OnEnable when enabled.
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Register(this);
                Call("Awake");
            }
            if (enabledValue && !destroyed) Call("OnEnable");
        }

        internal void Call(string message, object arg = null)
        {
            if (!(this is MonoBehaviour mb)) return;
            MethodInfo m = Messages.Find(GetType(), message).FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m != null) Messages.Invoke(mb, m, arg);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();


        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step(Coroutine.Phase.Start);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A name with no matching method makes First throw InvalidOperationException here,
            // while Unity logs that the coroutine couldn't be started.
            MethodInfo m = Messages.Find(GetType(), methodName).First();
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }

        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

        public void Invoke(string methodName, float time) { Engine.AddTimer(this, methodName, time, -1f); }
        public void CancelInvoke() { Engine.RemoveTimers(this, null); }
        public void CancelInvoke(string methodName) { Engine.RemoveTimers(this, methodName); }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps straight from 0 to 1 here, while Unity reports values in between as the
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    // A running coroutine: a stack of enumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Start, Fixed, Update, EndOfFrame }

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        bool Ready(Phase phase)
        {
            switch (waiting)
            {
                case null: return phase == Phase.Update;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= resumeAt;
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return phase == Phase.Update;
            }
        }

        // Runs the coroutine up to its next yield when what it waits for is there.
        internal void Step(Phase phase)
        {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
            if (phase != Phase.Start && !Ready(phase)) return;
            waiting = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waiting = current;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            Stop();
        }
    }
}
