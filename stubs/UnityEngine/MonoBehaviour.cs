// Stand-in for Unity's engine (no drawing): UnityEngine.MonoBehaviour and coroutines (Coroutine,
// YieldInstruction, WaitForSeconds). The lifecycle methods (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy) are found by reflection and called by EngineLoop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_EnabledCalled, m_Started, m_HeldBack;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal int m_LastFrame = -1;
        internal double m_ResumeAt;
        internal Coroutine m_WaitingFor, m_Waiter;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
