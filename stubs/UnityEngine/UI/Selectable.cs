// Part of the Unity engine stand-in: the base class of the UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        bool m_Interactable = true;

        [SerializeField]
        Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Unity's editor sets the target graphic to the Graphic on the same object when the control is added;
        // scenes built in code don't, so an unset target graphic falls back to that Graphic.
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        // As Unity: interactable, and no enabled CanvasGroup above (up to one that ignores its parents)
        // turns interaction off.
        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllowInteraction(transform);
        }

        static bool GroupsAllowInteraction(Transform t)
        {
            while (t != null)
            {
                CanvasGroup[] groups = t.GetComponents<CanvasGroup>();
                bool ignoreParents = false;
                foreach (CanvasGroup group in groups)
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) ignoreParents = true;
                }
                if (ignoreParents) break;
                t = t.parent;
            }
            return true;
        }
    }
}
