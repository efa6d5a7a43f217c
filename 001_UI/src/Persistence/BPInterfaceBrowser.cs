using UnityEngine;

namespace Persistence
{
    /// <summary>
    /// Bridge to the browser page of the WebGL build (file upload). The scene holds one and the
    /// scene installer hands it to whoever needs it; the desktop build calls nothing on it.
    /// </summary>
    public class BPInterfaceBrowser : MonoBehaviour
    {
    }
}
