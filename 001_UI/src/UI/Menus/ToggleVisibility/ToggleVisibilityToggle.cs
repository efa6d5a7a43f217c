/*
 * Subscribes once in Awake to its Toggle's value changes and hands each new on or off state to
 * OnValueChanged.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Menus.ToggleVisibility
{
    [RequireComponent(typeof(Toggle))]
    [DisallowMultipleComponent]
    public class ToggleVisibilityToggle : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<Toggle>().OnValueChangedAsObservable().Subscribe(OnValueChanged);
        }

        void OnValueChanged(bool isOn)
        {

        }
    }
}
