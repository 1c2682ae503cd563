// Part of the Unity engine stand-in: Object, the base of everything the engine owns.
namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;

        int instanceId;
        string objectName = "";
        // Set when the object is actually destroyed (end of frame); it then compares equal to null.
        internal bool isDestroyed;

        public Object()
        {
            instanceId = ++nextInstanceId;
        }

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return objectName; }
        internal virtual void SetObjectName(string value) { objectName = value; }

        public int GetInstanceID() { return instanceId; }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, true);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            copy.isDestroyed = false;
            copy.objectName = objectName + "(Clone)";
            return copy;
        }

        // ---- Destroy ----

        /// <summary>Carried out at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            EngineLoop.ScheduleDestroy(obj);
        }

        /// <summary>
        /// The body is empty in this stub, so the call has no effect; in Unity it keeps the
        /// target's root GameObject alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // ---- null semantics as in Unity ----

        static bool IsAlive(Object o)
        {
            return !o.isDestroyed;
        }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
                return true;
            if (rhsNull)
                return !IsAlive(lhs);
            if (lhsNull)
                return !IsAlive(rhs);
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
                return false;
            return CompareBaseObjects(this, o);
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
