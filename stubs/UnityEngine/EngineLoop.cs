// Part of the Unity engine stand-in: the frame loop, the object registry and the messages (Awake, Start, Update, ...).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Game-time comparisons (WaitForSeconds, Invoke) allow for float steps adding up slightly short.
        internal const double TimeEpsilon = 1e-5;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        public static event Action OnReset;
        public static event Action BeforeFrame;

        public static bool QuitRequested { get { return Application.quitRequested; } }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static GameObject[] LiveObjects()
        {
            return objects.ToArray();
        }

        /// <summary>Live root GameObjects (active or not) in creation order.</summary>
        public static GameObject[] RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.isDestroyed && go.transform.parentTransform == null)
                    roots.Add(go);
            return roots.ToArray();
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (methodCache.TryGetValue(key, out MethodInfo cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            methodCache[key] = found;
            return found;
        }

        internal static void Call(Behaviour b, MethodInfo m)
        {
            try
            {
                object result = m.Invoke(b, null);
                // Unity runs Start as a coroutine when it returns IEnumerator, but not Awake,
                // OnEnable or Update; here any message that returns one is started as a coroutine,
                // Update anew on each frame.
                if (result is IEnumerator routine && b is MonoBehaviour mb && !mb.isDestroyed)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static void Send(Behaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m != null)
                Call(b, m);
        }

        static void CollectTree(Transform t, List<GameObject> list)
        {
            if (t.gameObject.isDestroyed)
                return;
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray())
                CollectTree(c, list);
        }

        // Sends Awake/OnEnable or OnDisable to the objects of the subtree whose activeInHierarchy changed.
        internal static void RefreshActivation(GameObject root)
        {
            if (root == null || root.isDestroyed)
                return;
            List<GameObject> list = new List<GameObject>();
            CollectTree(root.transform, list);
            foreach (GameObject go in list)
            {
                if (go.isDestroyed)
                    continue;
                bool active = go.activeInHierarchy;
                if (active == go.activeProcessed)
                    continue;
                go.activeProcessed = active;
                if (active)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (!(c is Behaviour b) || b.isDestroyed || !go.activeProcessed || !go.activeInHierarchy)
                            continue;
                        WakeBehaviour(b);
                    }
                }
                else
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Behaviour b && b.enabledSent && !b.isDestroyed)
                        {
                            b.enabledSent = false;
                            Send(b, "OnDisable");
                        }
                    }
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb)
                            Coroutines.StopAll(mb);
                }
            }
        }

        static void WakeBehaviour(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enabledSent && !b.isDestroyed && b.gameObject.activeProcessed && b.gameObject.activeInHierarchy)
            {
                b.enabledSent = true;
                Send(b, "OnEnable");
            }
        }

        // AddComponent: wakes the new component if its object is already active.
        internal static void WakeComponent(Component c)
        {
            GameObject go = c.gameObject;
            if (c is Behaviour b && go.activeProcessed && go.activeInHierarchy)
                WakeBehaviour(b);
        }

        // Behaviour.enabled changed.
        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.isDestroyed || b.gameObject == null)
                return;
            GameObject go = b.gameObject;
            if (!go.activeProcessed || !go.activeInHierarchy || !b.awoken)
                return;
            if (b.enabled && !b.enabledSent)
            {
                b.enabledSent = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.enabledSent)
            {
                b.enabledSent = false;
                Send(b, "OnDisable");
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.isDestroyed)
                return;
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c)
                DestroyComponent(c);
            else
                obj.isDestroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            CollectTree(root.transform, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.enabledSent && !b.isDestroyed)
                    {
                        b.enabledSent = false;
                        Send(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in list)
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.awoken && !b.isDestroyed)
                        Send(b, "OnDestroy");
            foreach (GameObject go in list)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                    }
                    c.isDestroyed = true;
                }
                go.isDestroyed = true;
                go.activeProcessed = false;
                objects.Remove(go);
            }
            root.transform.DetachRaw();
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enabledSent)
                {
                    b.enabledSent = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken && !b.isDestroyed)
                    Send(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            c.isDestroyed = true;
            if (c.gameObject != null)
                c.gameObject.components.Remove(c);
        }

        static void ProcessDestroys()
        {
            int guard = 0;
            while (pendingDestroy.Count > 0 && guard++ < 100)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
        }

        // ---- the frame ----

        public static void Reset(string dataFolder)
        {
            // Destroy everything at once (OnDisable/OnDestroy are sent, as when a scene unloads).
            int guard = 0;
            while (objects.Count > 0 && guard++ < 10)
            {
                foreach (GameObject root in RootObjects())
                    DestroyNow(root);
                foreach (GameObject go in objects.ToArray())
                {
                    go.isDestroyed = true;
                    foreach (Component c in go.components)
                        c.isDestroyed = true;
                }
                objects.Clear();
            }
            objects.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
            Random.Reset();
            if (dataFolder != null)
            {
                Directory.CreateDirectory(dataFolder);
                Application.dataPath = Path.GetFullPath(dataFolder);
                PlayerPrefs.Load(Path.Combine(Application.dataPath, "playerprefs.json"));
            }
            OnReset?.Invoke();
        }

        /// <summary>One frame: time, BeforeFrame, input, Start, Update, coroutines and Invokes, then end-of-frame Destroy.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frames++;
            Time.delta = deltaTime;
            Time.timeExact += deltaTime;

            try
            {
                BeforeFrame?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Input.BeginFrame();

            // Unity also sends FixedUpdate, LateUpdate and OnGUI in its frame; none of them is
            // sent here, so code in those methods never runs.
            RunStarts();
            RunUpdates();
            Coroutines.Run();
            Invokes.Run();
            ProcessDestroys();
        }

        static void RunStarts()
        {
            // Start may create objects whose Start is also due before their first Update.
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.isDestroyed || !go.activeProcessed)
                        continue;
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Behaviour b && b.enabledSent && !b.started && !b.isDestroyed && go.activeInHierarchy)
                        {
                            b.started = true;
                            any = true;
                            Send(b, "Start");
                        }
                    }
                }
                if (!any)
                    break;
            }
        }

        static void RunUpdates()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.isDestroyed || !go.activeProcessed)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.enabledSent && b.started && !b.isDestroyed && go.activeInHierarchy)
                    {
                        MethodInfo m = FindMethod(b.GetType(), "Update");
                        if (m != null)
                            Call(b, m);
                    }
                }
            }
        }

        /// <summary>Runs frames of `step` game time until `seconds` of game time have passed (no sleeping).</summary>
        public static void Advance(float seconds, float step = 0.02f)
        {
            if (step <= 0f)
                throw new ArgumentOutOfRangeException(nameof(step));
            double remaining = seconds;
            while (remaining > 1e-6)
            {
                float dt = remaining >= step ? step : (float)remaining;
                Frame(dt);
                remaining -= dt;
            }
        }

        /// <summary>The host's real-time loop, about 60 frames a second, with the console on stdin.</summary>
        public static void Run()
        {
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            Thread reader = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                        lines.Enqueue(line);
                }
                catch (Exception)
                {
                }
            });
            reader.IsBackground = true;
            reader.Name = "stdin";
            reader.Start();

            const double frameTime = 1.0 / 60.0;
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            double last = clock.Elapsed.TotalSeconds;
            double holdUntil = 0;
            while (!Application.quitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                while (!Application.quitRequested && now >= holdUntil && lines.TryDequeue(out string line))
                {
                    string cmd = line.Trim();
                    if (cmd.Length == 0)
                        continue;
                    if (cmd == "quit")
                    {
                        Application.Quit();
                        break;
                    }
                    if (cmd == "wait" || cmd.StartsWith("wait "))
                    {
                        if (double.TryParse(cmd.Substring(4).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double s))
                            holdUntil = now + Math.Max(0, s);
                        else
                            WriteOut("error: wait needs a number of seconds");
                        continue;
                    }
                    string output;
                    try
                    {
                        output = DevConsole.Execute(cmd);
                    }
                    catch (Exception e)
                    {
                        output = "error: " + e.Message;
                        Debug.LogException(e);
                    }
                    WriteOut(output);
                    break; // one input a frame, as a player gives it: what it opens wakes before the next
                }
                if (Application.quitRequested)
                    break;

                // Unity caps deltaTime at Time.maximumDeltaTime, a third of a second by default;
                // this loop caps each frame's step at 0.1 s, so after a stall game time falls
                // behind real time.
                double dt = Math.Min(now - last, 0.1);
                last = now;
                Frame((float)Math.Max(dt, 0.0));

                double sleep = frameTime - (clock.Elapsed.TotalSeconds - now);
                if (sleep > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
            Console.Out.Flush();
        }

        static void WriteOut(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            Console.Out.Write(text.EndsWith("\n") ? text : text + "\n");
            Console.Out.Flush();
        }
    }
}
