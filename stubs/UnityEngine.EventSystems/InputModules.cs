// Stand-in for Unity's UnityEngine.EventSystems.BaseInputModule, PointerInputModule and
// StandaloneInputModule (no polling; PointerInput feeds the events): the module keeps one
// PointerEventData per pointer id; the mouse's left pointer (-1) always exists.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        // true when the data was created by this call
        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            m_PointerData ??= new Dictionary<int, PointerEventData>();
            if (m_PointerData.TryGetValue(id, out data) || !(create || id == kMouseLeftId)) return false;
            m_PointerData.Add(id, data = PointerInput.NewData(id));
            return true;
        }

        protected PointerEventData GetLastPointerEventData(int id)
        {
            GetPointerData(id, out PointerEventData data, false);
            return data;
        }

        internal PointerEventData Pointer(int id)
        {
            GetPointerData(id, out PointerEventData data, true);
            return data;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
    }
}
