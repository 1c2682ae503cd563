// Part of the Unity engine stand-in: coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal bool running;
        internal int resumeFrame;
        internal double resumeTime = -1;
        internal Coroutine waitingFor;
        internal List<Coroutine> waiters;

        internal Coroutine()
        {
        }

        internal static Coroutine Finished()
        {
            return new Coroutine { finished = true };
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.isDestroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                // Unity logs the same error and returns null here; this stub returns a coroutine
                // that has already finished, so a coroutine that yields it goes on at once.
                return Coroutine.Finished();
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            all.Add(c);
            owner.coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            if (c.finished || c.running)
                return;
            c.running = true;
            try
            {
                while (true)
                {
                    if (c.stack.Count == 0)
                    {
                        Finish(c, true);
                        return;
                    }
                    IEnumerator top = c.stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Finish(c, false);
                        return;
                    }
                    if (c.finished)
                        return;
                    if (!moved)
                    {
                        c.stack.Pop();
                        continue;
                    }
                    object y = top.Current;
                    if (y is WaitForSeconds w)
                    {
                        c.resumeFrame = Time.frames + 1;
                        c.resumeTime = Time.timeExact + w.seconds;
                        return;
                    }
                    if (y is Coroutine other)
                    {
                        if (other.finished)
                            continue;
                        c.waitingFor = other;
                        if (other.waiters == null)
                            other.waiters = new List<Coroutine>();
                        other.waiters.Add(c);
                        return;
                    }
                    if (y is IEnumerator nested)
                    {
                        c.stack.Push(nested);
                        continue;
                    }
                    // null and anything else: wait one frame
                    c.resumeFrame = Time.frames + 1;
                    // Unity holds some instructions for longer, such as an AsyncOperation until it
                    // completes, but here they all resume on the next frame.
                    return;
                }
            }
            finally
            {
                c.running = false;
            }
        }

        // A coroutine that ends resumes the ones waiting on it at once; a stopped one leaves them waiting, as in Unity.
        static void Finish(Coroutine c, bool resumeWaiters)
        {
            if (c.finished)
                return;
            c.finished = true;
            c.stack.Clear();
            all.Remove(c);
            if (c.owner != null)
                c.owner.coroutines.Remove(c);
            List<Coroutine> ws = c.waiters;
            c.waiters = null;
            if (ws == null || !resumeWaiters)
                return;
            foreach (Coroutine w in ws)
            {
                if (w.finished || w.waitingFor != c)
                    continue;
                w.waitingFor = null;
                Step(w);
            }
        }

        public static void Stop(Coroutine c)
        {
            Finish(c, false);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in owner.coroutines.ToArray())
                Finish(c, false);
        }

        public static void Clear()
        {
            foreach (Coroutine c in all)
                c.finished = true;
            all.Clear();
        }

        /// <summary>Resumes every coroutine whose wait is over (run once a frame after Update).</summary>
        public static void Run()
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.finished || c.running || c.waitingFor != null)
                    continue;
                if (Time.frames < c.resumeFrame)
                    continue;
                if (c.resumeTime >= 0 && Time.timeExact + EngineLoop.TimeEpsilon < c.resumeTime)
                    continue;
                c.resumeTime = -1;
                Step(c);
            }
        }
    }
}
