using UniRx;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// A tab (Reiterkarte) of the toolbar; the controller switches the active one.
    /// </summary>
    public class CategoryToggleUI : MonoBehaviour
    {
        public ReactiveProperty<bool> IsActive = new ReactiveProperty<bool>(false);

        public void SetActive(bool isActive)
        {
            IsActive.Value = isActive;
        }
    }
}
