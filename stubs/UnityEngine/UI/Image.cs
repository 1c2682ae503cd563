// Part of the Unity engine stand-in: a UI image (no rendering; it keeps its sprites).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        Sprite m_Sprite;

        [SerializeField]
        Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // As in Unity, the getter gives the sprite shown: the override sprite if set, otherwise the sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }
    }
}
