// Stand-in for Unity's engine (no drawing): UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode)
// and AsyncOperation. Only EngineLoop.LoadScene builds a scene; LoadSceneAsync/UnloadSceneAsync keep the list
// of loaded scene names.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name;
        // The active scene holds every root object, in creation order; additive scenes hold none here.
        public GameObject[] GetRootGameObjects() =>
            m_Name != null && m_Name == SceneManager.s_Active ? EngineLoop.Roots().ToArray() : new GameObject[0];
    }

    public static class SceneManager
    {
        internal static readonly List<string> s_Loaded = new List<string>();
        internal static string s_Active = "";   // objects made before any LoadScene belong to it

        internal static void SetSingle(string name)
        {
            s_Loaded.Clear();
            s_Loaded.Add(name);
            s_Active = name;
        }

        public static int sceneCount => s_Loaded.Count;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);

        // Only additive loading is used: the scene joins the list.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!s_Loaded.Contains(sceneName)) s_Loaded.Add(sceneName);
            return new AsyncOperation();
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            s_Loaded.Remove(sceneName);
            return new AsyncOperation();
        }
    }
}
