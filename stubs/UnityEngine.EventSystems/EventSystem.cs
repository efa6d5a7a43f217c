// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (no input polling): the current event
// system (the first enabled one) and the selected object with select/deselect events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;
        private bool selecting;

        /// <summary>
        /// Read-only here; in Unity, current also has a setter that moves the given event system to
        /// the front of the list.
        /// </summary>
        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            if (selected == this.selected) return;
            selecting = true;
            try
            {
                ExecuteEvents.Execute<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer));
                this.selected = selected;
                ExecuteEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally { selecting = false; }
        }

        protected override void OnEnable() { base.OnEnable(); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }
    }
}
