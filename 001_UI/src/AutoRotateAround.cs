using UnityEngine;

/// <summary>
/// Turns the camera around the middle of the floors while enabled (the iso view's rotate button
/// switches it).
/// </summary>
public class AutoRotateAround : MonoBehaviour
{
    // Grad pro Sekunde
    [SerializeField] private float speed = 20f;

    private void Update()
    {
        transform.RotateAround(Box.ManagerClass.Instance.CenterPosFloors(), Vector3.up, speed * Time.deltaTime);
    }
}
