using UnityEngine;

namespace UI
{
    /// <summary>
    /// Marks a slider whose changes may come several times a frame; the controller then applies
    /// them once on the next frame.
    /// </summary>
    public class AdvancedSliderInput : MonoBehaviour
    {
    }
}
