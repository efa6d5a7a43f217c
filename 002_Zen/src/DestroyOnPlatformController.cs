using UnityEngine;

/// <summary>
/// Removes its own GameObject on Start when the chosen platform is OSX; every other value leaves it
/// alone.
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
        if (TargetPlatformToDestroyThisOn == Platform.OSX)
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
