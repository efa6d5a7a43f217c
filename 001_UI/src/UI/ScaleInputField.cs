/*
 * Hands every value emitted by its DecimalInputField's DecimalValue stream to the UI controller's
 * TurnOffUserInputScale, subscribing once in Awake.
 */
using Box;
using System;
using Plugins.GalreVik.UI.InputFields;
using UniRx;
using UnityEngine;

namespace UI
{
    [RequireComponent(typeof(DecimalInputField))]
    [DisallowMultipleComponent]
    public class ScaleInputField : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<DecimalInputField>().DecimalValue.Subscribe(scale => ManagerClass.Instance.UIC.TurnOffUserInputScale(scale));
        }
    }
}
