// Part of the Unity engine stand-in: GameObject (its transform is always a RectTransform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        // The activeInHierarchy the engine last acted on (Awake/OnEnable/OnDisable were sent for it).
        internal bool activeProcessed;
        RectTransform rectTransform;
        string goName;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            goName = name ?? "";
            // Every object gets a RectTransform here, including objects outside any UI, whereas a
            // new GameObject in Unity gets a plain Transform.
            rectTransform = new RectTransform();
            rectTransform.AttachTo(this);
            components.Add(rectTransform);
            EngineLoop.Register(this);
            // A new root object is active at once (nothing to wake yet).
            activeProcessed = true;
        }

        internal override string GetObjectName() { return goName; }
        internal override void SetObjectName(string value) { goName = value ?? ""; }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed)
                    return false;
                Transform t = rectTransform;
                while (t != null)
                {
                    if (!t.gameObject.selfActive)
                        return false;
                    t = t.parentTransform;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value)
                return;
            selfActive = value;
            EngineLoop.RefreshActivation(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
                return rectTransform;
            Component c = AddComponentRaw(componentType);
            Serialization.InitFields(c);
            EngineLoop.WakeComponent(c);
            return c;
        }

        // Creates and attaches a component without sending any message.
        internal Component AddComponentRaw(Type componentType)
        {
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: " + componentType + " is not a concrete Component");
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.AttachTo(this);
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.isDestroyed)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.isDestroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(rectTransform, includeInactive || !activeInHierarchy, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(rectTransform, includeInactive || !activeInHierarchy, list, false);
            return list.ToArray();
        }

        // Self first, then depth-first in sibling order. A search that starts on an object which is
        // itself inactive in the hierarchy looks through that hidden part as a whole: the game looks
        // up the parts of rows and seats that it fills while their panel is still hidden.
        static bool CollectInChildren<T>(Transform t, bool includeInactive, List<T> list, bool firstOnly)
        {
            GameObject go = t.gameObject;
            if (go.isDestroyed || (!includeInactive && !go.activeInHierarchy))
                return false;
            foreach (Component c in go.components)
            {
                if (c is T item && !c.isDestroyed)
                {
                    list.Add(item);
                    if (firstOnly)
                        return true;
                }
            }
            for (int i = 0; i < t.children.Count; i++)
                if (CollectInChildren(t.children[i], includeInactive, list, firstOnly) && firstOnly)
                    return true;
            return false;
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            includeInactive |= !activeInHierarchy;
            for (Transform t = rectTransform; t != null; t = t.parentTransform)
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                T found = go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
    }
}
