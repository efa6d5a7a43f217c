// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents (internal here): sends an event to the
// enabled handlers on an active object; a handler's exception is logged, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    internal static class ExecuteEvents
    {
        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (Component c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.enabled)) list.Add(h);
            return list;
        }

        public static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        // The object itself or its nearest parent that has a handler.
        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            Execute(handler, call);
            return handler;
        }
    }
}
