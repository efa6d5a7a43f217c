using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    /// <summary>
    /// The scene's input module; gives others the pointer data (e.g. what the mouse is over).
    /// </summary>
    public class ExtendedStandaloneInputModule : StandaloneInputModule
    {
        private static ExtendedStandaloneInputModule current;

        /// <summary>
        /// Pointer data of the given pointer id (-1 is the left mouse button) of the module in the
        /// scene.
        /// </summary>
        public static PointerEventData GetPointerEventData(int pointerId = -1)
        {
            // looked up again after a scene change destroyed the last one
            if (current == null)
            {
                current = FindObjectOfType<ExtendedStandaloneInputModule>();
            }

            return current.GetLastPointerEventData(pointerId);
        }
    }
}
