// Stand-in for the Unity engine's UI controls, Selectable and Button (not Unity's code): a button holds its
// onClick event and whether it can be used; clicks come from the host (as from the event system).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }

        /// <summary>interactable, and no enabled CanvasGroup above (up to one ignoring its parents) forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            foreach (var group in GetComponentsInParent<CanvasGroup>())
            {
                if (!group.enabled)
                {
                    continue;
                }
                if (!group.interactable)
                {
                    return false;
                }
                if (group.ignoreParentGroups)
                {
                    break;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }
}
