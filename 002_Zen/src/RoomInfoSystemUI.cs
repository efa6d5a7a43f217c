/*
 * Keeps a region dropdown and the room's stored region in step. Picking an option turns its
 * "country / state" text into a short code such as "AT/W" and hands it to the UI controller. A
 * region published by the manager is turned back into a state name and selected in the dropdown
 * without raising the change event. Awake finds both controllers, subscribes to the dropdown, the
 * detail-info button and the manager, pushes the first option, then sets the start-up visibility,
 * and the info button toggles the panel on and off.
 */
using UnityEngine;
using UniRx;
using TMPro;
using Persistence;
using System;
using Box;

public class RoomInfoSystemUI : MonoBehaviour
{
#pragma warning disable IDE1006 // Naming rule Violation

    // Variables
    UIController uiController;
    /// <summary>
    /// Source of the region stream that UpdateRoomRegionSilent follows; it is found in Init, not
    /// set in the Inspector.
    /// </summary>
    ManagerClass manager;

    // toggle to determine if RoomInfoSystemUI should be enabled or not on startup
    [SerializeField] bool ActiveAtStartup = false;

    // --! UI References !--
    [SerializeField] TMP_Dropdown regionDD;



#pragma warning restore

    // Functions
    void Awake()
    {
        Init();
        CheckForRefLoss();
        Subscribe();
        // Sends the region of the first option to the UI controller at start, so the dropdown
        // needs at least one option with a '/' in its text.
        RoomRegionChange(0);

        // Runs after subscribing, so the button subscription already exists while the panel is
        // hidden and a click can show it again.
        gameObject.SetActive(ActiveAtStartup);
    }


    private void Init()
    {
        uiController = FindObjectOfType(typeof(UIController)) as UIController;
        manager = FindObjectOfType(typeof(ManagerClass)) as ManagerClass;
    }


    /// <summary>
    /// Checks for lost references such as missing Inspector entries
    /// </summary>
    private void CheckForRefLoss()
    {
        if (regionDD == null)
        {
            Debug.LogException(new System.Exception("Warning: Lost reference on RoomInfoSystemUI for RegionDropDown!"));
        }

        if (uiController == null)
        {
            Debug.LogException(new System.Exception("Warning: Lost reference on RoomInfoSystemUI for UIController!"));
        }

        if (uiController.RoomDetailInfoButton == null)
        {
            Debug.LogException(new System.Exception("Warning: Lost reference on RoomInfoSystemUI for UIController.RoomDetailInfoButton!"));
        }
    }

    private void Subscribe()
    {
        // Each user pick passes the new option index to RoomRegionChange.
        regionDD.onValueChanged.AsObservable().Subscribe(RoomRegionChange);

        uiController.RoomDetailInfoButton.OnClickAsObservable().Subscribe(_ => Switch());

        // Region values from the manager only change what the dropdown shows; they are not
        // forwarded anywhere.
        manager.RoomRegion.Subscribe(UpdateRoomRegionSilent);
    }

    private void RoomRegionChange(int index)
    {
        // The text of the picked option is converted to its short code, so the UI controller
        // receives "DE/BA" for "DE / BAYERN".
        string region = GetRegion(regionDD.options[index].text);

        uiController.UpdateRoomRegion(region);
    }

    private void UpdateRoomRegionSilent(string region)
    {
        // Codes outside the table come back unchanged and so match only an option whose state is
        // that code text.
        string selectedRegionName = GetCountyFromLoadedFile(region);

        foreach (TMP_Dropdown.OptionData item in regionDD.options)
        {
            // The state part after the last '/' must equal the name, so "SACHSEN" does not match
            // "SACHSEN-ANHALT" or "NIEDERSACHSEN"; "NONE" matches only an option named "NONE".
            if (item.text.Substring(item.text.LastIndexOf('/') + 1).Trim() == selectedRegionName)
            {
                // SetValueWithoutNotify keeps onValueChanged quiet, so a value coming from the
                // manager is not sent back through RoomRegionChange to the UI controller. If
                // several options match, the last one stays selected; if none match, the selection
                // is left as it was.
                regionDD.SetValueWithoutNotify(regionDD.options.IndexOf(item));
            }
        }
    }

    private string GetRegion(string regionNameUI)
    {
        // Text before the first '/' is the country part and the text after it the state; a name
        // without '/' makes index 1 throw. For "AT / WIEN" this gives "AT" and "WIEN", and the
        // result is "AT/W".
        string CountryName = regionNameUI.Split('/')[0].Trim();
        string Region = regionNameUI.Split('/')[1].Trim();

        switch (Region)
        {
            // AT
            case "OBERÖSTERREICH":
                Region = "OÖ";
                break;
            case "NIEDERÖSTERREICH":
                Region = "NÖ";
                break;
            case "WIEN":
                Region = "W";
                break;
            case "SALZBURG":
                Region = "S";
                break;
            case "BURGENLAND":
                Region = "B";
                break;
            case "TIROL":
                Region = "TI";
                break;
            case "VORARLBERG":
                Region = "V";
                break;
            case "STEIERMARK":
                Region = "ST";
                break;
            case "KÄRNTEN":
                Region = "K";
                break;

            // DE
            case "BADEN-WÜRTTEMBERG":
                Region = "BW";
                break;
            case "BAYERN":
                Region = "BA";
                break;
            case "BERLIN":
                Region = "BE";
                break;
            case "BRANDENBURG":
                Region = "BRA";
                break;
            case "BREMEN":
                Region = "BRE";
                break;
            case "HAMBURG":
                Region = "HA";
                break;
            case "HESSEN":
                Region = "HE";
                break;
            case "MECKLENBURG-VORPOMMERN":
                Region = "MV";
                break;
            case "NIEDERSACHSEN":
                Region = "N";
                break;
            case "NORDRHEINWESTFALEN":
                Region = "NRW";
                break;
            case "RHEINLAND-PFALZ":
                Region = "RP";
                break;
            case "SAARLAND":
                Region = "SL";
                break;
            case "SACHSEN":
                Region = "SA";
                break;
            case "SACHSEN-ANHALT":
                Region = "SAAN";
                break;
            case "SCHLESWIG-HOLSTEIN":
                Region = "SH";
                break;
            case "THÜRINGEN":
                Region = "TÜ";
                break;

            // Unknown
            default:
                // Unknown state names are logged and kept as they are, so the result is still
                // "country/name".
                Debug.LogException(new System.Exception("ERROR: DID NOT FIND COUNTRY NAME. CHECK THE LIST IN THE UI DROPDOWN!"));
                break;
        }

        return CountryName + "/" + Region;
    }

    private string GetCountyFromLoadedFile(string regionName)
    {
        // Null, empty and "NONE" all become "NONE" before any split, so they never reach the index
        // lookup below.
        if (String.IsNullOrEmpty(regionName) || regionName.Equals("NONE"))
        {
            return "NONE";
        }

        // Only the code after the first '/' is used and the country part is dropped; "AT/OÖ" gives
        // "OBERÖSTERREICH", which is then compared with the state part of each option.
        string Region = regionName.Split('/')[1].Trim();

        switch (Region)
        {
            case "OÖ":
                Region = "OBERÖSTERREICH";
                break;
            case "NÖ":
                Region = "NIEDERÖSTERREICH";
                break;
            case "W":
                Region = "WIEN";
                break;
            case "S":
                Region = "SALZBURG";
                break;
            case "B":
                Region = "BURGENLAND";
                break;
            case "TI":
                Region = "TIROL";
                break;
            case "V":
                Region = "VORARLBERG";
                break;
            case "ST":
                Region = "STEIERMARK";
                break;
            case "K":
                Region = "KÄRNTEN";
                break;

            // DE
            case "BW":
                Region = "BADEN-WÜRTTEMBERG";
                break;
            case "BA":
                Region = "BAYERN";
                break;
            case "BE":
                Region = "BERLIN";
                break;
            case "BRA":
                Region = "BRANDENBURG";
                break;
            case "BRE":
                Region = "BREMEN";
                break;
            case "HA":
                Region = "HAMBURG";
                break;
            case "HE":
                Region = "HESSEN";
                break;
            case "MV":
                Region = "MECKLENBURG-VORPOMMERN";
                break;
            case "N":
                Region = "NIEDERSACHSEN";
                break;
            case "NRW":
                Region = "NORDRHEINWESTFALEN";
                break;
            case "RP":
                Region = "RHEINLAND-PFALZ";
                break;
            case "SL":
                Region = "SAARLAND";
                break;
            case "SA":
                Region = "SACHSEN";
                break;
            case "SAAN":
                Region = "SACHSEN-ANHALT";
                break;
            case "SH":
                Region = "SCHLESWIG-HOLSTEIN";
                break;
            case "TÜ":
                Region = "THÜRINGEN";
                break;

            // Unknown
            default:
                Debug.LogException(new System.Exception("ERROR: DID NOT FIND COUNTRY NAME. CHECK THE LIST IN THE UI DROPDOWN!"));
                break;
        }

        return Region;
    }


    private void Switch()
    {
        // Inverts the object's own active flag, so each button click shows or hides the panel;
        // this works while hidden because the subscription was made in Awake.
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
