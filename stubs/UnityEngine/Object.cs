// Stand-in for Unity's engine (no drawing): UnityEngine.Object — the base of everything the engine owns,
// with Unity's fake null after Destroy, Destroy at frame end, DestroyImmediate, Instantiate (deep clone of a
// hierarchy with references remapped into the clone) and FindObject(s)OfType.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;
        int instanceId;
        internal string m_Name;
        internal bool m_Destroyed, m_DestroyQueued;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public int GetInstanceID() => instanceId != 0 ? instanceId : (instanceId = nextInstanceId++);

        // Unity's fake null: a destroyed object compares equal to null and is false as a bool.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) =>
            IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_DestroyQueued) return;
            obj.m_DestroyQueued = true;
            EngineLoop.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        // Copy of a non-scene object (material, mesh, texture); scene objects are cloned by EngineLoop.
        internal virtual Object CloneAsset() => throw new NotSupportedException("Instantiate of " + GetType().Name);

        public static Object Instantiate(Object original) => EngineLoop.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => EngineLoop.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            EngineLoop.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            EngineLoop.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        // Active objects of the loaded scene(s) only, in creation order; components on active objects.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineLoop.FindAll(type).ToList();
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return arr as Object[] ?? found.ToArray();
        }
        public static Object FindObjectOfType(Type type) => EngineLoop.FindAll(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)EngineLoop.FindAll(typeof(T)).FirstOrDefault();
    }
}
