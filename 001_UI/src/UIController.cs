/*
 * Drives the planner's screen UI from one MonoBehaviour. Start and Init subscribe UniRx streams on
 * sliders, toggles and buttons and forward each change to the singleton Box.ManagerClass.Instance,
 * which holds the building state. Init reads the License that Zenject injects, so injection must
 * happen before Init is called. State is shared through static members such as
 * Box.ManagerClass.selectedItem, Box.ManagerClass.state and Item.CurrHighlighted. SwitchIsoView,
 * SwitchPlacementMode and SwitchToMode change cameras, canvas render mode, blocking masks and tabs
 * together, and confirmation dialogs run a coroutine that polls an answer field each frame before
 * running the action picked by a numeric method ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Infrastructure.LoginAuthentication.Licensing;
using Plugins.GalreVik.UI.InputFields;
using Plugins.GalreVik.Util;
using Plugins.GalreVik.Util.Parser;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;
using Zenject;
using Button = UnityEngine.UI.Button;
using Debug = UnityEngine.Debug;
using Dropdown = UnityEngine.UI.Dropdown;
using Image = UnityEngine.UI.Image;
using InputField = UnityEngine.UI.InputField;
using Toggle = UnityEngine.UI.Toggle;
using UniRx;

/// <summary>
/// Must sit on a GameObject that also carries a Canvas, because SwitchIsoView and
/// SwitchPlacementMode change that Canvas's render mode and world camera through
/// GetComponent&lt;Canvas&gt;().
/// </summary>
public class UIController : MonoBehaviour {
    public GameObject[] elementsFreeformUI;
    public GameObject[] elementsModulesUI;
    public GameObject[] elementsObjectsUI;
    /// <summary>
    /// Items whose DecimalInputField shows a transform's Y scale. Init gives each item that has a
    /// target an ID from IDIndexer and registers it with the manager, and UpdateUIValue() retargets
    /// them at the selected wall.
    /// </summary>
    public UIItem[] elementsToBeUpdatedUI;
    public GameObject lengthInfoUI;
    public GameObject moduleSelected;
    public DecimalInputField scaleFactor;
    [SerializeField] private Toggle buildToggle;
    [SerializeField] private Toggle buildCeilingsToggle;
    [SerializeField] private Toggle buildWallsToggle;
    public GameObject isoCam;
    public GameObject placementCam;
    public Button[] zoomButtons;
    public GameObject planBuildingElement;
    public InputField roomNameUI;
    public Text roomNameFAT;
    private string output = "Keine Datei gewählt!";
    private string[] layoutTypes = { "Komplexes Layout", "Einfaches Layout" };
    public CategoryToggleUI[] ReiterKarten;
    [SerializeField] GameObject UIArrow;
    /// <summary>
    /// Answer of the open confirmation dialog. WaitForUserInputToStartMethod waits while it is
    /// Default, ChangeUserAnswer sets it, and ResetUserAnswer puts it back to Default.
    /// </summary>
    UserAnswer currUserAnswer = UserAnswer.Default;
    public Button ViewChange3DButton;
    public Button RoomDetailInfoButton;
    [SerializeField] Text UserCheckQuestion;
    [SerializeField] Button UserCheckOkButton;
    [SerializeField] Button[] UserCheckYesNoButtons;
    public Button exportButton;
    public Button importButton;
    public GameObject DemoStuff;
    /// <summary>
    /// Set to the object and the wall last handed to UpdateObjectDistanceRuler each time it makes
    /// its hidden measuring copies.
    /// </summary>
    private GameObject lastUsedBoxobject = null, lastUsedWall = null;

    //CubeMapping
    public Toggle CubeMappingToggle;
    public Image CubeMappingDisabledImage;
    public Button cubeMap0Button, cubeMap1Button, cubeMap2Button, cubeMap3Button, cubeMap4Button;
    public Toggle GlasMaterialToggle;

    //Texture Options
    public GameObject detailSettingsGroupUI;
    public Slider TexScaleSliderX, TexScaleSliderY, TexRotationSlider, OpacitySlider, OffsetX, OffsetY;
    public Toggle TextureModeSoloToggle;
    /// <summary>
    /// Pushed with SetValueAndForceNotify by TurnOnDetailBuildWindow, so subscribers hear every
    /// call even when the value does not change.
    /// </summary>
    public ReactiveProperty<bool> DetailBuildWindowActive = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Emits currObjType whenever SetCurrObjType or SwitchObjectType runs; outside code only sees
    /// it as the read-only OnObjTypeChanged stream.
    /// </summary>
    private readonly Subject<OBJTYPE> objTypeChangedSubject = new Subject<OBJTYPE>();
    public IObservable<OBJTYPE> OnObjTypeChanged => objTypeChangedSubject;
    public GameObject ColorPickerAll;
    public Vector3 colorPickerPos = Vector3.zero;
    public bool isDraggingUI = false;
    public GameObject rotateCamButton;
    public GameObject hideGroundPlan;
    public DecimalInputField WallHeightInputField, WallWidthInputField, CeilingHeightInputField;
    /// <summary>
    /// Fed by the first ColorPickerControl found in Start. While it is true,
    /// IsUserInteractingWithUI reports UI use and HighlightGivenElement does nothing.
    /// </summary>
    private bool isUsingColorPicker;
    public Button clearButton;

    public GameObject blockingMaskToolbar; //All toolbar (incl. save and tabs)
    [SerializeField] private GameObject blockingMaskFullscreen; //Blocks as much as it can -> full screen
    [SerializeField] private GameObject blockingMaskForIsoView;
    [SerializeField] private GameObject blockingMaskToolbarExceptBuild; //All toolbar except "Räume" button (we can only build in freeform mode)
    [SerializeField] private GameObject blockingMaskToolbarExceptCut; //All toolbar except the cut button
    [SerializeField] private GameObject fullScreenBlur;
    /// <summary>
    /// Flips on each ToggleSettings call and decides whether the Settings scene is loaded or
    /// unloaded.
    /// </summary>
    private bool settingsOn = false;

    /// <summary>
    /// HandleDemoUIStuff, called from Init, reads the license stored here, so this injection has to
    /// run before Init.
    /// </summary>
    [Inject]
    private void Inject(License license) {
        this.license = license;
    }

    [SerializeField] private DecimalInputField distLeftInputField;
    [SerializeField] private DecimalInputField distRightInputField;
    [SerializeField] private DecimalInputField distUpInputField;
    [SerializeField] private DecimalInputField distDownInputField;
    public GameObject UIParentDetailPlacement;
    public Toggle CeilingVisibilityToggle;
    public Toggle EverythingButCeilingVisibilityToggle;
    [SerializeField] GameObject detailWindowParent;
    [SerializeField] GameObject detailSettingsWindowParent;
    public Button SwitchSideButton;
    /// <summary>
    /// Starts false and flips on every SwitchSideOfSideviewCam call. While it is false,
    /// UpdateObjectDistanceRuler swaps the left and right distances.
    /// </summary>
    private bool camFromFrontOrBack;
    public Button TurnObjectAroundButton;
    /// <summary>
    /// Wall the placement camera is aimed at. It stays null until SwitchPlacementMode or
    /// SetNewSideviewTarget sets it, and SwitchSideOfSideviewCam does nothing while it is null.
    /// </summary>
    private Transform currSideviewTarget;
    /// <summary>
    /// Object being placed. TurnAroundCurrObject rotates it, and SwitchSideOfSideviewCam passes it
    /// to the distance ruler.
    /// </summary>
    private Transform currSideViewObject;
    public ColorPickerControl ColorPickerController = null;
    /// <summary>
    /// Static counter, so IDs keep counting across every UIController instance and every Init call;
    /// nothing shown resets it.
    /// </summary>
    public static int IDIndexer = 0;
    /// <summary>
    /// Shared by both offset handlers: while one of them waits for the next frame, slider changes
    /// on either axis are skipped.
    /// </summary>
    private bool offsetChangeQueued = false;
    private OBJTYPE currObjType;
    private License license;

    /// <summary>
    /// Sets up the streams that are not left to Init: wall size fields, color picker tracking,
    /// color changes and the import button. It then opens the first category tab and hides the
    /// detail settings window.
    /// </summary>
    private void Start()
    {
        // Each field change resizes the wall; the bool passed along is false for the height field
        // and true for the width field.
        WallHeightInputField.DecimalValue.Subscribe(_ => {
            Box.ManagerClass.Instance.ChangeWallSize(WallHeightInputField.DecimalValue.Value, false);
        }).AddTo(this);
        WallWidthInputField.DecimalValue.Subscribe(_ => {
            Box.ManagerClass.Instance.ChangeWallSize( WallWidthInputField.DecimalValue.Value, true);
        }).AddTo(this);
       
        // FindObjectOfType returns one active picker or null. Only that picker feeds
        // isUsingColorPicker, and the null check lets Start go on when none is active.
        this.ColorPickerController = (ColorPickerControl) FindObjectOfType(typeof(ColorPickerControl));
        if (this.ColorPickerController != null) { this.ColorPickerController.OnInteractionChange.Subscribe(value => {
            isUsingColorPicker = value;
        }); }

        // Any interaction change on the ColorPickerAll picker, start or end alike, sets the
        // opacity slider back to 1.
        ColorPickerAll.GetComponent<ColorPickerControl>().OnInteractionChange.Subscribe(_ => {
            UpdateOpacitySlider(1);
        });
        // Every color the picker reports is applied to the selected item through
        // ChangeColorOfSelected.
        ColorPickerAll.GetComponent<ColorPickerControl>().onValueChanged.AsObservable().Subscribe(ChangeColorOfSelected);
        
        // Import goes through NotifyUserImportRoom, so an existing room has to be confirmed before
        // it is replaced.
        importButton.OnClickAsObservable().Subscribe(_ => {
            NotifyUserImportRoom();
        });
        ReiterKarten[0].SetActive(true);
        detailSettingsWindowParent.gameObject.SetActive(false);
    }

    public void ShowLoadingScreen(bool value) {
        loadingScreen.gameObject.SetActive(value);
    }

    public OBJTYPE CurrentObjectType() { return currObjType; }

    /// <summary>
    /// Returns null when no side view target is set instead of reading the transform of a missing
    /// object.
    /// </summary>
    public Transform CurrentTargetWall() {
        if (currSideviewTarget == null) {
            return null;
        }

        return currSideviewTarget.transform;
    }

    /// <summary>
    /// Unlike SwitchObjectType, this sets the type directly without clearing the build dummy or
    /// turning build mode off, then notifies subscribers.
    /// </summary>
    public void SetCurrObjType(OBJTYPE type) {
        currObjType = type;
        objTypeChangedSubject.OnNext(currObjType);
    }

    /// <summary>
    /// Stores the face on the manager. Button colors change only while cube mapping is on: every
    /// face button is reset to one color and the clicked button gets another. The detail window is
    /// refreshed for the new face either way.
    /// </summary>
    private void SetFaceSelected(int face, Button button) {
        Box.ManagerClass.Instance.selectedWallFace = face;
        if (Box.ManagerClass.Instance.isCubeMappingOn) {
            SetCubeMapButtonColor(cubeMap0Button, HexColorConverter.HexToColor("383838"));
            SetCubeMapButtonColor(cubeMap1Button, HexColorConverter.HexToColor("383838"));
            SetCubeMapButtonColor(cubeMap2Button, HexColorConverter.HexToColor("383838"));
            SetCubeMapButtonColor(cubeMap3Button, HexColorConverter.HexToColor("383838"));
            SetCubeMapButtonColor(cubeMap4Button, HexColorConverter.HexToColor("383838"));
            SetCubeMapButtonColor(button, HexColorConverter.HexToColor("B5B5B5"));
        }

        UpdateDetailWindow(true);
    }

    /// <summary>
    /// ColorBlock is a struct, so a copy is edited and written back. Normal and selected states get
    /// the same color, so giving the button focus does not change its look.
    /// </summary>
    private void SetCubeMapButtonColor(Button button, Color color) {
        ColorBlock origColors = button.colors;
        origColors.normalColor = color;
        origColors.selectedColor = color;
        button.colors = origColors;
    }

    /// <summary>
    /// Second setup stage, called from outside. It resets the build flags (floors on, walls off),
    /// applies the license rules and subscribes the texture, visibility and build controls. It then
    /// registers UI items and finally adds unfocus handlers.
    /// </summary>
    public void Init() {
        userWantsFloors = true;
        userWantsWalls = false;
        isInputtingScaleFac = false;
        HandleDemoUIStuff();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData(""));
        
        
        //Texture Buttons
        this.CubeMappingToggle.OnValueChangedAsObservable().Subscribe(value => {
            CubeMappingDisabledImage.gameObject.SetActive(!value);
            cubeMap0Button.GetComponentInChildren<Text>().color = value ? Color.white : Color.grey;
            cubeMap1Button.GetComponentInChildren<Text>().color = value ? Color.white : Color.grey;
            cubeMap2Button.GetComponentInChildren<Text>().color = value ? Color.white : Color.grey;
            cubeMap3Button.GetComponentInChildren<Text>().color = value ? Color.white : Color.grey;
            cubeMap4Button.GetComponentInChildren<Text>().color = value ? Color.white : Color.grey;
            cubeMap0Button.interactable = value;
            cubeMap1Button.interactable = value;
            cubeMap2Button.interactable = value;
            cubeMap3Button.interactable = value;
            cubeMap4Button.interactable = value;
            Box.ManagerClass.Instance.isCubeMappingOn = value;
        }).AddTo(this);
        
        this.cubeMap0Button.OnClickAsObservable().Subscribe(_ => {
            SetFaceSelected(0, cubeMap0Button);
        }).AddTo(this);
        this.cubeMap1Button.OnClickAsObservable().Subscribe(_ => {
            SetFaceSelected(1, cubeMap1Button);
        }).AddTo(this);
        this.cubeMap2Button.OnClickAsObservable().Subscribe(_ => {
            SetFaceSelected(2, cubeMap2Button);
        }).AddTo(this);
        // The fourth and fifth buttons select faces 4 and 5, so the five buttons cover faces 0, 1,
        // 2, 4 and 5 and no button selects face 3.
        this.cubeMap3Button.OnClickAsObservable().Subscribe(_ => {
            SetFaceSelected(4, cubeMap3Button);
        }).AddTo(this);
        this.cubeMap4Button.OnClickAsObservable().Subscribe(_ => {
            SetFaceSelected(5, cubeMap4Button);
        }).AddTo(this);

        // Rotation, glass and opacity controls act on the selected item. The rotation and glass
        // handlers fall back to the highlighted item when nothing is selected, while the opacity
        // handler does nothing then.
        this.TexRotationSlider.OnValueChangedAsObservable().Subscribe(value => {
            NotifyTextureRotationChange(Box.ManagerClass.selectedItem, value);
        }).AddTo(this);
        
        this.GlasMaterialToggle.OnValueChangedAsObservable().Subscribe(value => {
            NotifyGlasMaterialSwap(Box.ManagerClass.selectedItem, value);
        }).AddTo(this);
        
        this.OpacitySlider.OnValueChangedAsObservable().Subscribe(value => {
            NotifyOpacityChange(Box.ManagerClass.selectedItem, value);
        }).AddTo(this);
        
        // Offsets go to the manager without naming a target, through handlers that may wait a
        // frame before applying the value.
        this.OffsetX.OnValueChangedAsObservable().Subscribe(NotifyOffsetXChange).AddTo(this);
        
        this.OffsetY.OnValueChangedAsObservable().Subscribe(NotifyOffsetYChange).AddTo(this);
        
        this.TextureModeSoloToggle.OnValueChangedAsObservable().Subscribe(NotifyTextureModeChange).AddTo(this);
        
        // Items without a target are skipped and get no ID. The rest get consecutive IDs, so a
        // first Init with three targeted items gives 0, 1 and 2 and leaves IDIndexer at 3. Each
        // item is registered with the manager by its target transform and filled in at once.
        foreach (UIItem item in elementsToBeUpdatedUI) {
            if (item.targetForInfo == null) {
                continue;
            }

            item.ID = IDIndexer;
            IDIndexer += 1;
            Box.ManagerClass.Instance.valuesUI.Add(item.targetForInfo, item.ID);
            UpdateUIValue(item);
        }

        this.SwitchSideButton.OnClickAsObservable().Subscribe(_ => {
            SwitchSideOfSideviewCam();
        });

        this.TurnObjectAroundButton.OnClickAsObservable().Subscribe(_ => {
            TurnAroundCurrObject();
        });

        // The ceiling and wall build toggles both open or close the detail build window, but only
        // the ceiling toggle also stores its flag here.
        this.buildCeilingsToggle.OnValueChangedAsObservable().Subscribe(UpdateCeilingBuildFlag);
        this.buildWallsToggle.OnValueChangedAsObservable().Subscribe(UpdateWallBuildFlag);
        // SwitchIsoView sets CeilingVisibilityToggle.isOn, which reaches NotifyCeilingToggle
        // through this subscription whenever the value actually changes.
        this.CeilingVisibilityToggle.OnValueChangedAsObservable().Subscribe(NotifyCeilingToggle);
        EverythingButCeilingVisibilityToggle.OnValueChangedAsObservable().Subscribe(NotifyEverythingButCeilingToggle);
        // Runs last, so it also covers controls made active by the steps above. FindObjectsOfType
        // skips inactive objects, so controls shown later get no handler from here.
        MakeUIElementsUnfocusOnMouseExit();
    }

    /// <summary>
    /// Asks for confirmation with method ID 3 when the room has any floors or outside walls; an
    /// empty room is imported at once.
    /// </summary>
    private void NotifyUserImportRoom()
    {
        if (Box.ManagerClass.Instance.floors.Count > 0 || Box.ManagerClass.Instance.outsideWallsOverall.Count > 0) {
            ActivateYesNoCheck(
                "Achtung: Durch das Importieren wird ihr aktueller Raum gelöscht. Wollen Sie das?", 3);
        } else {
            importButton.GetComponent<ImportRoomButton>().OnClick();
        }
    }

    /// <summary>
    /// Adds UnfocusOnMouseExit at most once per object. Buttons and toggles always get it, and
    /// input fields only when they are not listed in UIElementsThatDontNeedTheUnfocusScript.
    /// </summary>
    private void MakeUIElementsUnfocusOnMouseExit()
    {
        Button[] myButtons = (Button[]) FindObjectsOfType(typeof(Button));
        foreach (Button button in myButtons) {
            if (button.gameObject.GetComponent<UnfocusOnMouseExit>() == null) {
                button.gameObject.AddComponent<UnfocusOnMouseExit>();
            }
        }
        Toggle[] myToggles = (Toggle[]) FindObjectsOfType(typeof(Toggle));
        foreach (Toggle toggle in myToggles) {
            if (toggle.gameObject.GetComponent<UnfocusOnMouseExit>() == null) {
                toggle.gameObject.AddComponent<UnfocusOnMouseExit>();
            }
        }
        InputField[] myInputFields = (InputField[]) FindObjectsOfType(typeof(InputField));
        foreach (InputField myInputField in myInputFields) {
            if (elementNeedsUnfocusing(myInputField.gameObject) &&
                myInputField.gameObject.GetComponent<UnfocusOnMouseExit>() == null) {
                myInputField.gameObject.AddComponent<UnfocusOnMouseExit>();
            }
        }
    }

    /// <summary>
    /// Looks for Floor, then Wall, then BoxObject on the object and passes the first one found to
    /// the matching ChangeOpacity overload. It does nothing for null or when none of the three is
    /// present.
    /// </summary>
    void NotifyOpacityChange(GameObject itemObj, float value)
    {
        if (itemObj == null) {
            return;
        }
        System.Object item = itemObj.GetComponent<Floor>();
        if (item == null) {
            item = itemObj.GetComponent<Wall>();
        }

        if (item == null) {
            item = itemObj.GetComponent<BoxObject>();
        }

        if (item == null) {
            return;
        }

        // The runtime type is compared exactly, so a component whose type is a subclass of these
        // matches no branch and the change is dropped.
        if (item.GetType() == typeof(Floor)) {
            Box.ManagerClass.Instance.ChangeOpacity((Floor) item, value);
        }
        else if (item.GetType() == typeof(Wall)) {
            Box.ManagerClass.Instance.ChangeOpacity((Wall) item, value);
        }
        else if (item.GetType() == typeof(BoxObject)) {
            Box.ManagerClass.Instance.ChangeOpacity((BoxObject) item, value);
        }
    }

    /// <summary>
    /// Without an AdvancedSliderInput, the offset is sent straight away. With one, the update waits
    /// a frame and then reads the slider's current value instead of the event value, so several
    /// changes in one frame lead to a single call with the last value.
    /// </summary>
    async void NotifyOffsetXChange(float offset) {
        if (!offsetChangeQueued) {
            if (OffsetX.GetComponent<AdvancedSliderInput>() == null) {
                Box.ManagerClass.Instance.ChangeTextureOffset(offset, Box.ManagerClass.OFFSET.X);
            }
            else {
                offsetChangeQueued = true;
                await Observable.NextFrame();
                Box.ManagerClass.Instance.ChangeTextureOffset(OffsetX.value, Box.ManagerClass.OFFSET.X);
                offsetChangeQueued = false;
            }
        }
    }

    /// <summary>
    /// Works like the X handler for the Y axis. It shares offsetChangeQueued, so a pending X update
    /// also suppresses Y changes in that frame and the other way round.
    /// </summary>
    async void NotifyOffsetYChange(float offset) {
        if (!offsetChangeQueued) {
            if (OffsetY.GetComponent<AdvancedSliderInput>() == null) {
                Box.ManagerClass.Instance.ChangeTextureOffset(offset, Box.ManagerClass.OFFSET.Y);
            }
            else {
                offsetChangeQueued = true;
                await Observable.NextFrame();
                Box.ManagerClass.Instance.ChangeTextureOffset(OffsetY.value, Box.ManagerClass.OFFSET.Y);
                offsetChangeQueued = false;
            }
        }
    }

    void NotifyTextureModeChange(bool isSolo)
    {
        Box.ManagerClass.Instance.ChangeTextureMode(isSolo);
    }

    private void UpdateOpacitySlider(float value)
    {
        OpacitySlider.SetValue(value);
    }

    /// <summary>
    /// Applies the visibility, then writes the state back onto the toggle, so calls from
    /// SwitchIsoView leave the toggle matching the scene.
    /// </summary>
    private void NotifyCeilingToggle(bool isOn)
    {
        Box.ManagerClass.Instance.ToggleCeilings(isOn);
        CeilingVisibilityToggle.SetValue(isOn);
    }

    private void NotifyEverythingButCeilingToggle(bool isOn)
    {
        Box.ManagerClass.Instance.ToggleEverythingButCeilings(isOn);
        EverythingButCeilingVisibilityToggle.SetValue(isOn);
    }

    /// <summary>
    /// Input fields listed here get no UnfocusOnMouseExit component from
    /// MakeUIElementsUnfocusOnMouseExit.
    /// </summary>
    public GameObject[] UIElementsThatDontNeedTheUnfocusScript;

    /// <summary>
    /// Compares references, so it returns false only for an object that is itself in the list;
    /// children of listed objects are not matched.
    /// </summary>
    private bool elementNeedsUnfocusing(GameObject element)
    {
        foreach (GameObject skip in UIElementsThatDontNeedTheUnfocusScript) {
            if (skip == element.gameObject) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Build preferences. Init sets floors on and walls off, and BuildSettingFloors,
    /// BuildSettingWalls and UpdateCeilingBuildFlag set them later from the toggles.
    /// </summary>
    public bool userWantsFloors;
    public bool userWantsWalls;
    public bool isSelectingTex;
    public bool isSelectingGroundPlan;
    public bool isInputtingScaleFac;
    public bool userWantsCeiling;

    /// <summary>
    /// Stores the ceiling flag before calling TurnOnDetailBuildWindow, which reads it.
    /// </summary>
    private void UpdateCeilingBuildFlag(bool isOn)
    {
        userWantsCeiling = isOn;
        TurnOnDetailBuildWindow(isOn);
    }

    /// <summary>
    /// Only opens or closes the window; userWantsWalls is set separately through BuildSettingWalls.
    /// </summary>
    private void UpdateWallBuildFlag(bool isOn)
    {
        TurnOnDetailBuildWindow(isOn);
    }

    /// <summary>
    /// Turns four masks off, then turns the requested one on. None and ToolbarWithoutCut activate
    /// none of them, and blockingMaskToolbarExceptCut is not touched here. A value outside the enum
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public void SwitchBlockingMaskTo(BLOCKINGMASK maskType)
    {
        blockingMaskToolbar.SetActive(false);
        blockingMaskToolbarExceptBuild.SetActive(false);
        blockingMaskFullscreen.SetActive(false);
        blockingMaskForIsoView.SetActive(false);
        switch (maskType) {
            case BLOCKINGMASK.Toolbar:
                blockingMaskToolbar.SetActive(true);
                break;
            case BLOCKINGMASK.ToolbarWithoutBuild:
                blockingMaskToolbarExceptBuild.SetActive(true);
                break;
            case BLOCKINGMASK.FullScreen:
                blockingMaskFullscreen.SetActive(true);
                break;
            case BLOCKINGMASK.IsoCamView:
                blockingMaskForIsoView.SetActive(true);
                break;
            case BLOCKINGMASK.None:
            case BLOCKINGMASK.ToolbarWithoutCut:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(maskType), maskType, null);
        }
    }

    /// <summary>
    /// Sets interactivity for every active input field, button and toggle under the detail window;
    /// controls that are inactive at call time keep their state.
    /// </summary>
    public void IsDetailWindowInteractable(bool isOn)
    {
        foreach (InputField input in detailWindowParent.GetComponentsInChildren<InputField>()) {
            input.interactable = isOn;
        }
        foreach (Button button in detailWindowParent.GetComponentsInChildren<Button>()) {
            button.interactable = isOn;
        }
        foreach (Toggle toggle in detailWindowParent.GetComponentsInChildren<Toggle>()) {
            toggle.interactable = isOn;
        }
    }

    /// <summary>
    /// Any license type other than Full disables import and shows the demo elements; Full does the
    /// reverse.
    /// </summary>
    private void HandleDemoUIStuff()
    {
        if (license.Type != LicenseType.Full) {
            importButton.interactable = false;
            DemoStuff.SetActive(true);
        } else {
            importButton.interactable = true;
            DemoStuff.SetActive(false);
        }
    }

    /// <summary>
    /// Measures the gaps between the placed object and the wall it is on and writes them into the
    /// four distance fields. Half-widths come from invisible, unrotated copies of the object and
    /// the wall, so rotation does not change the collider bounds used; the copies are destroyed at
    /// once. Left and right gaps run along the wall's right axis at the object's height, and up and
    /// down gaps compare renderer bound extents.
    /// </summary>
    public void UpdateObjectDistanceRuler(Transform currObject, Transform currTarget)
    {
        float objExtentLeft = 0;
        float plusDistRightOfTarget = 0;
        if (lastUsedBoxobject == null || lastUsedBoxobject != currObject) {
            lastUsedBoxobject = currObject.gameObject;
            // The copy is detached and its renderers are hidden, so it is never drawn during the
            // moment it exists.
            GameObject dummy = Instantiate(currObject.gameObject);
            dummy.transform.parent = null;
            foreach (Renderer rend in dummy.transform.GetComponentsInChildren<Renderer>()) {
                rend.enabled =
                    false;
            }

            dummy.transform.rotation = Quaternion.Euler(0, 0, 0);
            objExtentLeft = dummy.GetComponentInChildren<Collider>().bounds.extents.x;
            // Divides the world extent by the copy's X scale; for example, an extent of 0.6 at
            // scale 2 gives 0.3.
            objExtentLeft = objExtentLeft / dummy.transform.localScale.x;
            DestroyImmediate(dummy);
        }

        if (lastUsedWall == null || lastUsedWall != currTarget) {
            lastUsedWall = currTarget.gameObject;
            GameObject dummy2 = Instantiate(currTarget.gameObject);
            foreach (Renderer rend in dummy2.transform.GetComponentsInChildren<Renderer>()) {
                rend.enabled =
                    false;
            }

            dummy2.transform.rotation = Quaternion.Euler(0, 0, 0);
            // The wall's extent is used as measured, without the scale division applied to the
            // object's extent.
            plusDistRightOfTarget = dummy2.GetComponentInChildren<Collider>().bounds.extents.x;
            DestroyImmediate(dummy2);
        }

        // A near-zero extent on either side stops the method, and the fields keep their old
        // values. Both extents start at 0 and are only set inside the two branches above.
        if (Math.Abs(plusDistRightOfTarget) < 0.001f || Math.Abs(objExtentLeft) < 0.001f) {
            return;
        }
        // Wall edge points on both sides are the center plus or minus the right axis times the
        // half-width, lifted to the object's height so the distance runs horizontally along the
        // wall. For example, a wall centered at x 0 with half-width 2 and an object at x 0.5 with
        // half-width 0.3 give 2.5 − 0.3 = 2.2 to one edge and 1.5 − 0.3 = 1.2 to the other.
        Vector3 outerBoxBorderFromLeft = currTarget.transform.position - currTarget.right * plusDistRightOfTarget;
        Vector3 outerBoxBorderFromRight = currTarget.transform.position + currTarget.right * plusDistRightOfTarget;

        outerBoxBorderFromLeft = new Vector3(outerBoxBorderFromLeft.x, currObject.transform.position.y,
            outerBoxBorderFromLeft.z);
        outerBoxBorderFromRight = new Vector3(outerBoxBorderFromRight.x, currObject.transform.position.y,
            outerBoxBorderFromRight.z);
        float distLeft = Vector3.Distance(currObject.transform.position, outerBoxBorderFromLeft) - objExtentLeft,
            distRight = Vector3.Distance(currObject.transform.position, outerBoxBorderFromRight) - objExtentLeft;

        // Seen from the other side, left and right are mirrored, so the two values are exchanged
        // while camFromFrontOrBack is false.
        if (!camFromFrontOrBack) {
            float tempDist = distRight;
            distRight = distLeft;
            distLeft = tempDist;
        }

        // The values are written crosswise: distLeft goes into the right field and distRight into
        // the left one, each rounded to two decimals before formatting.
        distRightInputField.UpdateValue(Parse.ToString(Math.Round(distLeft, 2)));
        distLeftInputField.UpdateValue(Parse.ToString(Math.Round(distRight, 2)));

        Vector3 upperObjBorder = new Vector3(currObject.transform.position.x,
            currObject.transform.position.y + currObject.GetComponentInChildren<Renderer>().bounds.extents.y,
            currObject.transform.position.z);
        Vector3 upperWallBorder = new Vector3(currTarget.transform.position.x,
            currTarget.transform.position.y + currTarget.GetComponentInChildren<Renderer>().bounds.extents.y,
            currTarget.transform.position.z);
        // The top gap is the wall top minus the object top. A result between −0.1 and 0 is made
        // positive, so −0.05 becomes 0.05 while −0.3 stays negative; Mathf.Sign(0) is 1, so 0 is
        // left unchanged.
        float distUp = upperWallBorder.y - upperObjBorder.y;
        if (Math.Abs(Mathf.Sign(distUp) + 1) < 0.001f && distUp >= -0.1f) {
            distUp = distUp * -1;
        }

        Vector3 lowerObjBorder = new Vector3(currObject.transform.position.x,
            currObject.transform.position.y -
            currObject.GetComponentInChildren<Renderer>().bounds.extents.y, currObject.transform.position.z);
        Vector3 lowerWallBorder = new Vector3(currTarget.transform.position.x,
            currTarget.transform.position.y -
            currTarget.GetComponentInChildren<Renderer>().bounds.extents.y, currTarget.transform.position.z);
        // The bottom gap is the object bottom minus the wall bottom, with the same handling of
        // small negative values as the top gap.
        float distDown = lowerObjBorder.y - lowerWallBorder.y;
        if (Math.Abs(Mathf.Sign(distDown) + 1) < 0.001f && distDown >= -0.1f) {
            distDown = distDown * -1;
        }

        distUpInputField.UpdateValue(Parse.ToString(Math.Round(distUp, 2)));
        distDownInputField.UpdateValue(Parse.ToString(Math.Round(distDown, 2)));
    }

    /// <summary>
    /// The anchored pattern accepts text only when the whole string is digits with an optional dot
    /// and fraction. For example, 12 gives 12, while 12 cm or an empty string gives -99.
    /// </summary>
    private float ReturnJustNumber(string text)
    {
        Regex rgx = new Regex("^[0-9]*(?:\\.[0-9]*)?$");
        string matchStr = rgx.Match(text).Value;
        if (matchStr.Equals(" ") || matchStr == null || matchStr.Equals("")) {
            return -99f;
        }
        return float.Parse(matchStr);
    }

    /// <summary>
    /// True only when all four stored paddings match the distance fields within 0.001.
    /// </summary>
    public bool NoPaddingChanges()
    {
        return ((Math.Abs(Box.ManagerClass.Instance.paddingObjUp - distUpInputField.DecimalValue.Value) < 0.001f)
                && (Math.Abs(Box.ManagerClass.Instance.paddingObjDown - distDownInputField.DecimalValue.Value) <
                    0.001f) &&
                (Math.Abs(Box.ManagerClass.Instance.paddingObjLeft - distLeftInputField.DecimalValue.Value) < 0.001f) &&
                (Math.Abs(Box.ManagerClass.Instance.paddingObjRight - distRightInputField.DecimalValue.Value) <
                 0.001f));
    }

    /// <summary>
    /// Copies one distance field into the matching manager padding: 0 is up, 1 down, 2 right and 3
    /// left; any other value changes nothing.
    /// </summary>
    public void BoxobjectManualPaddingChange(int dir)
    {
        switch (dir) {
            case 0:
                Box.ManagerClass.Instance.paddingObjUp = distUpInputField.DecimalValue.Value;
                break;
            case 1:
                Box.ManagerClass.Instance.paddingObjDown = distDownInputField.DecimalValue.Value;
                break;
            case 2:
                Box.ManagerClass.Instance.paddingObjRight = distRightInputField.DecimalValue.Value;
                break;
            case 3:
                Box.ManagerClass.Instance.paddingObjLeft = distLeftInputField.DecimalValue.Value;
                break;
        }
    }

    /// <summary>
    /// Toggles the placement camera, and the detail placement UI and blur follow its state. Leaving
    /// placement mode makes Camera.main the manager's camera again, clears the masks, disables the
    /// raycaster on the distance fields' root canvas and switches to overlay rendering; entering it
    /// enables the raycaster and renders in camera space. Iso view is left in either case, and a
    /// null target skips aiming the camera.
    /// </summary>
    public void SwitchPlacementMode(Transform target)
    {
        placementCam.SetActive(!placementCam.activeSelf);
        UIParentDetailPlacement.SetActive(placementCam.activeSelf);
        fullScreenBlur.SetActive(placementCam.activeSelf);
        if (placementCam.activeSelf == false) {
            // Camera.main is found by the MainCamera tag, which SwitchIsoView moves between the
            // cameras.
            Box.ManagerClass.Instance.mainCam = Camera.main;
            SwitchBlockingMaskTo(BLOCKINGMASK.None);
            distLeftInputField.transform.root.GetComponent<GraphicRaycaster>().enabled = false;
            GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        } else {
            distLeftInputField.transform.root.GetComponent<GraphicRaycaster>().enabled = true;
            GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        }

        if (isoCam.activeSelf) {
            SwitchIsoView();
        }

        if (target == null) {
            return;
        }

        SetNewSideviewTarget(target);
        InitialSetCamToSideviewTarget(target);
    }

    public void SetNewSideviewTarget(Transform target)
    {
        this.currSideviewTarget = target;
    }

    public void SetNewSideviewObject(Transform target)
    {
        this.currSideViewObject = target;
    }

    /// <summary>
    /// Places the camera 5 units in front of the target along its forward axis and turns it 180
    /// degrees in yaw so it looks back at the target. For example, a target at the origin facing +Z
    /// puts the camera at (0, 0, 5) looking toward −Z.
    /// </summary>
    public void InitialSetCamToSideviewTarget(Transform target)
    {
        Vector3 newCamPos = target.position;
        newCamPos += target.forward * 5;
        placementCam.transform.position = newCamPos;
        placementCam.transform.rotation = Quaternion.Euler(target.transform.rotation.eulerAngles.x,
            target.transform.rotation.eulerAngles.y - 180, target.transform.rotation.eulerAngles.z);
    }

    /// <summary>
    /// Turns the camera 180 degrees in yaw, then places it 5 units from the target on the side
    /// facing the way it now looks. The negated dot product of the target's forward and the
    /// camera's forward is −1 when both point the same way and +1 when they are opposite, so a
    /// camera now looking along the target's forward lands at target − forward × 5. It then flips
    /// camFromFrontOrBack and refreshes the ruler with the manager's current object target.
    /// </summary>
    public void SwitchSideOfSideviewCam()
    {
        if (this.currSideviewTarget == null) {
            return;
        }

        placementCam.transform.rotation = Quaternion.Euler(placementCam.transform.rotation.eulerAngles.x,
            placementCam.transform.rotation.eulerAngles.y - 180, placementCam.transform.rotation.eulerAngles.z);
        Vector3 newCamPos = this.currSideviewTarget.position;
        var currentTargetIsBehindTarget = -Vector3.Dot(this.currSideviewTarget.forward,
            placementCam.transform.forward);
        newCamPos += currentTargetIsBehindTarget * (this.currSideviewTarget.forward.normalized * 5);

        placementCam.transform.position = newCamPos;
        camFromFrontOrBack = !camFromFrontOrBack;
        UpdateObjectDistanceRuler(this.currSideViewObject, Box.ManagerClass.Instance.currObjTarget.transform);
    }

    /// <summary>
    /// Adds 180 degrees of yaw to the placed object, and does nothing while no side view object is
    /// set.
    /// </summary>
    private void TurnAroundCurrObject()
    {
        if (currSideViewObject == null) {
            return;
        }

        currSideViewObject.transform.rotation = Quaternion.Euler(currSideViewObject.transform.rotation.eulerAngles.x,
            currSideViewObject.transform.rotation.eulerAngles.y + 180,
            currSideViewObject.transform.rotation.eulerAngles.z);
    }

    /// <summary>
    /// Ends scale input and stores the factor in the static globalScaleFactor.
    /// </summary>
    public void TurnOffUserInputScale(float value)
    {
        isInputtingScaleFac = false;
        Box.ManagerClass.globalScaleFactor = value;
    }

    /// <summary>
    /// A button found under an element is always disabled. A toggle is disabled only in cutting
    /// mode and never on the element named CuttingModeToggle. Only the first toggle or button under
    /// each element is touched, and an element that has a toggle is never checked for a button.
    /// </summary>
    public void DeactivateElements(GameObject[] elements)
    {
        foreach (GameObject element in elements) {
            if (element.GetComponentInChildren<Toggle>()) {
                if (element.transform.name != "CuttingModeToggle" && Box.ManagerClass.state == MODE.CUTTING) {
                    element.GetComponentInChildren<Toggle>().interactable = false;
                }
            } else if (element.GetComponentInChildren<Button>()) {
                element.GetComponentInChildren<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Re-enables the first toggle, or else the first button, under each freeform element only;
    /// module and object elements are not affected.
    /// </summary>
    public void ActivateUIElements()
    {
        foreach (GameObject go in elementsFreeformUI) {
            if (go.GetComponentInChildren<Toggle>()) {
                go.GetComponentInChildren<Toggle>().interactable = true;
            } else if (go.GetComponentInChildren<Button>()) {
                go.GetComponentInChildren<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Drives the arrow object and the ArrowActive bool of its animator together.
    /// </summary>
    public void SetUIArrowActive(bool isOn)
    {
        UIArrow.SetActive(isOn);
        UIArrow.GetComponentInChildren<Animator>().SetBool("ArrowActive", isOn);
    }

    public void ActivatePlanLoadingButton()
    {
        planBuildingElement.SetActive(true);
    }

    public void DeactivatePlanLoadingButton()
    {
        planBuildingElement.SetActive(false);
    }

    /// <summary>
    /// Only items of TYPE.Y are handled: the target's local Y scale is written as text into the
    /// item's DecimalInputField. An item without that field logs an error, and other types or items
    /// without a target are ignored.
    /// </summary>
    public void UpdateUIValue(UIItem item)
    {
        if (item.targetForInfo == null) {
            return;
        }

        if (item.type == UIItem.TYPE.Y) {
            DecimalInputField deciInput = item.GetComponent<DecimalInputField>();
            if (deciInput != null) {
                deciInput.UpdateValue(
                    Parse.ToString(item.targetForInfo.localScale.y));
            } else {
                Debug.LogError(item.gameObject.name +" is using an old InputField but we do not support those anymore. Use DecimalInputField or any specific (ranged) type");
            }
        }
    }

    /// <summary>
    /// SwitchPlacementMode toggles, so this leaves placement mode without aiming the camera only
    /// when placement mode is on; a call while it is off turns it on.
    /// </summary>
    public void NotifyEndDetailPlacement()
    {
        SwitchPlacementMode(null);
    }

    public void NotifyObjectDetailPlacementReset()
    {
        Box.ManagerClass.Instance.userRequestedObjectResetPos = true;
    }

    /// <summary>
    /// Flips isSelectingTex on the controller held in the manager's UIC field, not through this
    /// instance directly.
    /// </summary>
    public void NotifyUserSelectingTex()
    {
        bool isActive = !Box.ManagerClass.Instance.UIC.isSelectingTex;
        Box.ManagerClass.Instance.UIC.isSelectingTex = isActive;
    }

    public void ChangeColorOfCeiling(Color col)
    {
        Box.ManagerClass.Instance.SetColorCeilings(col);
    }

    public void ChangeColorOfSelected(Color col)
    {
        Box.ManagerClass.Instance.SetColorSelected(col);
    }

    /// <summary>
    /// Shows or hides the texture detail group and, when it is shown, loads the selected item's
    /// settings into the controls. Walls read the first of their current material property sets and
    /// unlock the cube mapping toggle. Other items read their Item and renderer material and lock
    /// cube mapping. With nothing selected, the group is shown but left unfilled.
    /// </summary>
    public void UpdateDetailWindow(bool shouldBeOn)
    {
        detailSettingsGroupUI.SetActive(shouldBeOn);
         if (shouldBeOn)
        {
            NotifyColorPickerCheck(true); 
            if (Box.ManagerClass.selectedItem == null) {
                Debug.Log("Item is null");
                return;
            }
            // Falls back to a BoxObject component when no Item is found on the selected object.
            Item item = Box.ManagerClass.selectedItem.GetComponent<Item>();
            if (item == null) {
                item = Box.ManagerClass.selectedItem.GetComponent<BoxObject>();
            }

            Wall wall = Box.ManagerClass.selectedItem.GetComponent<Wall>();
            if (wall == null) {
                CubeMappingDisabledImage.gameObject.SetActive(true);
                CubeMappingToggle.interactable = false;
                if (TextureModeSoloToggle != null) {
                    TextureModeSoloToggle.SetValue(item.TextureModeSolo);
                }

                if (item.CustomMaterial == CustomMaterial.Glas) {
                    GlasMaterialToggle.SetValue(true);
                }
                else {
                    GlasMaterialToggle.SetValue(false);
                }
                TexRotationSlider.SetValue(Box.ManagerClass.selectedItem.GetComponent<Item>().TextureRotation);
                OpacitySlider.SetValue(Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>().material.color.a);
                Texture2D tex =
                    Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>().material.mainTexture as
                        Texture2D;
                
                // The preview sprite is rebuilt only when the texture has changed, so no new
                // Sprite is made on every refresh; its pivot is the center.
                if (tex != null) {
                    Sprite currSprite = detailSettingsGroupUI.transform.Find("DetailTexture").Find("SampleForTexture")
                        .GetComponent<Image>().sprite;
                    if (currSprite == null || currSprite.texture == null || currSprite.texture != tex) {
                        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),
                            new Vector2(0.5f, 0.5f));
                        detailSettingsGroupUI.transform.Find("DetailTexture").Find("SampleForTexture")
                            .GetComponent<Image>().sprite = sprite;
                    }
                    TexScaleSliderX.SetValue(Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>()
                        .material.mainTextureScale.x);
                    TexScaleSliderY.SetValue(Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>()
                        .material.mainTextureScale.y);
                    OffsetX.SetValue(Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>()
                        .material.mainTextureOffset.x);
                    OffsetY.SetValue(Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>()
                        .material.mainTextureOffset.y);
                } else {
                    detailSettingsGroupUI.transform.Find("DetailTexture").Find("SampleForTexture")
                        .GetComponent<Image>().sprite = null;
                    TexScaleSliderX.SetValue(1);
                    TexScaleSliderY.SetValue(1);
                    OffsetX.SetValue(1);
                    OffsetY.SetValue(1);
                }
            } else {
                CubeMappingDisabledImage.gameObject.SetActive(!Box.ManagerClass.Instance.isCubeMappingOn);
                CubeMappingToggle.interactable = true;
                // Only the first material property set is shown, and First() throws if the wall
                // returns none.
                MaterialProperties currMaterialProp = wall.GetCurrentMaterialProps().First();

                if (TextureModeSoloToggle != null) {
                    TextureModeSoloToggle.SetValue(currMaterialProp.TextureModeSolo);
                }

                if (currMaterialProp.CustomMaterial == CustomMaterial.Glas) {
                    GlasMaterialToggle.SetValue(true);
                }
                else {
                    GlasMaterialToggle.SetValue(false);
                }
                
                TexRotationSlider.SetValue(currMaterialProp.TextureRotation);
                OpacitySlider.SetValue(currMaterialProp.Col.a);
                Texture2D tex = currMaterialProp.Texture;
                
                if (tex != null) {
                    Sprite currSprite = detailSettingsGroupUI.transform.Find("DetailTexture").Find("SampleForTexture")
                        .GetComponent<Image>().sprite;
                    if (currSprite == null || currSprite.texture == null || currSprite.texture != tex) {
                        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),
                            new Vector2(0.5f, 0.5f));
                        detailSettingsGroupUI.transform.Find("DetailTexture").Find("SampleForTexture")
                            .GetComponent<Image>().sprite = sprite;
                    }

                    TexScaleSliderX.SetValue(currMaterialProp.TexTilingValue.x);
                    TexScaleSliderY.SetValue(currMaterialProp.TexTilingValue.y);
                    OffsetX.SetValue(currMaterialProp.TextureOffset.x);
                    OffsetY.SetValue(currMaterialProp.TextureOffset.y);
                } else {
                    detailSettingsGroupUI.transform.Find("DetailTexture").Find("SampleForTexture")
                        .GetComponent<Image>().sprite = null;
                    TexScaleSliderX.SetValue(1);
                    TexScaleSliderY.SetValue(1);
                    OffsetX.SetValue(1);
                    OffsetY.SetValue(1);
                }
            }
            
        } else {
            NotifyColorPickerCheck(false);
        }
    }

    /// <summary>
    /// Writes the name to the manager and both text fields before NotifyRoomNameCheck, which reads
    /// roomNameUI.text.
    /// </summary>
    public void UpdateRoomName(string roomName)
    {
        Box.ManagerClass.Instance.currRoomName = roomName;
        this.roomNameUI.text = roomName;
        this.roomNameFAT.text = roomName; 
        NotifyRoomNameCheck();
    }

    public void SwitchInteractionClearButton(bool isOn)
    {
        clearButton.interactable = isOn;
    }

    /// <summary>
    /// Retargets every item only when a wall is selected: plain walls use their own transform and
    /// module walls their parent's, then each item's field is refreshed. Otherwise items keep their
    /// old targets and values.
    /// </summary>
    public void UpdateUIValue()
    {
        foreach (UIItem item in this.elementsToBeUpdatedUI) {
            if (Box.ManagerClass.selectedItem != null
                && Box.ManagerClass.selectedItem.GetComponent<Item>().Type == TYPE.WALL) {
                if (Box.ManagerClass.selectedItem.GetComponent<Item>().IsModule == false) {
                    item.targetForInfo = Box.ManagerClass.selectedItem.transform;
                } else {
                    item.targetForInfo = Box.ManagerClass.selectedItem.transform.parent.transform;
                }
                UpdateUIValue(item);
            }
        }
    }

    /// <summary>
    /// SetValueAndForceNotify notifies region subscribers even when the region has not changed.
    /// </summary>
    public void UpdateRoomRegion(string region)
    {
        Box.ManagerClass.Instance.RoomRegion.SetValueAndForceNotify(region);
    }

    public void BuildSettingFloors(bool isOn)
    {
        userWantsFloors = isOn;
    }

    /// <summary>
    /// The window closes only when turnOn is false and neither ceiling nor wall building is wanted.
    /// For example, turning the wall toggle off while userWantsCeiling is true keeps it open. Every
    /// call notifies subscribers.
    /// </summary>
    public void TurnOnDetailBuildWindow(bool turnOn)
    {
        if (!turnOn && !userWantsCeiling && !userWantsWalls) {
            DetailBuildWindowActive.SetValueAndForceNotify(false);
        } else {
            DetailBuildWindowActive.SetValueAndForceNotify(true);
        }
    }

    public void BuildSettingWalls(bool isOn)
    {
        userWantsWalls = isOn;
    }

    /// <summary>
    /// Switches between the iso camera and the main camera by flipping each one's active state.
    /// Setting CeilingVisibilityToggle.isOn fires its subscription when the value changes, and both
    /// directions end with SwitchFloorOpacity.
    /// </summary>
    public void SwitchIsoView()
    {
        isoCam.SetActive(!isoCam.activeSelf);
        Box.ManagerClass.Instance.mainCam.gameObject.SetActive(!Box.ManagerClass.Instance.mainCam.gameObject.activeSelf);
        rotateCamButton.SetActive(isoCam.activeSelf);
        CeilingVisibilityToggle.isOn = isoCam.activeSelf;
        Box.ManagerClass.Instance.SwitchBoxObjectVisibility(isoCam.activeSelf);

        // Entering iso view forces all geometry visible and turns the build toggle and build mode
        // off. It clears highlighting and selection, closes the detail window and switches to
        // overlay rendering. It also disables freeform toggles except on elements with a UIToggle,
        // turns the iso mask on, greys the tab labels and aims the camera at the floors' center.
        if (isoCam.activeSelf) {
            NotifyEverythingButCeilingToggle(true);
            NotifyCeilingToggle(true);
            buildToggle.interactable = false;
            DeactivateAllHighlighting(true);
            UpdateDetailWindow(false);
            GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            Box.ManagerClass.Instance.buildModeOn = false;
            Box.ManagerClass.Instance.BuildModeActive(false);

            foreach (GameObject element in elementsFreeformUI) {
                if (element.GetComponent<UIToggle>() ==
                    null && element.GetComponentInChildren<Toggle>() != null) {
                    element.GetComponentInChildren<Toggle>().interactable = false;
                }
            }

            SwitchBlockingMaskTo(BLOCKINGMASK.IsoCamView);

            // Moving the MainCamera tag makes Camera.main return the iso camera while this view is
            // active.
            isoCam.transform.tag = "MainCamera";
            Box.ManagerClass.Instance.mainCam.transform.tag = "Untagged";

            foreach (CategoryToggleUI ktv in ReiterKarten) {
                ktv.GetComponentInChildren<Text>().color = Color.grey;
            }

            isoCam.transform.LookAt(Box.ManagerClass.Instance.CenterPosFloors());
        } else {
            // Leaving iso view re-enables the build and freeform toggles and sets the canvas's
            // world camera to the manager's camera. It also stops auto rotation, enables the zoom
            // buttons and turns the tab labels white.
            buildToggle.interactable = true;
            SwitchBlockingMaskTo(BLOCKINGMASK.None);
            GetComponent<Canvas>().worldCamera = Box.ManagerClass.Instance.mainCam;

            foreach (GameObject element in elementsFreeformUI) {
                if (element.GetComponentInChildren<Toggle>() != null) {
                    element.GetComponentInChildren<Toggle>().interactable = true;
                }
            }

            isoCam.transform.tag = "Untagged";
            Box.ManagerClass.Instance.mainCam.transform.tag = "MainCamera";
            isoCam.GetComponent<AutoRotateAround>().enabled = false;
            foreach (Button zoomButton in zoomButtons) {
                zoomButton.interactable = true;
            }

            foreach (CategoryToggleUI ktv in ReiterKarten) {
                ktv.GetComponentInChildren<Text>().color = Color.white;
            }
        }

        Box.ManagerClass.Instance.SwitchFloorOpacity();
    }

    /// <summary>
    /// Method ID 2 makes a Yes answer call Application.Quit.
    /// </summary>
    public void QuitApp()
    {
        ActivateYesNoCheck(2);
    }

    /// <summary>
    /// Passes delAll straight to the manager and stops any scale factor input.
    /// </summary>
    public void Clear(bool delAll)
    {
        Box.ManagerClass.Instance.Clear(delAll);
        isInputtingScaleFac = false;
    }

    /// <summary>
    /// Restores the highlighted item: floors get their stored color back with alpha 0.5 outside iso
    /// view and 1 inside it, and other items get outline width 0. With alsoDeactivateSelection, the
    /// selected item gets the same restore and layer 0 and is then cleared.
    /// </summary>
    public void DeactivateAllHighlighting(bool alsoDeactivateSelection)
    {
        if (Item.CurrHighlighted != null) {
            if (Item.CurrHighlighted.Type == TYPE.FLOOR) {
                Color currentColor =
                    Item.CurrHighlighted.GetComponent<Floor>()
                        .Col;
                if (!isoCam.activeSelf) {
                    Item.CurrHighlighted.GetComponentInChildren<Renderer>().material.color =
                        new Color(currentColor.r, currentColor.g, currentColor.b, 0.5f);
                } else {
                    Item.CurrHighlighted.GetComponentInChildren<Renderer>().material.color =
                        new Color(currentColor.r, currentColor.g, currentColor.b, 1);
                }
            } else {
                Item.CurrHighlighted.GetComponentInChildren<Renderer>().material.SetFloat("_OutlineWidth", 0.0f);
            }

            Item.CurrHighlighted = null;
        }

        if (Box.ManagerClass.selectedItem != null & alsoDeactivateSelection) {
            // Layer 0 is Unity's Default layer.
            Box.ManagerClass.selectedItem.layer = 0;
            Item item = Box.ManagerClass.selectedItem.GetComponent<Item>();
            if (item == null) {
                return;
            }

            if (item.Type == TYPE.FLOOR) {
                Color currentColor = item.GetComponent<Floor>().Col;
                if (isoCam.activeSelf == false) {
                    item.GetComponentInChildren<Renderer>().material.color =
              new Color(currentColor.r, currentColor.g, currentColor.b, 0.5f);
                }
                else {
                      item.GetComponentInChildren<Renderer>().material.color =
                        new Color(currentColor.r, currentColor.g, currentColor.b, 1);
                }
            } else {
                item.GetComponentInChildren<Renderer>().material.SetFloat("_OutlineWidth", 0.0f);
            }

            Box.ManagerClass.selectedItem = null;
        }
    }

    /// <summary>
    /// Does nothing while the pointer is over UI or the color picker is in use, and clears only the
    /// previous highlight, not the selection. A selected item is not stored as CurrHighlighted, so
    /// a later DeactivateAllHighlighting(false) does not remove its coloring. Floors are tinted
    /// through _Color, and other items get an outline of width 2 in the chosen color.
    /// </summary>
    public void HighlightGivenElement(Item item, bool isBeingSelected)
    {
        if (IsUserInteractingWithUI()) {
            return;
        }

        Box.ManagerClass.Instance.UIC.DeactivateAllHighlighting(false);
        Item.CurrHighlighted = item;
        Color col = Colors.Highlighted;
        if (isBeingSelected) {
            col = Colors.Selected;
            Item.CurrHighlighted = null;
        }
        if (item.GetComponent<Item>().Type == TYPE.FLOOR) {
            item.GetComponentInChildren<Renderer>().material.SetColor("_Color", col);
        } else {
            item.GetComponentInChildren<Renderer>().material.SetFloat("_OutlineWidth", 2);
            item.GetComponentInChildren<Renderer>().material.SetColor("_OutlineColor", col);
        }
    }

    /// <summary>
    /// Reads the pointer data for id -1 and reports UI use when any hovered object is on layer 5,
    /// or at any time while the color picker is in use.
    /// </summary>
    public bool IsUserInteractingWithUI()
    {
        if (isUsingColorPicker) { return true; }
        List<GameObject> objectsStandingOnMe = ExtendedStandaloneInputModule.GetPointerEventData(-1).hovered;
        foreach (GameObject go in objectsStandingOnMe) {
            if (go.layer == 5) {
                // user is interacting with any UI element
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The index doubles as the dialog method ID: 0 clears without delAll, 1 clears with it, 2
    /// quits and 3 imports.
    /// </summary>
    public void DeletionHandler(int indexDelType)
    {
        ActivateYesNoCheck(indexDelType);
    }

    /// <summary>
    /// Shows the question on the dialog panel, which is the text's grandparent, blocks the full
    /// screen, shows the Yes and No buttons and starts the coroutine that waits for the answer.
    /// ChangeUserAnswer hides the dialog at once, and the coroutine runs the action on its next
    /// frame.
    /// </summary>
    public void ActivateYesNoCheck(string question, int methodID)
    {
        UserCheckQuestion.text = question;
        SwitchBlockingMaskTo(BLOCKINGMASK.FullScreen);
        UserCheckQuestion.transform.parent.parent.gameObject.SetActive(true);
        foreach (Button button in UserCheckYesNoButtons) {
            button.gameObject.SetActive(true);
        }

        StartCoroutine(WaitForUserInputToStartMethod(methodID));
    }

    public void ActivateYesNoCheck(int methodID)
    {
        ActivateYesNoCheck("Sind Sie sicher, dass Sie das tun möchten?", methodID);
    }

    /// <summary>
    /// Opens the same dialog with only the OK button. ID -1 matches no action, so any non-default
    /// answer just resets the dialog.
    /// </summary>
    public void ActivateOkCheck(string message)
    {
        UserCheckQuestion.text = message;
        SwitchBlockingMaskTo(BLOCKINGMASK.FullScreen);
        UserCheckQuestion.transform.parent.parent.gameObject.SetActive(true);
        UserCheckOkButton.gameObject.SetActive(true);
        StartCoroutine(WaitForUserInputToStartMethod(-1));
    }

    private void DeactivateYesNoCheck()
    {
        UserCheckQuestion.text = "";
        SwitchBlockingMaskTo(BLOCKINGMASK.None);
        UserCheckQuestion.transform.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 1 means Yes, 2 means No and anything else means Default. Every call hides the dialog and
    /// unblocks the screen, including the reset with 0.
    /// </summary>
    public void ChangeUserAnswer(int answer)
    {
        switch (answer) {
            case 1:
                currUserAnswer = UserAnswer.Yes;
                break;
            case 2:
                currUserAnswer = UserAnswer.No;
                break;
            default:
                currUserAnswer = UserAnswer.Default;
                break;
        }

        DeactivateYesNoCheck();
    }

    /// <summary>
    /// Returns the answer to Default and hides all answer buttons, so the next dialog starts with
    /// only the buttons it turns on.
    /// </summary>
    private void ResetUserAnswer()
    {
        ChangeUserAnswer(0);
        UserCheckOkButton.gameObject.SetActive(false);
        foreach (Button button in UserCheckYesNoButtons) {
            button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Polls once per frame until an answer other than Default arrives. No cancels IDs 0 to 3, and
    /// Yes runs the mapped action: 0 is Clear(false), 1 is Clear(true), 2 quits and 3 imports. Any
    /// other ID, such as -1 from ActivateOkCheck, runs nothing, and the answer is reset on every
    /// path.
    /// </summary>
    private IEnumerator WaitForUserInputToStartMethod(int methodID)
    {
        while (currUserAnswer == UserAnswer.Default) {
            yield return null;
        }

        switch (methodID) {
            case 0:
                if (this.currUserAnswer == UserAnswer.No) {
                    ResetUserAnswer();
                    yield break;
                }
                Clear(false);
                break;
            case 1:
                if (this.currUserAnswer == UserAnswer.No) {
                    ResetUserAnswer();
                    yield break;
                }
                Clear(true);
                break;
            case 2:
                if (this.currUserAnswer == UserAnswer.No) {
                    ResetUserAnswer();
                    yield break;
                }
                Application.Quit();
                break;
            case 3:
                if (this.currUserAnswer == UserAnswer.No) {
                    ResetUserAnswer();
                    yield break;
                }

                importButton.GetComponent<ImportRoomButton>().OnClick();
                break;
        }

        ResetUserAnswer();
    }

    /// <summary>
    /// Ignored in iso view. It sets the manager state from the mode name, then returns early when
    /// the matching tab is already open (with the state already written) or when the state did not
    /// change; unknown names leave the state as it was and return. Otherwise freeform and object
    /// elements are hidden, freeform building ends, the build window is asked to close and the new
    /// mode's elements are shown.
    /// </summary>
    public void SwitchToMode(string mode)
    {
        if (isoCam.activeSelf) {
            return;
        }

        MODE currMode = Box.ManagerClass.state;
        switch (mode) {
            case "FREEFORM":
                Box.ManagerClass.state = MODE.FREEFORM;
                if (ReiterKarten[0].IsActive.Value) {
                    return;
                }
                ReiterKarten[0].SetActive(true);
                ReiterKarten[1].SetActive(false);

                break;
            case "MODULES":
                Box.ManagerClass.state = MODE.MODULES;
                break;
            case "OBJECTS":
                Box.ManagerClass.state = MODE.OBJECTS;
                if (ReiterKarten[1].IsActive.Value) {
                    return;
                }
                ReiterKarten[0].SetActive(false);
                ReiterKarten[1].SetActive(true);

                break;
        }

        if (currMode == Box.ManagerClass.state) {
            return;
        }
        foreach (GameObject freeform in elementsFreeformUI) {
            freeform.SetActive(false);
        }
        foreach (GameObject objects in elementsObjectsUI) {
            objects.SetActive(false);
        }

        Box.ManagerClass.Instance.UIn.EndFreeformBuilding();
        // The build window closes here only if no ceiling or wall building is wanted.
        TurnOnDetailBuildWindow(false);

        switch (Box.ManagerClass.state) {
            case MODE.FREEFORM:
                // For each freeform element, every active toggle under this controller except the
                // two visibility toggles is turned off. This repeats once per element, and the
                // object type is then reset to NONE.
                foreach (GameObject go in elementsFreeformUI) {
                    go.SetActive(true);
                    Toggle[] toggles = GetComponentsInChildren<Toggle>();
                    foreach (Toggle toggle in toggles) {
                        if (toggle == EverythingButCeilingVisibilityToggle ||
                            toggle == CeilingVisibilityToggle) {
                            continue;
                        }
                        toggle.isOn = false;
                    }
                }

                SwitchObjectType(0);
                break;
            case MODE.MODULES:
                foreach (GameObject go in elementsModulesUI) {
                    go.SetActive(true);
                }

                break;
            case MODE.OBJECTS:
                foreach (GameObject go in elementsObjectsUI) {
                    go.SetActive(true);
                }

                DeactivateAllHighlighting(true);
                break;
        }
    }

    public void NotifyObjDummySpawn()
    {
        Box.ManagerClass.Instance.SpawnObjBuildDummy();
    }

    /// <summary>
    /// Clears the build dummy and turns build mode off before switching. 0 gives NONE, 1 WINDOWS
    /// and 2 DOORS; any other value keeps the previous type. Subscribers are notified in every
    /// case.
    /// </summary>
    public void SwitchObjectType(int typeValue)
    {
        Box.ManagerClass.Instance.ClearBuildDummy();
        Box.ManagerClass.Instance.BuildModeActive(false);
        switch (typeValue) {
            case 0:
                currObjType = OBJTYPE.NONE;
                break;
            case 1:
                currObjType = OBJTYPE.WINDOWS;
                break;
            case 2:
                currObjType = OBJTYPE.DOORS;
                break;
        }

        objTypeChangedSubject.OnNext(currObjType);
    }

    public OBJTYPE GetCurrBuildType()
    {
        return currObjType;
    }

    /// <summary>
    /// Export is enabled only with a non-empty room name. The display text mirrors that name or is
    /// cleared, and the manager checks the name either way.
    /// </summary>
    public void NotifyRoomNameCheck()
    {
        bool nameIsPositive = !String.IsNullOrEmpty(roomNameUI.text);
        if (nameIsPositive) {
            exportButton.interactable = true;
            roomNameFAT.text = this.roomNameUI.text;
        } else {
            exportButton.interactable = false;
            roomNameFAT.text = "";
        }
        Box.ManagerClass.Instance.RoomNameCheck(this.roomNameUI.text);
    }

    /// <summary>
    /// 1 zooms out and -1 zooms in; other values do nothing. Orthographic cameras change size by 1
    /// and stop shrinking once the size is 2 or less, so 3 goes to 2 and then stays. Perspective
    /// cameras move 5 units along their view and re-aim at the floors' center, and after zooming in
    /// to a height of 5 or less they step 5 units back along the new view direction.
    /// </summary>
    public void ChangeCameraSetting(int zoomType)
    {
        if (zoomType == 1) {
            if (Box.ManagerClass.Instance.mainCam.orthographic) {
                Box.ManagerClass.Instance.mainCam.orthographicSize = Box.ManagerClass.Instance.mainCam.orthographicSize + 1;
            } else {
                Box.ManagerClass.Instance.mainCam.transform.position += -Box.ManagerClass.Instance.mainCam.transform.forward * 5;
                Box.ManagerClass.Instance.mainCam.transform.LookAt(Box.ManagerClass.Instance.CenterPosFloors());
            }

        } else if (zoomType == -1) {
            if (Box.ManagerClass.Instance.mainCam.orthographic) {
                if (Box.ManagerClass.Instance.mainCam.orthographicSize > 2) {
                    Box.ManagerClass.Instance.mainCam.orthographicSize = Box.ManagerClass.Instance.mainCam.orthographicSize - 1;
                }
            } else {
                Box.ManagerClass.Instance.mainCam.transform.position += Box.ManagerClass.Instance.mainCam.transform.forward * 5;
                Box.ManagerClass.Instance.mainCam.transform.LookAt(Box.ManagerClass.Instance.CenterPosFloors());
                if (Box.ManagerClass.Instance.mainCam.transform.position.y <= 5) {
                    Box.ManagerClass.Instance.mainCam.transform.position +=
                        -Box.ManagerClass.Instance.mainCam.transform.forward * 5;
                }
            }
        }
    }

    /// <summary>
    /// Only in iso view: toggles auto rotation and keeps the zoom buttons disabled while it runs.
    /// </summary>
    public void ActivateCamRotation()
    {
        if (isoCam.activeSelf) {
            isoCam.GetComponent<AutoRotateAround>().enabled = !isoCam.GetComponent<AutoRotateAround>().enabled;
            foreach (Button zoomButton in zoomButtons) {
                zoomButton.interactable = !isoCam.GetComponent<AutoRotateAround>().enabled;
            }
        }
    }

    /// <summary>
    /// Leaves iso view first, so the ground plan is built from the normal view.
    /// </summary>
    public void NotifyGroundPlanBuilding()
    {
        if (isoCam.activeSelf) {
            SwitchIsoView();
        }

        Box.ManagerClass.Instance.BuildGroundPlan();
    }

    public void NotifyGroundPlanSwitch()
    {
        Box.ManagerClass.Instance.SwitchGroundPlanState();
    }

    /// <summary>
    /// Falls back to the highlighted item when no target is passed, and returns when there is
    /// neither.
    /// </summary>
    public void NotifyGlasMaterialSwap(GameObject target, bool shouldBeGlass)
    {
        if (target == null) {
            if (Item.CurrHighlighted != null) { target = Item.CurrHighlighted.gameObject; }
            else { return; }
        }
        Box.ManagerClass.Instance.SwapGlasMaterial(target, shouldBeGlass);
    }

    /// <summary>
    /// Runs only when an item is selected and its texture is not the default grid texture, then
    /// sends the current slider values for both axes.
    /// </summary>
    public void NotifyTextureScaleChange()
    {
        if (Box.ManagerClass.selectedItem != null
            && Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>().material.mainTexture != Box.ManagerClass.Instance.boxGridDefaultTex) {
            Box.ManagerClass.Instance.UpdateTextureScale(Box.ManagerClass.selectedItem.GetComponentInChildren<Renderer>().material.mainTexture as Texture2D, TexScaleSliderX.value, TexScaleSliderY.value);
        }
    }

    public void NotifyStartPointSetting()
    {
        Box.ManagerClass.Instance.SetStartPoint();
    }

    /// <summary>
    /// Refreshes the detail window after clearing, so the controls show the item without its
    /// texture.
    /// </summary>
    public void NotifyClearTexture()
    {
        Box.ManagerClass.Instance.ClearTexture();
        UpdateDetailWindow(true);
    }

    public void NotifyColorPickerCheck(bool isOn)
    {
        CheckColorPickerUI(isOn);
    }

    /// <summary>
    /// Uses the same target fallback as NotifyGlasMaterialSwap.
    /// </summary>
    public void NotifyTextureRotationChange(GameObject target, float value)
    {
        if (target == null) {
            if (Item.CurrHighlighted != null) { target = Item.CurrHighlighted.gameObject; }
            else { return; }
        }
        Box.ManagerClass.Instance.ChangeTextureRotation(target, value);
    }

    public void NotifyCuttingModeSwitch(bool isOn)
    {
        Box.ManagerClass.Instance.SwitchCuttingMode(isOn);
    }

    private void CheckColorPickerUI(bool isOn)
    {
    }

    /// <summary>
    /// In object mode, resets the object type to NONE and every dropdown under the object elements
    /// to its first option. The clear button is re-enabled in any mode.
    /// </summary>
    public void ResetStateValuesUI()
    {
        if (Box.ManagerClass.state == MODE.OBJECTS) {
            SwitchObjectType(0);
            foreach (GameObject objectElement in elementsObjectsUI) {
                foreach (Dropdown ele in objectElement.GetComponentsInChildren<Dropdown>()) {
                    ele.value = 0;
                }
            }
        }

        SwitchInteractionClearButton(true);
    }

    /// <summary>
    /// Casts straight down up to 1000 units from the pointer's world position. Item UI is closed
    /// and the detail window hidden when nothing is hit or when the only hit is named RegTarget;
    /// any other hit leaves them open.
    /// </summary>
    public void CheckForDeactivation(PointerEventData eventData)
    {
        RaycastHit[] hit = Physics.RaycastAll(Box.ManagerClass.Instance.mainCam.ScreenToWorldPoint(eventData.position),
            Vector3.down, 1000);
        if (hit.Length != 0) {
            if (hit.Length <= 1 && hit[0].transform.name == "RegTarget") {
                UserInput.DeactivateUIOnItem();
                Box.ManagerClass.Instance.UIC.UpdateDetailWindow(false);
            }
        } else {
            UserInput.DeactivateUIOnItem();
            Box.ManagerClass.Instance.UIC.UpdateDetailWindow(false);
        }
    }

    public void DeactivateAll()
    {
        UserInput.DeactivateUIOnItem();
    }

    /// <summary>
    /// Each call flips settingsOn and then loads the Settings scene additively or unloads it, so
    /// calls have to alternate with whether that scene is actually loaded.
    /// </summary>
    public void ToggleSettings()
    {
        settingsOn = !settingsOn;
        if (settingsOn == true) {
            SceneManager.LoadSceneAsync("Settings", LoadSceneMode.Additive);
        } else {
            SceneManager.UnloadSceneAsync("Settings");
        }
    }

    /// <summary>
    /// Shown and hidden by ShowLoadingScreen.
    /// </summary>
    public Transform loadingScreen;
}
