// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with the
// lifecycle messages as overridable methods.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }
}
