// Part of the Unity engine stand-in: which fields Unity's serializer sees, and the empty instances it makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        public const int MaxDepth = 10;

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        /// <summary>
        /// The serialized fields of a type, base class first, in declaration order: public or [SerializeField]
        /// fields of serializable types (the engine's own components mark their state [SerializeField] too).
        /// </summary>
        public static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                    return cached;
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    chain.Insert(0, t);
                List<FieldInfo> fields = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    if (IsCoreBase(t))
                        continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                            continue;
                        // Auto-property backing fields are always skipped here, even when marked
                        // [field: SerializeField]; Unity does serialize a backing field that
                        // carries that attribute.
                        if (f.IsDefined(typeof(CompilerGeneratedAttribute), false))
                            continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                            continue;
                        if (!IsSerializableType(f.FieldType, true))
                            continue;
                        fields.Add(f);
                    }
                }
                FieldInfo[] result = fields.ToArray();
                fieldCache[type] = result;
                return result;
            }
        }

        public static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (allowCollection)
            {
                Type element = CollectionElement(t);
                if (element != null)
                    return IsSerializableType(element, false);
            }
            if (t.IsValueType)
                return t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t);
            return IsSerializableClass(t);
        }

        public static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t) && !t.IsArray
                && !t.ContainsGenericParameters;
        }

        static bool IsSystemType(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n == "netstandard" || n == "mscorlib";
        }

        /// <summary>T for T[] (one dimension) and List&lt;T&gt;, otherwise null.</summary>
        public static Type CollectionElement(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
                return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return t.GetGenericArguments()[0];
            return null;
        }

        public static object CreateInstance(Type t)
        {
            if (t.IsValueType)
                return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
                return ctor.Invoke(null);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        public static object EmptyCollection(Type t)
        {
            Type element = CollectionElement(t);
            if (t.IsArray)
                return Array.CreateInstance(element, 0);
            return Activator.CreateInstance(t);
        }

        /// <summary>Null List/array/[Serializable] class fields become empty instances, as Unity's serializer leaves them.</summary>
        public static void InitFields(object obj)
        {
            InitFields(obj, 0);
        }

        static void InitFields(object obj, int depth)
        {
            if (obj == null || depth > MaxDepth)
                return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft) || ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft.IsValueType)
                    continue;
                object value = f.GetValue(obj);
                if (CollectionElement(ft) != null)
                {
                    if (value == null)
                        f.SetValue(obj, EmptyCollection(ft));
                }
                else if (IsSerializableClass(ft))
                {
                    if (value == null)
                    {
                        if (depth + 1 > MaxDepth)
                            continue;
                        value = CreateInstance(ft);
                        f.SetValue(obj, value);
                    }
                    InitFields(value, depth + 1);
                }
            }
        }
    }

    /// <summary>Object.Instantiate: copies a hierarchy and its components' serialized fields.</summary>
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool keepWorldPose)
        {
            if ((object)original == null || original.isDestroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            // Objects that belong to no GameObject are copied with MemberwiseClone, so every field
            // is copied, serialized or not, and a List or other reference held in a field is
            // shared with the original; Unity copies such objects through its serializer, so the
            // clone gets its own collections and only serialized fields are carried over.
            if (sourceGo == null)
                return original.CloneShallow();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sourceComponents = new List<Component>();
            GameObject copy = CopyTree(sourceGo.transform, map, sourceComponents);
            copy.name = sourceGo.name + "(Clone)";

            foreach (Component src in sourceComponents)
                CopyFields(src, map[src], map, 0);

            Transform ct = copy.transform;
            Transform st = sourceGo.transform;
            if (parent != null)
            {
                ct.AttachRaw(parent);
            }
            else if (keepWorldPose)
            {
                ct.localPosition = st.position;
                ct.localRotation = st.rotation;
            }

            // The copy wakes only now, with all its fields in place.
            copy.activeProcessed = false;
            EngineLoop.RefreshActivation(copy);
            return map[original];
        }

        static GameObject CopyTree(Transform source, Dictionary<Object, Object> map, List<Component> sourceComponents)
        {
            GameObject sgo = source.gameObject;
            GameObject go = new GameObject(sgo.name, true);
            go.activeProcessed = false;
            go.selfActive = sgo.selfActive;
            map[sgo] = go;
            RectTransform rt = (RectTransform)go.transform;
            rt.CopyLocalFrom(source);
            rt.CopyRectFrom((RectTransform)source);
            map[source] = rt;
            foreach (Component c in sgo.components)
            {
                if (c is Transform || c.isDestroyed)
                    continue;
                Component cc = go.AddComponentRaw(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)cc).SetEnabledRaw(b.enabled);
                map[c] = cc;
                sourceComponents.Add(c);
            }
            foreach (Transform child in source.children)
            {
                if (child.gameObject.isDestroyed)
                    continue;
                GameObject cgo = CopyTree(child, map, sourceComponents);
                cgo.transform.AttachRaw(rt);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                if ((object)o != null && map.TryGetValue(o, out Object mapped))
                    return mapped;
                return value;
            }
            // A value-type field is returned as it is, so a [Serializable] struct is copied as one
            // value: a List or class instance inside it stays shared with the original, and an
            // Object reference inside it is not remapped to the copy; Unity's clone goes through
            // serialization, which gives the struct its own collections and remaps those
            // references.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType)
                return value;
            Type element = Serialization.CollectionElement(type);
            if (element != null)
            {
                if (value == null)
                    return Serialization.EmptyCollection(type);
                IList src = (IList)value;
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(element, src.Count);
                    for (int i = 0; i < src.Count; i++)
                        arr.SetValue(CopyValue(src[i], element, map, depth + 1), i);
                    return arr;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in src)
                    list.Add(CopyValue(item, element, map, depth + 1));
                return list;
            }
            if (Serialization.IsSerializableClass(type))
            {
                if (depth >= Serialization.MaxDepth)
                    return null;
                // The copy takes the value's runtime type, so a derived instance in a field of a
                // base class type stays derived; Unity serializes such a field by its declared
                // type, so its clone holds an instance of that type with only that type's fields.
                object copy = Serialization.CreateInstance(value == null ? type : value.GetType());
                if (value != null)
                    CopyFields(value, copy, map, depth + 1);
                else
                    Serialization.InitFields(copy);
                return copy;
            }
            return value;
        }
    }
}
