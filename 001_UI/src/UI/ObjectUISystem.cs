/*
 * Drives two dropdowns for picking a building object: one picks the object type, the other lists
 * the dummy prefabs of that type. Changing the type dropdown stores the chosen type on the shared
 * UI controller, rebuilds the prefab list and tells the manager which prefab is selected. Picking
 * a prefab passes its shown name to the manager. When the controller reports a type change and the
 * current build type is NONE, both dropdowns are reset to index 0.
 */
using System.Collections.Generic;
using System.Linq;
using Box;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ObjectUISystem : MonoBehaviour
    {
        public Dropdown prefabsDD;
        public Dropdown prefabsTypeDD;

        private void Start()
        {
            // Any change of the type dropdown, including one made by SetDDtoDefault, rebuilds the
            // prefab list.
            prefabsTypeDD.onValueChanged.AsObservable().Subscribe(_ =>
            {
                UpdatePrefabsDD();
            });

            prefabsDD.onValueChanged.AsObservable().Subscribe(_ =>
            {
                ManagerClass.Instance.UpdateBuilDummyPrefab(prefabsDD.captionText.text);
            });

            //Check when building is cleared
            ManagerClass.Instance.UIC.OnObjTypeChanged.AsObservable().Subscribe(_ =>
            {
                CheckClear();
            });
        }


        /// <summary>
        /// Keeps a prefab's name when its SubType, with or without an added "S", equals the current
        /// object type's name, so a SubType that is the singular of a type name also matches. Names
        /// keep the order of objectDummyPrefabs, and an empty list comes back when nothing matches.
        /// </summary>
        List<Dropdown.OptionData> GetObjectPrefabList()
        {
            List<string> allObjNamesInScene = new List<string>();

            foreach (var objDummy in ManagerClass.Instance.objectDummyPrefabs)
            {
                if ((objDummy.GetComponent<BoxObject>().SubType + "S")
                    .Equals(ManagerClass.Instance.UIC.CurrentObjectType().ToString()))
                {
                    allObjNamesInScene.Add(objDummy.GetComponent<BoxObject>().Name);
                }else if (
                    objDummy.GetComponent<BoxObject>().SubType.ToString()
                    .Equals(ManagerClass.Instance.UIC.CurrentObjectType().ToString()))
                {
                    allObjNamesInScene.Add(objDummy.GetComponent<BoxObject>().Name);
                }
            }
            Dropdown.OptionData[] optionsStrAsOptionData = new Dropdown.OptionData[allObjNamesInScene.Count];

            for (int i = 0; i < allObjNamesInScene.Count; i++)
            {
                optionsStrAsOptionData[i] = new Dropdown.OptionData();
                optionsStrAsOptionData[i].text = allObjNamesInScene[i];
            }

            return optionsStrAsOptionData.ToList();
        }

        /// <summary>
        /// Maps the type dropdown index to a type: 1 gives WINDOWS, 2 DOORS, 3 DECO, and 0 or any
        /// other index gives NONE. The dropdown's option order has to match these cases.
        /// </summary>
        OBJTYPE GetObjType()
        {
            OBJTYPE objType = OBJTYPE.NONE;
            switch (prefabsTypeDD.value)
            {
                case 1:
                    objType = OBJTYPE.WINDOWS;
                    break;
                case 2:
                    objType = OBJTYPE.DOORS;
                    break;
                case 3:
                    objType = OBJTYPE.DECO;
                    break;
            }

            return objType;
        }

        void CheckClear()
        {
            if (ManagerClass.Instance.UIC.GetCurrBuildType() == OBJTYPE.NONE)
            {
                SetDDtoDefault();
            }   
        }

        /// <summary>
        /// Stores the type before rebuilding the options, then sends the caption, which shows the
        /// selected prefab name.
        /// </summary>
        void UpdatePrefabsDD()
        {
            ManagerClass.Instance.UIC.SetCurrObjType(GetObjType());
            prefabsDD.ClearOptions();
            prefabsDD.AddOptions(GetObjectPrefabList());
            ManagerClass.Instance.UpdateBuilDummyPrefab(prefabsDD.captionText.text);
        }

        void SetDDtoDefault()
        {
            // Setting value fires the dropdown's onValueChanged when the index actually changes.
            // Resetting the type dropdown therefore rebuilds the prefab list through the
            // subscription in Start.
            prefabsDD.value = 0;
            prefabsTypeDD.value = 0;
        }
    }
}
