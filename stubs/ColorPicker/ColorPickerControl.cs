// Stand-in for UnityEngine.UI.Extensions.ColorPicker.ColorPickerControl (Unity UI Extensions, with
// this project's OnInteractionChange), no drawing: the current colour, onValueChanged when it changes,
// and Pick(colour) for the host, which acts like a user's pick with the picker.
using System;
using UniRx;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions.ColorPicker
{
    [Serializable] public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPickerControl : MonoBehaviour
    {
        public ColorChangedEvent onValueChanged = new ColorChangedEvent();

        private readonly Subject<bool> interactionChange = new Subject<bool>();
        private Color currentColor = Color.white;

        // true while the user works the picker, false when done
        public IObservable<bool> OnInteractionChange { get { return interactionChange; } }

        // Stand-in only: a pick by the user (interaction on, the colour, interaction off).
        public void Pick(Color c)
        {
            interactionChange.OnNext(true);
            currentColor = c;
            onValueChanged.Invoke(c);
            interactionChange.OnNext(false);
        }
    }
}
