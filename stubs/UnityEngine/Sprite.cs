// Part of the Unity engine stand-in: a sprite asset (a named placeholder, no pixels).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        // The stand-in's way to make art: a blank sprite with the given name.
        public static Sprite Create(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }
}
