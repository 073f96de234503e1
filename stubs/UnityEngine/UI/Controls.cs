// Stand-in for the Unity engine's UI controls, Selectable and Button (not Unity's code): a button holds its
// onClick event and whether it can be used; clicks come from the host (as from the event system).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }
}
