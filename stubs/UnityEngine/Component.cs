// Stand-in for Unity's engine (no drawing): UnityEngine.Component and Behaviour — the parts attached to a
// GameObject; they forward tag, name and the GetComponent family to their object.
using System;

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

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public Component GetComponentInParent(Type type) => m_GameObject.GetComponentInParent(type);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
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
