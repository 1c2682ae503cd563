// Part of the Unity engine stand-in: MonoBehaviour (coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no string forms of StartCoroutine or StopCoroutine and no IsInvoking, all of
    /// which Unity's MonoBehaviour has.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // ---- coroutines ----

        /// <summary>Runs the body at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new ArgumentNullException(nameof(routine));
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return;
            foreach (Coroutine c in coroutines.ToArray())
                if (ReferenceEquals(c.routine, routine))
                    Coroutines.Stop(c);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null || routine.owner != this)
                return;
            Coroutines.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }
    }

    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public float repeat;
            public bool cancelled;
        }

        static readonly List<Entry> entries = new List<Entry>();

        public static void Add(MonoBehaviour owner, string name, float delay, float repeat)
        {
            entries.Add(new Entry { owner = owner, name = name, time = Time.timeExact + delay, repeat = repeat });
        }

        public static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in entries)
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name))
                    e.cancelled = true;
            entries.RemoveAll(e => e.cancelled);
        }

        public static void Clear()
        {
            entries.Clear();
        }

        public static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.cancelled || e.owner.isDestroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.time > Time.timeExact + EngineLoop.TimeEpsilon)
                    continue;
                // A repeat rate of zero or less makes InvokeRepeating run only once here, whereas
                // Unity rejects such a rate with an exception.
                if (e.repeat > 0f)
                    e.time += e.repeat;
                else
                    e.cancelled = true;
                MethodInfo m = EngineLoop.FindMethod(e.owner.GetType(), e.name);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    continue;
                }
                EngineLoop.Call(e.owner, m);
            }
            entries.RemoveAll(e => e.cancelled);
        }
    }
}
