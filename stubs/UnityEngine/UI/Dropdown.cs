// Part of the Unity engine stand-in: a UI dropdown (its list never opens; the console selects by index).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        RectTransform m_Template;

        [SerializeField]
        int m_Value;

        [SerializeField]
        List<OptionData> m_Options = new List<OptionData>();

        [SerializeField]
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        // The popup list's template; as in Unity, it is hidden when the dropdown wakes.
        public RectTransform template
        {
            get { return m_Template; }
            set { m_Template = value; }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // As Unity: a new value is clamped to the options and raises onValueChanged; setting the current value,
        // or any value while there are no options, does nothing.
        public int value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(int input)
        {
            if (input == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            m_OnValueChanged.Invoke(m_Value);
        }

        void Awake()
        {
            if (m_Template != null) m_Template.gameObject.SetActive(false);
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options) this.options.Add(new OptionData(option));
        }
    }
}
