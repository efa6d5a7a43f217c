using UnityEngine;

namespace UI
{
    /// <summary>
    /// Marks a toolbar element whose toggle stays usable in the iso view.
    /// </summary>
    public class UIToggle : MonoBehaviour
    {
    }
}
