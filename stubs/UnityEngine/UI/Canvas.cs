// Part of the Unity engine stand-in: the canvas at the root of a UI (no rendering).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
