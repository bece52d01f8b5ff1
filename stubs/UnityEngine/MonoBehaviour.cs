// Stand-in for the Unity engine: MonoBehaviour, its messages (found by reflection on any
// visibility, base classes included) and coroutines with their yield instructions
// (WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation, Coroutine, nested
// IEnumerator). EngineDriver sends the messages and resumes the coroutines frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineDriver.coroutines.Add(c);
            c.Step();
            return c;
        }

        // ---- messages ----

        /// <summary>Calls the message if the class has it; an exception is logged, as the engine does.</summary>
        internal void CallMessage(string name, object arg = null)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null) return;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg });
                IEnumerator routine = result as IEnumerator;
                if (routine != null && !destroyed && gameObject.activeInHierarchy) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            lock (messageCache)
            {
                if (!messageCache.TryGetValue(type, out methods))
                {
                    methods = new Dictionary<string, MethodInfo>();
                    for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (mi.IsGenericMethodDefinition || mi.GetParameters().Length > 1) continue;
                            if (!methods.ContainsKey(mi.Name)) methods.Add(mi.Name, mi);
                        }
                    }
                    messageCache.Add(type, methods);
                }
            }
            MethodInfo m;
            return methods.TryGetValue(name, out m) ? m : null;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>Base of the asynchronous requests; each completes on a later frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// The operation counts as done from the frame after it is created, and its progress is
        /// only 0 or 1; in Unity both depend on the actual work.
        /// </summary>
        [NonSerialized] internal int doneFrame = Time.frameCount + 1;

        public bool isDone { get { return Time.frameCount >= doneFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and
    /// what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object waitingFor;
        private int yieldFrame;
        private float resumeTime;
        private bool endOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop() { done = true; }

        internal bool WaitsForEndOfFrame { get { return !done && endOfFrame; } }

        /// <summary>Whether what it waits for has come, in the frame's coroutine pass.</summary>
        internal bool Ready()
        {
            if (done || endOfFrame || Time.frameCount <= yieldFrame) return false;
            if (waitingFor == null) return true;
            if (waitingFor is WaitForSeconds) return Time.time >= resumeTime;
            Coroutine inner = waitingFor as Coroutine;
            if (inner != null) return inner.done;
            AsyncOperation op = waitingFor as AsyncOperation;
            if (op != null) return op.isDone;
            CustomYieldInstruction custom = waitingFor as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            return true;
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Step()
        {
            endOfFrame = false;
            while (!done)
            {
                if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        ResumeWaiters();
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null) resumeTime = Time.time + wait.seconds;
                if (current is WaitForEndOfFrame)
                {
                    endOfFrame = true;
                    // Yielded in the end-of-frame pass: the end of the next frame.
                    yieldFrame = EngineDriver.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                return;
            }
        }

        // A coroutine that yielded this one goes on as soon as it ends, in the same frame.
        private void ResumeWaiters()
        {
            foreach (Coroutine c in EngineDriver.coroutines.ToArray())
            {
                if (!c.done && ReferenceEquals(c.waitingFor, this) && Time.frameCount > c.yieldFrame) c.Step();
            }
        }

        internal bool ReadyAtEndOfFrame() { return WaitsForEndOfFrame && Time.frameCount >= yieldFrame; }
    }
}
