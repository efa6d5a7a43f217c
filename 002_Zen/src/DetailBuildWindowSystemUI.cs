using UnityEngine;
using UniRx;

public class DetailBuildWindowSystemUI : MonoBehaviour
{

#pragma warning disable IDE1006

    // Variables
    UIController UIController;

    // toggle to determine if DetailBuildWindowSystemUI should be enabled or not on startup
    [SerializeField] bool activeAtStartup = false;


#pragma warning restore

    // Functions
    void Awake()
    {
        // Order matters: the controller must be found before it is checked and subscribed, and
        // deactivation comes last so Awake finishes first.
        Init();
        CheckForRefLoss();
        Subscribe();
        gameObject.SetActive(activeAtStartup);
    }

    private void Init()
    {
        UIController = FindObjectOfType(typeof(UIController)) as UIController;
    }


    /// <summary>
    /// Checks for lost references such as missing Inspector entries
    /// </summary>
    private void CheckForRefLoss()
    {
        if (UIController == null)
        {
            Debug.LogException(new System.Exception("Warning: Lost reference on DetailBuildWindowSystemUI for UIController!"));
        }

        // Runs even when the controller is missing, so a missing controller throws here after the
        // log.
        if (UIController.DetailBuildWindowActive == null)
        {
            Debug.LogException(new System.Exception("Warning: Lost reference on DetailBuildWindowSystemUI for UIController.DeatilBuildWindowActive!"));
        }
    }

    private void Subscribe()
    {
        // The observable may emit its current value right away and toggle visibility before the
        // startup state is applied.
        UIController.DetailBuildWindowActive.Subscribe(Switch);
    }

    private void Switch(bool isOn)
    {
        gameObject.SetActive(isOn);
    }
}
