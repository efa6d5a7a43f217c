using UnityEngine;

namespace UI
{
    /// <summary>
    /// An interface element that shows a value of the selected item (targetForInfo); the
    /// controller numbers it (ID) and fills it by its type.
    /// </summary>
    public class UIItem : MonoBehaviour
    {
        public enum TYPE
        {
            NONE,
            // shows the target's height (localScale.y)
            Y
        }

        public Transform targetForInfo;
        public int ID;
        public TYPE type;
    }
}
