// Part of the Unity engine stand-in: the event system (the console stands in for its input module).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
