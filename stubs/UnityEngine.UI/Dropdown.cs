// Stand-in for Unity's UnityEngine.UI.Dropdown (no list popup): options, value clamped to them,
// onValueChanged when the value changes, captionText showing the chosen option's text.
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
            [SerializeField] private string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public int value { get { return m_Value; } set { Set(value, true); } }

        private void Set(int input, bool sendCallback)
        {
            if (m_Options.Count == 0) return;
            int v = input < 0 ? 0 : input >= m_Options.Count ? m_Options.Count - 1 : input;
            // Compares after clamping, so an out-of-range input that clamps to the current option
            // returns without a callback; Unity compares the raw input first, so setting 5 on
            // option 2 of three still invokes onValueChanged with 2.
            if (v == m_Value) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText == null) return;
            OptionData data = m_Options.Count > 0 && m_Value >= 0 ? m_Options[Math.Min(m_Value, m_Options.Count - 1)] : null;
            m_CaptionText.text = data?.text ?? "";
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }

        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        protected override void Start() { base.Start(); RefreshShownValue(); }
    }
}
