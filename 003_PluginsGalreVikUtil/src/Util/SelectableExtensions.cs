using UnityEngine.UI;

namespace Plugins.GalreVik.Util
{
    /// <summary>
    /// Sets a UI element's value from code without calling its onValueChanged, so showing a value
    /// does not edit the item it came from.
    /// </summary>
    public static class SelectableExtensions
    {
        public static void SetValue(this Slider slider, float value)
        {
            slider.SetValueWithoutNotify(value);
        }

        public static void SetValue(this Toggle toggle, bool isOn)
        {
            toggle.SetIsOnWithoutNotify(isOn);
        }
    }
}
