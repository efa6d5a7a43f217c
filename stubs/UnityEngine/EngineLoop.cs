// Stand-in for Unity's engine (no drawing): the player loop. EngineLoop is an API of the stand-in only (not
// Unity's): the host and the tests load a scene built in code, step frames, set input and fill serialized
// fields. It also holds the engine's bookkeeping: live objects, the lifecycle calls (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, found by reflection), coroutines, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();   // live, in creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();   // in creation order
        static readonly List<MonoBehaviour> heldBack = new List<MonoBehaviour>();     // added while a scene loads
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double TimeNow;
        const float FrameTime = 1f / 60f;

        public static readonly List<string> Log = new List<string>();
        public static event Action<IReadOnlyList<GameObject>> SceneBuilt;
        public static event Action FrameEnd;
        public static bool IsLoadingScene { get; private set; }
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        // Single-mode load: the old scene is destroyed, build() creates the new one with Awake held back,
        // SceneBuilt runs (injection), then Awake/OnEnable in creation order for active objects.
        public static void LoadScene(string name, Action build)
        {
            // Every root object is destroyed, unlike Unity, where objects marked with
            // DontDestroyOnLoad survive a single-mode scene load.
            foreach (var root in Roots()) DestroyNow(root);
            FlushDestroyQueue();
            heldBack.Clear();
            SceneManagement.SceneManager.SetSingle(name);
            IsLoadingScene = true;
            try
            {
                build?.Invoke();
                SceneBuilt?.Invoke(Roots());
            }
            finally { IsLoadingScene = false; }
            var pending = heldBack.ToList();
            heldBack.Clear();
            foreach (var mb in pending) mb.m_HeldBack = false;
            foreach (var mb in pending) Activate(mb);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void AdvanceTime(float seconds)
        {
            double target = TimeNow + seconds - 1e-7;
            while (TimeNow < target) Frame();
        }

        static void Frame()
        {
            FrameCount++;
            TimeNow += FrameTime;
            // Every frame lasts exactly 1/60 s of game time, unlike Unity, where deltaTime is the
            // measured length of the last frame.
            Time.deltaTime = FrameTime;
            behaviours.RemoveAll(b => b.m_Destroyed);
            bool any;
            do
            {
                any = false;
                foreach (var b in behaviours.ToArray())
                    if (!b.m_Started && b.m_EnabledCalled && !b.m_Destroyed)
                    {
                        b.m_Started = any = true;
                        var r = Call(b, Methods(b.GetType()).Start);
                        if (r is IEnumerator e && b.isActiveAndEnabled) b.StartCoroutine(e);
                    }
            } while (any);
            // Only Start, Update, LateUpdate and coroutines run each frame, unlike Unity, which
            // also calls FixedUpdate, steps physics and calls OnGUI.
            foreach (var b in behaviours.ToArray())
                if (b.m_Started && b.m_EnabledCalled && !b.m_Destroyed) Call(b, Methods(b.GetType()).Update);
            RunCoroutines();
            foreach (var b in behaviours.ToArray())
                if (b.m_Started && b.m_EnabledCalled && !b.m_Destroyed) Call(b, Methods(b.GetType()).LateUpdate);
            if (FrameEnd != null)
                foreach (Action h in FrameEnd.GetInvocationList())
                    try { h(); } catch (Exception ex) { Debug.LogException(ex); }
            FlushDestroyQueue();
            Input.EndFrame();
        }

        static void FlushDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in queued) DestroyNow(o);
            }
        }

        // ---- input for the host and tests
        public static void SetMousePosition(Vector2 screen) => Input.s_MousePosition = new Vector3(screen.x, screen.y, 0f);
        public static void PressKey(KeyCode key) { if (Input.s_Held.Add(key)) Input.s_Down.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (Input.s_Held.Remove(key)) Input.s_Up.Add(key); }
        public static void PressMouseButton(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void ReleaseMouseButton(int button) => ReleaseKey(KeyCode.Mouse0 + button);

        // Fills a serialized field (public or [SerializeField], base classes searched) as scene loading does.
        // A GameObject given for a Component field takes that object's component, and vice versa; sequences
        // fill arrays and lists.
        public static void SetField(object target, string field, object value)
        {
            FieldInfo f = null;
            for (var t = target.GetType(); t != null && f == null; t = t.BaseType)
                f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? t.GetField($"<{field}>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic);
            if (f == null) throw new MissingFieldException(target.GetType().FullName, field);
            if (!IsSerializedField(f)) throw new ArgumentException($"{target.GetType().Name}.{field} is not a serialized field");
            f.SetValue(target, ConvertTo(value, f.FieldType));
        }

        static object ConvertTo(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (value is Component c && type == typeof(GameObject)) return c.gameObject;
            if (value is IEnumerable seq && !(value is string))
            {
                if (type.IsArray)
                {
                    var items = seq.Cast<object>().Select(x => ConvertTo(x, type.GetElementType())).ToArray();
                    var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                    for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var x in seq) list.Add(ConvertTo(x, type.GetGenericArguments()[0]));
                    return list;
                }
            }
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        // ---- objects and components
        internal static List<GameObject> Roots() => Objects.Where(o => o.transform.m_Parent == null).ToList();

        internal static IEnumerable<Object> FindAll(Type type)
        {
            var active = Objects.Where(o => o.activeInHierarchy).ToList();
            if (type == typeof(GameObject) || type == typeof(Object)) return active;
            return active.SelectMany(o => o.m_Components.Where(c => type.IsInstanceOfType(c)));
        }

        internal static Component CreateComponent(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return (Component)(ctor != null ? ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, null, null)
                                            : RuntimeHelpers.GetUninitializedObject(type));
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        // Components just added (AddComponent, Instantiate): Awake/OnEnable now if active, or held back while loading.
        internal static void AfterAdd(List<Component> added)
        {
            foreach (var mb in added.OfType<MonoBehaviour>())
                if (IsLoadingScene) { mb.m_HeldBack = true; heldBack.Add(mb); }
            if (!IsLoadingScene) foreach (var mb in added.OfType<MonoBehaviour>()) Activate(mb);
        }

        // ---- lifecycle
        sealed class Lifecycle { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy; }
        static readonly Dictionary<Type, Lifecycle> lifecycles = new Dictionary<Type, Lifecycle>();

        static Lifecycle Methods(Type t)
        {
            if (!lifecycles.TryGetValue(t, out var l))
                lifecycles[t] = l = new Lifecycle
                {
                    Awake = FindMethod(t, "Awake"), OnEnable = FindMethod(t, "OnEnable"), Start = FindMethod(t, "Start"),
                    Update = FindMethod(t, "Update"), LateUpdate = FindMethod(t, "LateUpdate"),
                    OnDisable = FindMethod(t, "OnDisable"), OnDestroy = FindMethod(t, "OnDestroy"),
                };
            return l;
        }

        static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        // Exceptions thrown by scripts are logged and the loop goes on, as in Unity.
        static object Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception ex) { Debug.LogException(ex); return null; }
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_HeldBack || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, Methods(mb.GetType()).Awake); }
            if (mb.m_Enabled && !mb.m_EnabledCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnabledCalled = true;
                Call(mb, Methods(mb.GetType()).OnEnable);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = false;
            Call(mb, Methods(mb.GetType()).OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Enabled) Activate(mb); else Deactivate(mb);
        }

        static List<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (var c in list[i].transform.m_Children)
                    if (!activeOnly || c.m_GameObject.m_Active) list.Add(c.m_GameObject);
            return list;
        }

        // go's activeInHierarchy may have changed (SetActive, new parent): OnEnable/first Awake or OnDisable
        // (coroutines stop) for the scripts of go and of its descendants that follow it.
        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after) return;
            var scripts = Subtree(go, true).SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in scripts)
            {
                if (after) Activate(mb);
                else { Deactivate(mb); StopCoroutines(mb, c => true); }
            }
        }

        // ---- destruction
        internal static void QueueDestroy(Object obj) => destroyQueue.Add(obj);

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var nodes = Subtree(go, false);
                    var scripts = nodes.SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).ToList();
                    foreach (var mb in scripts) Deactivate(mb);
                    foreach (var mb in scripts)
                        if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, Methods(mb.GetType()).OnDestroy);
                    go.transform.m_Parent?.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                    foreach (var n in nodes)
                    {
                        n.m_Destroyed = true;
                        foreach (var c in n.m_Components) Kill(c);
                        Objects.Remove(n);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    obj.m_DestroyQueued = false;
                    break;
                case Component comp:
                    if (comp is MonoBehaviour m)
                    {
                        Deactivate(m);
                        if (m.m_Awoken && !m.m_Destroyed) Call(m, Methods(m.GetType()).OnDestroy);
                    }
                    comp.m_GameObject?.m_Components.Remove(comp);
                    Kill(comp);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
        }

        // ---- coroutines: run after Update; null/0/anything else waits a frame, WaitForSeconds waits game
        // time, a nested IEnumerator or Coroutine is waited for.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines)
                if (c.m_Owner == (object)owner && !c.m_Done && match(c)) c.m_Done = true;
        }

        static void Advance(Coroutine c)
        {
            c.m_LastFrame = FrameCount;
            c.m_WaitingFor = null;
            c.m_ResumeAt = 0;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (c.m_Done) return;
            if (!more) { Finish(c); return; }
            // A yielded value of any other type resumes on the next frame's coroutine pass, unlike
            // Unity, where WaitForEndOfFrame resumes later in the same frame and
            // WaitForFixedUpdate resumes after a physics step.
            switch (c.m_Routine.Current)
            {
                case WaitForSeconds w: c.m_ResumeAt = TimeNow + w.m_Seconds; break;
                case Coroutine other: if (!other.m_Done) { c.m_WaitingFor = other; other.m_Waiter = c; } break;
                case IEnumerator e:
                    var child = StartCoroutine(c.m_Owner, e);
                    if (!child.m_Done) { c.m_WaitingFor = child; child.m_Waiter = c; }
                    break;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            var w = c.m_Waiter;
            if (w != null && !w.m_Done && w.m_WaitingFor == c && w.m_LastFrame != FrameCount) Advance(w);
        }

        static void RunCoroutines()
        {
            coroutines.RemoveAll(c => c.m_Done);
            foreach (var c in coroutines.ToArray())
            {
                if (c.m_Done || c.m_LastFrame == FrameCount) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (c.m_WaitingFor != null && !c.m_WaitingFor.m_Done) continue;
                if (TimeNow + 1e-7 < c.m_ResumeAt) continue;
                Advance(c);
            }
        }

        // ---- Instantiate: clone a hierarchy; serialized fields are copied, references into the original
        // hierarchy remapped into the clone; lists, arrays and [Serializable] classes deep-copied.
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneAsset();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).m_GameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = CloneNode(srcGo, map, pairs);
            root.m_Name = srcGo.m_Name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map, 0);

            var s = srcGo.transform; var t = root.transform;
            Vector3 worldPos = position ?? s.position;
            Quaternion worldRot = rotation ?? s.rotation;
            t.m_Parent = parent;
            parent?.m_Children.Add(t);
            if (position.HasValue || parent == null || worldSpace) { t.position = worldPos; t.rotation = worldRot; }
            AfterAdd(pairs.Select(p => p.dst).ToList());
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.m_Name) { tag = src.tag, layer = src.layer };
            dst.m_Active = src.m_Active;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_Components.Skip(1).ToArray())
            {
                if (c.m_Destroyed) continue;
                var cc = CreateComponent(c.GetType());
                Attach(dst, cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var child in src.transform.m_Children.ToArray())
            {
                var cd = CloneNode(child.m_GameObject, map, pairs);
                cd.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(cd.transform);
            }
            return dst;
        }

#pragma warning disable SYSLIB0050 // [NonSerialized] is what Unity reads
        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
#pragma warning restore SYSLIB0050

        static bool IsSerializableType(Type t, bool element = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !element && IsSerializableType(t.GetGenericArguments()[0], true);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            if (t.IsAbstract || t.IsInterface || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerializedField(f) && IsSerializableType(f.FieldType))
                        f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CloneValue(x, map, depth));
                    return list;
            }
            // A struct is returned as is, so a list or class object inside it stays shared with
            // the original, and its non-serialized fields are kept. Unity's Instantiate copies
            // such nested values too and resets fields it does not serialize.
            if (v.GetType().IsValueType) return v;
            if (depth >= 10) return null;
            var ctor = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var copy = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
