/*
 * Shows the current wall length beside the mouse cursor while a wall is being built;
 * OnWallBuilding toggles the label and the update flag that Update checks each frame.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LiveMeasureUISystem : MonoBehaviour
    {
        public Text length;
        bool shouldUpdate = false;
        
        void Start()
        {
            Box.ManagerClass.Instance.OnWallBuilding.Subscribe(SwitchLengthMeasureUI);// var aus singelton klasse    
        }

        private void SwitchLengthMeasureUI(bool isOn)
        {
            length.text = "0.0 m";
            length.gameObject.SetActive(isOn);
            shouldUpdate = isOn;
        }
    
        private void Update()
        {
            UpdateLengthValue();
        }
    
    
        private void UpdateLengthValue()
        {
            if (shouldUpdate)
            {
                // The n2 format gives two decimals, so 3.456 becomes "3.46 m".
                length.text = Box.ManagerClass.Instance.UIn.CurrLengthWall().ToString("n2") + " m";
                length.transform.position = Input.mousePosition;
            }
        }
    }
}
