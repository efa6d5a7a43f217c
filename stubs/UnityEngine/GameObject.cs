// Stand-in for Unity's engine (no drawing): UnityEngine.GameObject — a named node with a Transform, a
// component list, active state, tag and layer; AddComponent (with Unity's lifecycle), the GetComponent
// family, GameObject.Find and CreatePrimitive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only three shapes are defined here, unlike Unity, which also has Capsule, Plane and Quad.
    /// CreatePrimitive throws NotSupportedException for any other value.
    /// </summary>
    public enum PrimitiveType { Sphere = 0, Cylinder = 2, Cube = 3 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject(string name)
        {
            m_Name = name;
            var t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            EngineLoop.Objects.Add(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for a tag not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;
        public int layer
        {
            get => m_Layer;
            set { if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]"); m_Layer = value; }
        }

        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (var t = transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool before = activeInHierarchy;
            m_Active = value;
            EngineLoop.ActiveChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return null;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            for (var t = componentType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.IsDefined(typeof(DisallowMultipleComponent), false) && GetComponent(t) != null)
                {
                    Debug.LogWarning($"Can't add component '{componentType.Name}' to {name} because such a component is already added to the game object!");
                    return null;
                }
            var c = EngineLoop.CreateComponent(componentType);
            if (c is Behaviour b) b.m_Enabled = true;
            if (c is MeshCollider mc && mc.m_Mesh == null) mc.m_Mesh = GetComponent<MeshFilter>()?.m_Mesh;
            EngineLoop.Attach(this, c);
            EngineLoop.AfterAdd(new List<Component> { c });
            return c;
        }

        // The GetComponent family (interfaces and base classes count).
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => m_Components.Where(c => c is T).Cast<T>().ToArray();

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var child in transform.m_Children.ToArray())
                foreach (var c in child.m_GameObject.InChildren(type, includeInactive)) yield return c;
        }
        IEnumerable<Component> InParent(Type type, bool includeInactive)
        {
            for (var t = transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy)
                    foreach (var c in t.m_GameObject.m_Components) if (type.IsInstanceOfType(c)) yield return c;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();

        // The first active object of that name.
        public static GameObject Find(string name) => EngineLoop.Objects.FirstOrDefault(o => o.m_Name == name && o.activeInHierarchy);

        // Cube 1x1x1 (BoxCollider), Sphere r 0.5 (SphereCollider), Cylinder height 2 r 0.5 (CapsuleCollider),
        // each with MeshFilter, MeshRenderer and the default material.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            if (type != PrimitiveType.Cube && type != PrimitiveType.Sphere && type != PrimitiveType.Cylinder)
                throw new NotSupportedException("CreatePrimitive " + type);
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.CreatePrimitiveMesh(type);
            go.AddComponent<MeshRenderer>().sharedMaterial = Material.DefaultMaterial;
            switch (type)
            {
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
            }
            return go;
        }
    }
}
