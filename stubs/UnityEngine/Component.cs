// Stand-in for Unity's engine (no drawing): UnityEngine.Component and Behaviour — the parts attached to a
// GameObject; they forward tag, name and the GetComponent family to their object.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject?.name; set { if (m_GameObject != null) m_GameObject.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled;

        // Turning a MonoBehaviour on or off calls OnEnable/OnDisable once it is awake on an active object.
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) EngineLoop.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
