// Part of the Unity engine stand-in: MonoBehaviour (coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // ---- coroutines ----

        /// <summary>Runs the body at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new ArgumentNullException(nameof(routine));
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return Coroutine.Finished();
            }
            IEnumerator routine = m.Invoke(this, value == null ? null : new object[] { value }) as IEnumerator;
            if (routine == null)
                return Coroutine.Finished();
            return Coroutines.Start(this, routine, methodName);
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

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.methodName == methodName)
                    Coroutines.Stop(c);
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

        public bool IsInvoking()
        {
            return Invokes.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Invokes.IsInvoking(this, methodName);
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

        public static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Entry e in entries)
                if (!e.cancelled && ReferenceEquals(e.owner, owner) && (name == null || e.name == name))
                    return true;
            return false;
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
                if (e.repeat > 0f)
                    e.time += e.repeat;
                else
                    e.cancelled = true;
                MethodInfo m = EngineLoop.FindMethod(e.owner.GetType(), e.name, 0);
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
