using UnityEngine;

/// <summary>
/// Removes its own GameObject on Start when the chosen platform is the one the program runs on
/// (the editor on any system, OSX and WebGL players by name, every other player StandaloneX64).
/// </summary>
public class DestroyOnPlatform : MonoBehaviour
{
#pragma warning disable IDE1006 // Naming rule Violation

    // Variables
    public Platform TargetPlatformToDestroyThisOn;



#pragma warning restore

    // Functions
    void Start()
    {
        Platform runningPlatform = Application.isEditor ? Platform.Editor
            : Application.platform == RuntimePlatform.WebGLPlayer ? Platform.WebGL
            : Application.platform == RuntimePlatform.OSXPlayer ? Platform.OSX : Platform.StandaloneX64;
        if (TargetPlatformToDestroyThisOn == runningPlatform)
        {
            Destroy(this.gameObject);
        }
    }
}


#pragma warning disable IDE1006 // Naming rule Violation
public enum Platform
{
    Editor,
    WebGL,
    StandaloneX64,
    OSX,
}
#pragma warning restore
