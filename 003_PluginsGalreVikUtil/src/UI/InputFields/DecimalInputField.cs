using Plugins.GalreVik.Util.Parser;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Plugins.GalreVik.UI.InputFields
{
    /// <summary>
    /// An input field for a decimal number: DecimalValue follows every number typed ('.' or ','),
    /// other text (empty, "-", letters) leaves the last number.
    /// </summary>
    [RequireComponent(typeof(InputField))]
    [DisallowMultipleComponent]
    public class DecimalInputField : MonoBehaviour
    {
        public ReactiveProperty<float> DecimalValue = new ReactiveProperty<float>();

        /// <summary>
        /// Value at the start when the field's text is no number.
        /// </summary>
        [SerializeField] private float defaultValue;

        private InputField inputField;

        private void Awake()
        {
            inputField = GetComponent<InputField>();
            DecimalValue.Value = Parse.TryParse(inputField.text, out var value) ? value : defaultValue;

            inputField.onValueChanged.AsObservable().Subscribe(OnTextChanged).AddTo(this);
        }

        /// <summary>
        /// Shows text in the field and takes its number, e.g. a value measured by the program.
        /// </summary>
        public void UpdateValue(string text)
        {
            if (inputField == null)
            {
                inputField = GetComponent<InputField>();
            }

            inputField.SetTextWithoutNotify(text);
            OnTextChanged(text);
        }

        private void OnTextChanged(string text)
        {
            if (Parse.TryParse(text, out var value))
            {
                DecimalValue.Value = value;
            }
        }
    }
}
