using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    /// <summary>
    /// Drops the selection of this element when the mouse leaves it, so a clicked button or field
    /// does not stay focused (and keep key input) once the user works in the drawing area again.
    /// </summary>
    public class UnfocusOnMouseExit : MonoBehaviour, IPointerExitHandler
    {
        public void OnPointerExit(PointerEventData eventData)
        {
            var eventSystem = EventSystem.current;
            // only our own selection is dropped, another element keeps its focus
            if (eventSystem != null && eventSystem.currentSelectedGameObject == gameObject)
            {
                eventSystem.SetSelectedGameObject(null);
            }
        }
    }
}
