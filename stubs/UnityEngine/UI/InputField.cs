// Part of the Unity engine stand-in: a UI text field (the console types into it).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps text and raises onValueChanged on changes; unlike Unity, which raises onEndEdit when
    /// editing ends, nothing in this stub raises it.
    /// </summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        string m_Text = string.Empty;

        [SerializeField]
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [SerializeField]
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        // As Unity: a new text raises onValueChanged; setting the same text does nothing.
        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            if (value == null) value = string.Empty;
            value = value.Replace("\0", string.Empty);
            m_Text = value;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
    }
}
