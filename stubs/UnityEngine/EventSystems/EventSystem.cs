// Part of the Unity engine stand-in: the event system (the console stands in for its input module).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        // Null once the current event system is destroyed.
        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        void OnEnable()
        {
            if (s_Current == null) s_Current = this;
        }

        void OnDisable()
        {
            if (s_Current == this) s_Current = null;
        }
    }
}
