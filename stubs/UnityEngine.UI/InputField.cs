// Stand-in for Unity's UnityEngine.UI.InputField (no caret or key handling): text with onValueChanged
// when it changes; selecting the field (a click) focuses it, deselecting or DeactivateInputField ends
// the edit and invokes onEndEdit with the text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private bool m_AllowInput;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        public string text { get { return m_Text; } set { SetText(value, true); } }

        public bool isFocused { get { return m_AllowInput; } }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        protected virtual void SetText(string value, bool sendCallback)
        {
            value ??= string.Empty;
            if (m_Text == value) return;
            m_Text = value;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        public void ActivateInputField()
        {
            // Focuses at once, so isFocused is true right after the call, whereas Unity's
            // InputField only sets a flag and enables input in its next LateUpdate.
            if (IsActive() && IsInteractable()) m_AllowInput = true;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }

        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
    }
}
