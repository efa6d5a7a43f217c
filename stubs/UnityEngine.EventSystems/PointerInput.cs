// Stand-in only (no Unity counterpart): the pointer driver the host and the tests use in place of
// Unity's raycasting input module. It moves the mouse, sends enter/exit as the pointer goes over an
// object (Unity's rules: every object from the target up to the common parent with the old one gets
// the event; hovered = the target and its parents) and clicks (down, selection, up, click).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        /// <summary>
        /// Unity sends no pointer events without an input module; these loose per-id data let Move,
        /// Enter and Click still dispatch them.
        /// </summary>
        private static readonly Dictionary<int, PointerEventData> loose = new Dictionary<int, PointerEventData>();
        private static readonly int[] ids = { -1, -2, -3 };

        // The pointer's data: the current event system's input module's, or loose ones without a module.
        internal static PointerEventData Data(int id)
        {
            EventSystem es = EventSystem.current;
            PointerInputModule module = es != null ? es.GetComponent<PointerInputModule>() : null;
            if (module != null) return module.Pointer(id);
            if (!loose.TryGetValue(id, out PointerEventData d)) loose[id] = d = NewData(id);
            return d;
        }

        internal static PointerEventData NewData(int id)
        {
            return new PointerEventData(EventSystem.current)
            {
                pointerId = id,
                button = id == -2 ? PointerEventData.InputButton.Right : id == -3 ? PointerEventData.InputButton.Middle : PointerEventData.InputButton.Left,
                position = new Vector2(Input.mousePosition.x, Input.mousePosition.y),
            };
        }

        /// <summary>
        /// delta is the change since the previous Move, not since the last frame as in Unity.
        /// </summary>
        public static void Move(Vector2 screen)
        {
            EngineLoop.SetMousePosition(screen);
            foreach (int id in ids)
            {
                PointerEventData d = Data(id);
                d.delta = screen - d.position;
                d.position = screen;
            }
        }

        // target null: the pointer leaves everything.
        public static void Enter(GameObject target)
        {
            PointerEventData d = Data(-1);
            if (target != null && d.pointerEnter == target) return;
            if (d.pointerEnter == null || target == null)
            {
                foreach (GameObject go in d.hovered.ToArray()) ExecuteEvents.Execute<IPointerExitHandler>(go, h => h.OnPointerExit(d));
                d.hovered.Clear();
                if (target == null) { d.pointerEnter = null; return; }
            }
            GameObject common = null;
            if (d.pointerEnter != null)
            {
                common = CommonRoot(d.pointerEnter, target);
                for (Transform t = d.pointerEnter.transform; t != null && t.gameObject != common; t = t.parent)
                {
                    ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(d));
                    d.hovered.Remove(t.gameObject);
                }
            }
            d.pointerEnter = target;
            for (Transform t = target.transform; t != null && t.gameObject != common; t = t.parent)
            {
                ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(d));
                d.hovered.Add(t.gameObject);
            }
        }

        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (target == null || !target.activeInHierarchy) return;
            // Unity still sends pointer events to a non-interactable Selectable, which ignores
            // them itself; here one on the target or any parent drops the whole click.
            for (Transform t = target.transform; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is UI.Selectable s && !s.IsInteractable()) return;

            PointerEventData mouse = Data(-1);
            if (mouse.pointerEnter != target) Enter(target);
            PointerEventData d = Data(-1 - (int)button);
            if (d != mouse)
            {
                d.position = mouse.position;
                d.delta = mouse.delta;
                d.pointerEnter = mouse.pointerEnter;
                d.hovered = new List<GameObject>(mouse.hovered);
            }
            d.button = button;

            EngineLoop.PressMouseButton((int)button);
            EventSystem es = EventSystem.current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, d);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(d));
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            d.pointerPress = pressed;

            EngineLoop.ReleaseMouseButton((int)button);
            ExecuteEvents.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(d));
            if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                ExecuteEvents.Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(d));
            d.pointerPress = null;
        }

        private static GameObject CommonRoot(GameObject a, GameObject b)
        {
            for (Transform ta = a.transform; ta != null; ta = ta.parent)
                for (Transform tb = b.transform; tb != null; tb = tb.parent)
                    if (ta == tb) return ta.gameObject;
            return null;
        }
    }
}
