// Part of the Unity engine stand-in: UnityAction and UnityEvent (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized in Unity: a copy made by Instantiate starts without them.
        [NonSerialized]
        List<Delegate> m_Calls;

        List<Delegate> calls
        {
            get
            {
                if (m_Calls == null) m_Calls = new List<Delegate>();
                return m_Calls;
            }
        }

        protected void AddCall(Delegate call)
        {
            if (call == null) return;
            calls.Add(call);
        }

        // The listeners to call now: a copy, so listeners may add or remove listeners while the event runs.
        // A listener whose target is a destroyed UnityEngine.Object is skipped, as in Unity.
        protected List<Delegate> PrepareInvoke()
        {
            List<Delegate> result = new List<Delegate>(calls.Count);
            foreach (Delegate call in calls) result.Add(call);
            return result;
        }

        protected static bool AllowInvoke(Delegate call)
        {
            object target = call.Target;
            if (target == null) return true;
            Object unityObject = target as Object;
            if (!ReferenceEquals(unityObject, null)) return unityObject != null;
            return true;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke())
            {
                if (AllowInvoke(call)) ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke())
            {
                if (AllowInvoke(call)) ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
