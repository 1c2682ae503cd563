// Part of the Unity engine stand-in: a UI text field (the console types into it).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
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
        Text m_TextComponent;

        [SerializeField]
        Graphic m_Placeholder;

        [SerializeField]
        int m_CharacterLimit;

        [SerializeField]
        string m_Text = string.Empty;

        [SerializeField]
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [SerializeField]
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        // The Text that shows the value, and the graphic shown while the value is empty (both optional).
        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; UpdateLabel(); }
        }

        // 0 means no limit.
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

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

        // As Unity: a new text (cut to characterLimit) raises onValueChanged; setting the same text does nothing.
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
            m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        void OnEnable()
        {
            UpdateLabel();
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
    }
}
