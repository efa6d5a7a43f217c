/*
 * Builds the main interface in code instead of loading it from a scene file. Load stamps the
 * application version and hands Build to the scene loader. Build creates the injection contexts,
 * placeholder materials and prefabs, the cameras, the manager and a canvas with every control and
 * listener, keeping each one in a local. It then hands all of them to the UI controller and the
 * manager. The order matters: everything exists before references are wired, and the component
 * that hides the detail window is added last.
 */
using System.Collections.Generic;
using System.Linq;
using Persistence;
using Plugins.GalreVik.UI.InputFields;
using Plugins.GalreVik.Util.Scenes;
using TMPro;
using UI;
using UI.Menus.ToggleVisibility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;
using Zen;
using Zenject;

namespace Box
{
    /// <summary>
    /// The start: builds the main interface scene as its scene file holds it (cameras, manager, canvas with
    /// every element and the handlers wired to them, contexts and installers) with blank placeholder art,
    /// and loads it.
    /// </summary>
    public static class MainInterfaceScene
    {
        /// <summary>
        /// Load copies this into Application.version before the scene loads.
        /// </summary>
        public const string Version = "1.6.1";

        public static void Load()
        {
            // Set before loading, so anything in the new scene that reads the application version
            // already sees this value.
            Application.version = Version;
            // Build is handed over as a delegate and is not called here.
            EngineLoop.LoadScene(DefaultSceneName.MainInterface, Build);
        }

        /// <summary>
        /// Creates every object first and keeps each in a local, so the reference block at the end
        /// can give them to the UI controller and the manager in one place. The main camera is the
        /// only one tagged MainCamera, which makes it Camera.main.
        /// </summary>
        private static void Build()
        {
            // --! Contexts !--
            GameObject projectContext = new GameObject("ProjectContext");
            // The installer is added both as a component and to the context's Installers list,
            // because a Zenject context runs only the installers in that list. ManagerClass
            // receives its SaveLoader and TextureManager through an [Inject] method.
            projectContext.AddComponent<ProjectContext>().Installers.Add(projectContext.AddComponent<ProjectInstaller>());
            GameObject sceneContext = new GameObject("SceneContext");
            sceneContext.AddComponent<SceneContext>().Installers.Add(sceneContext.AddComponent<SceneInstaller>());
            new GameObject("BPInterfaceBrowser").AddComponent<BPInterfaceBrowser>();

            // --! Placeholder art !--
            Material defaultMat = NewMaterial("Default", Color.white);
            Material floorMat = NewMaterial("Floor", new Color(0.8f, 0.8f, 0.8f));
            Material seeThroughMat = NewMaterial("SeeThrough", new Color(1, 1, 1, 0.3f));
            Material targetingMat = NewMaterial("Targeting", new Color(0, 0.6f, 1));
            Material glasMat = NewMaterial("Glas", new Color(1, 1, 1, 0.25f));
            // Render queue 3000 is Unity's transparent queue, so glass is drawn after opaque
            // geometry and what lies behind it shows through.
            glasMat.renderQueue = 3000;
            // A blank 64 x 64 texture that ManagerClass puts on a new ground plane when no plan
            // image is loaded.
            Texture2D gridTex = new Texture2D(64, 64) { name = "BoxGrid" };

            GameObject prefabs = new GameObject("Prefabs");
            // The container is inactive, so the prefabs under it stay hidden and their components
            // do not run. An Instantiate copy of an active child has no parent and comes out
            // active.
            prefabs.SetActive(false);
            GameObject wallPrefab = NewWallPrefab(prefabs.transform);
            GameObject targetingSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            targetingSphere.name = "TargetingSphere";
            // Without its collider the marker never blocks raycasts.
            Object.DestroyImmediate(targetingSphere.GetComponent<Collider>());
            targetingSphere.GetComponent<Renderer>().sharedMaterial = targetingMat;
            targetingSphere.transform.parent = prefabs.transform;
            // Each entry gives a display name, a kind, a size (width, height, depth) and the
            // height of its centre. The door is 2 high at height 1, so it spans 0 to 2 and stands
            // on the floor. The large window is 1.2 high at 1.5 and spans 0.9 to 2.1. ManagerClass
            // picks a prefab by the first BoxObject name that matches, so a duplicate name would
            // hide the later entry.
            GameObject[] objectPrefabs =
            {
                NewObjectPrefab(prefabs.transform, "Fenster 100x120", SUBTYPE.WINDOW, new Vector3(1, 1.2f, 0.3f), 1.5f),
                NewObjectPrefab(prefabs.transform, "Fenster 60x60", SUBTYPE.WINDOW, new Vector3(0.6f, 0.6f, 0.3f), 1.7f),
                NewObjectPrefab(prefabs.transform, "Tür 90x200", SUBTYPE.DOOR, new Vector3(0.9f, 2, 0.3f), 1),
                NewObjectPrefab(prefabs.transform, "Bild 80x60", SUBTYPE.DECO, new Vector3(0.8f, 0.6f, 0.05f), 1.5f)
            };

            // --! Manager and cameras !--
            GameObject managerObj = new GameObject("Manager");
            // The manager's scene references stay empty until the reference block at the end of
            // Build.
            ManagerClass manager = managerObj.AddComponent<ManagerClass>();

            GameObject mainCamObj = new GameObject("Main Camera");
            mainCamObj.tag = "MainCamera";
            Camera mainCam = mainCamObj.AddComponent<Camera>();
            // The plan view is an orthographic camera looking straight down from y = 30. An
            // orthographic size of 10 is half the view height, so 20 units are visible vertically.
            mainCam.orthographic = true;
            mainCam.orthographicSize = 10;
            mainCamObj.transform.position = new Vector3(0, 30, 0);
            mainCamObj.transform.rotation = Quaternion.Euler(90, 0, 0);

            // The drawing area lies under everything the user draws and follows the camera.
            GameObject regTarget = new GameObject("RegTarget");
            // Parented without keeping world position, so local (0, 0, 40) is 40 units along the
            // camera's view. Looking down from y = 30, that puts the sheet at y = -10, below the
            // floor at y = 0.
            regTarget.transform.SetParent(mainCamObj.transform, false);
            regTarget.transform.localPosition = new Vector3(0, 0, 40);
            // The box is 1000 x 1000 in the camera's local XY plane, which makes it a horizontal
            // sheet. Clicks anywhere in the plan therefore hit something.
            regTarget.AddComponent<BoxCollider>().size = new Vector3(1000, 1000, 0.1f);
            // UserInput sits on the drawing sheet and gets the marker prefab and material that
            // show where the cursor aims. The manager reaches the same component through
            // manager.UIn.
            UserInput userInput = regTarget.AddComponent<UserInput>();
            userInput.targetingSpherePrefab = targetingSphere.transform;
            userInput.targetingMat = targetingMat;

            GameObject isoCam = new GameObject("IsoCamera");
            isoCam.AddComponent<Camera>().fieldOfView = 60;
            // Placed diagonally above the origin and aimed at it for a three-quarter view. Both
            // the auto-rotation and the camera itself start off.
            isoCam.transform.position = new Vector3(-12, 14, -12);
            isoCam.transform.LookAt(Vector3.zero);
            isoCam.AddComponent<AutoRotateAround>().enabled = false;
            isoCam.SetActive(false);

            GameObject placementCam = new GameObject("PlacementCamera");
            placementCam.AddComponent<Camera>().fieldOfView = 60;
            // Inactive at start. ManagerClass switches mainCam to this camera when an object is
            // placed, and it reads this object's active state to tell whether the side view is
            // still open.
            placementCam.SetActive(false);

            GameObject startPoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            startPoint.name = "StartPoint";
            Object.DestroyImmediate(startPoint.GetComponent<Collider>());
            // A half-size sphere without a collider, hidden at start. ManagerClass.SetStartPoint
            // moves and shows it, and Clear(true) hides it again at the origin.
            startPoint.transform.localScale = Vector3.one * 0.5f;
            startPoint.SetActive(false);

            // Every wall made by ManagerClass.BuildWalls is parented here.
            GameObject wallParts = new GameObject("WallParts");

            // --! Canvas !--
            GameObject canvasObj = new GameObject("Canvas");
            // Layer 5 is Unity's built-in UI layer. NewPanel puts every child of the canvas on the
            // same layer.
            canvasObj.layer = 5;
            canvasObj.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            canvasObj.AddComponent<GraphicRaycaster>();
            UIController uic = canvasObj.AddComponent<UIController>();
            Transform canvas = canvasObj.transform;

            // Without an EventSystem in the scene, none of the canvas buttons, toggles or fields
            // would receive clicks.
            GameObject eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<ExtendedStandaloneInputModule>();

            // Tabs
            CategoryToggleUI freeformTab = NewTab(canvas, "FreeformTab", "Räume", () => uic.SwitchToMode("FREEFORM"));
            CategoryToggleUI objectsTab = NewTab(canvas, "ObjectsTab", "Objekte", () => uic.SwitchToMode("OBJECTS"));

            // Freeform tools
            Toggle buildToggle = NewToggle(canvas, "BuildToggle", false, isOn => manager.BuildModeActive(isOn));
            // Floors start wanted and walls not. Their handlers receive the toggle's new state
            // directly.
            Toggle floorsToggle = NewToggle(canvas, "FloorsToggle", true, uic.BuildSettingFloors);
            Toggle wallsToggle = NewToggle(canvas, "WallsToggle", false, uic.BuildSettingWalls);
            Toggle ceilingToggle = NewToggle(canvas, "CeilingToggle", false, null);
            Toggle cuttingToggle = NewToggle(canvas, "CuttingModeToggle", false, uic.NotifyCuttingModeSwitch);
            // ClearButton and ClearAllButton pass 0 and 1 to the same deletion handler, which
            // decides from the number how much to remove.
            Button clearButton = NewButton(canvas, "ClearButton", () => uic.DeletionHandler(0));
            Button clearAllButton = NewButton(canvas, "ClearAllButton", () => uic.DeletionHandler(1));
            Button startPointButton = NewButton(canvas, "StartPointButton", uic.NotifyStartPointSetting);
            NewButton(canvas, "PlanMenuButton", uic.ActivatePlanLoadingButton);
            GameObject planBuilding = NewPanel(canvas, "PlanBuildingElement");
            // No click listener is added here. A LoadPlanButton component is attached to the
            // button instead.
            NewButton(planBuilding.transform, "LoadPlanButton", null).gameObject.AddComponent<LoadPlanButton>();
            GameObject hideGroundPlan = NewButton(planBuilding.transform, "HideGroundPlanButton", uic.NotifyGroundPlanSwitch).gameObject;
            // The scale field starts at 1 and carries both a DecimalInputField and a
            // ScaleInputField. The decimal component is later handed over as uic.scaleFactor.
            InputField scaleField = NewField(planBuilding.transform, "ScaleInputField", "1");
            DecimalInputField scaleFactor = scaleField.gameObject.AddComponent<DecimalInputField>();
            scaleField.gameObject.AddComponent<ScaleInputField>();

            // Objects tools
            GameObject objectsPanel = NewPanel(canvas, "ObjectsPanel");
            // The type dropdown gets four fixed options in this order, and the object dropdown
            // starts empty. Both are handed to ObjectUISystem through its public fields.
            Dropdown typeDD = NewDropdown(objectsPanel.transform, "ObjectTypeDropdown", "Keine", "Fenster", "Türen", "Deko");
            Dropdown prefabsDD = NewDropdown(objectsPanel.transform, "ObjectDropdown");
            ObjectUISystem objectUI = objectsPanel.AddComponent<ObjectUISystem>();
            objectUI.prefabsTypeDD = typeDD;
            objectUI.prefabsDD = prefabsDD;
            NewButton(objectsPanel.transform, "SpawnObjectButton", uic.NotifyObjDummySpawn);
            // Hidden at start. It is the only element given to uic.elementsObjectsUI.
            objectsPanel.SetActive(false);

            // Room, views, file
            InputField roomName = NewField(canvas, "RoomNameField", "");
            // Every change of the room name, not just the end of an edit, triggers the name check.
            // The new text is not passed on to it.
            roomName.onValueChanged.AddListener(_ => uic.NotifyRoomNameCheck());
            Text roomNameTitle = NewText(canvas, "RoomNameTitle", "");
            Button exportButton = NewButton(canvas, "ExportRoomButton", null);
            exportButton.gameObject.AddComponent<ExportRoomButton>();
            // Export starts not interactable, while import works from the start.
            exportButton.interactable = false;
            Button importButton = NewButton(canvas, "ImportRoomButton", null);
            importButton.gameObject.AddComponent<ImportRoomButton>();
            GameObject demoStuff = NewPanel(canvas, "DemoStuff");
            NewText(demoStuff.transform, "DemoText", "Demo-Version");
            // The demo panel and its label exist but are hidden. The controller reaches them
            // through uic.DemoStuff.
            demoStuff.SetActive(false);
            Button isoButton = NewButton(canvas, "ViewChange3DButton", uic.SwitchIsoView);
            GameObject rotateCamButton = NewButton(canvas, "RotateCamButton", uic.ActivateCamRotation).gameObject;
            rotateCamButton.SetActive(false);
            // The zoom buttons pass -1 and +1 to the same camera handler, for in and out.
            Button zoomIn = NewButton(canvas, "ZoomInButton", () => uic.ChangeCameraSetting(-1));
            Button zoomOut = NewButton(canvas, "ZoomOutButton", () => uic.ChangeCameraSetting(1));
            Button roomInfoButton = NewButton(canvas, "RoomDetailInfoButton", null);
            NewButton(canvas, "SettingsButton", uic.ToggleSettings);
            NewButton(canvas, "QuitButton", uic.QuitApp);
            // The ceiling toggle starts off and the toggle for everything else starts on. Each
            // gets a UIToggle component and no listener here.
            Toggle ceilingVisibility = NewToggle(canvas, "CeilingVisibilityToggle", false, null);
            Toggle everythingVisibility = NewToggle(canvas, "EverythingButCeilingVisibilityToggle", true, null);
            ceilingVisibility.gameObject.AddComponent<UIToggle>();
            everythingVisibility.gameObject.AddComponent<UIToggle>();
            NewToggle(canvas, "ToggleVisibilityToggle", true, null).gameObject.AddComponent<ToggleVisibilityToggle>();
            GameObject arrow = NewPanel(canvas, "UIArrow");
            // The arrow panel holds one child with an Animator; no controller is assigned to it
            // here.
            NewPanel(arrow.transform, "Arrow").AddComponent<Animator>();
            GameObject lengthInfo = NewPanel(canvas, "LengthInfo");
            lengthInfo.SetActive(false);
            GameObject moduleSelected = NewPanel(canvas, "ModuleSelected");
            moduleSelected.SetActive(false);
            GameObject liveMeasure = NewPanel(canvas, "LiveMeasure");
            Text lengthText = NewText(liveMeasure.transform, "Length", "0.0 m");
            lengthText.gameObject.SetActive(false);
            // The length text starts hidden. LiveMeasureUISystem.length is its only reference.
            liveMeasure.AddComponent<LiveMeasureUISystem>().length = lengthText;

            GameObject roomInfo = NewPanel(canvas, "RoomInfoPanel");
            GameObject regionObj = NewPanel(roomInfo.transform, "RegionDropdown");
            TMP_Dropdown regionDD = regionObj.AddComponent<TMP_Dropdown>();
            // Options are built from Regions in the same order, so a dropdown index is also an
            // index into that array.
            regionDD.options = Regions.Select(r => new TMP_Dropdown.OptionData(r)).ToList();
            RoomInfoSystemUI roomInfoSystem = roomInfo.AddComponent<RoomInfoSystemUI>();
            // regionDD is set by its field name through EngineLoop.SetField, not by a plain
            // assignment.
            EngineLoop.SetField(roomInfoSystem, "regionDD", regionDD);

            // Detail build window: wall height and width, ceiling height
            GameObject detailWindow = NewPanel(canvas, "DetailBuildWindow");
            // The default wall height is 2.5 and the thickness 0.2. ManagerClass.BuildWalls reads
            // both DecimalValues for every new wall. The height field's UIItem of TYPE.Y is listed
            // later as the only element to be updated.
            DecimalInputField wallHeight = NewDecimalField(detailWindow.transform, "WallHeightInputField", "2.5");
            wallHeight.gameObject.AddComponent<UIItem>().type = UIItem.TYPE.Y;
            DecimalInputField wallWidth = NewDecimalField(detailWindow.transform, "WallWidthInputField", "0.2");
            // The default ceiling height is 2.5. ManagerClass raises a new ceiling 0.01 above this
            // value.
            DecimalInputField ceilingHeight = NewDecimalField(detailWindow.transform, "CeilingHeightInputField", "2.5");
            ColorPickerControl ceilingColorPicker = NewPanel(detailWindow.transform, "CeilingColorPicker").AddComponent<ColorPickerControl>();
            // Every colour change in this picker goes straight to uic.ChangeColorOfCeiling, so it
            // affects all ceilings rather than the selection.
            ceilingColorPicker.onValueChanged.AddListener(uic.ChangeColorOfCeiling);

            // Detail settings of the selected item: colour, opacity, texture, cube mapping, glass
            GameObject detailSettings = NewPanel(canvas, "DetailSettings");
            GameObject colorPicker = NewPanel(detailSettings.transform, "ColorPicker");
            colorPicker.AddComponent<ColorPickerControl>();
            // Opacity runs from 0 to 1 and starts at 1, fully opaque. ManagerClass.ChangeOpacity
            // writes such a value into the alpha channel.
            Slider opacity = NewSlider(detailSettings.transform, "OpacitySlider", 0, 1, 1, null);
            NewButton(detailSettings.transform, "LoadTextureButton", null).gameObject.AddComponent<LoadTextureButton>();
            NewButton(detailSettings.transform, "ClearTextureButton", uic.NotifyClearTexture);
            GameObject detailTexture = NewPanel(detailSettings.transform, "DetailTexture");
            NewPanel(detailTexture.transform, "SampleForTexture").AddComponent<Image>();
            // Both tiling sliders run from 0.1 to 10 and start at 1. Each calls the same scale
            // handler, and the lambda drops the slider's own value.
            Slider scaleX = NewSlider(detailSettings.transform, "TexScaleSliderX", 0.1f, 10, 1, _ => uic.NotifyTextureScaleChange());
            Slider scaleY = NewSlider(detailSettings.transform, "TexScaleSliderY", 0.1f, 10, 1, _ => uic.NotifyTextureScaleChange());
            // Rotation runs from 0 to 360 and starts at 0. The two offsets run from 0 to 1 and
            // start at 1.
            Slider rotation = NewSlider(detailSettings.transform, "TexRotationSlider", 0, 360, 0, null);
            Slider offsetX = NewSlider(detailSettings.transform, "OffsetXSlider", 0, 1, 1, null);
            Slider offsetY = NewSlider(detailSettings.transform, "OffsetYSlider", 0, 1, 1, null);
            Toggle solo = NewToggle(detailSettings.transform, "TextureModeSoloToggle", true, null);
            Toggle glas = NewToggle(detailSettings.transform, "GlasMaterialToggle", false, null);
            Toggle cubeMapping = NewToggle(detailSettings.transform, "CubeMappingToggle", false, null);
            Image cubeMappingDisabled = NewPanel(detailSettings.transform, "CubeMappingDisabledImage").AddComponent<Image>();
            // Five face buttons named CubeMap0Button to CubeMap4Button. They become
            // uic.cubeMap0Button to cubeMap4Button by index.
            Button[] faceButtons = Enumerable.Range(0, 5).Select(i => NewButton(detailSettings.transform, "CubeMap" + i + "Button", null)).ToArray();
            GameObject settingsWindow = NewPanel(canvas, "DetailSettingsWindow");

            // Side view for placing an object in its wall
            GameObject detailPlacement = NewPanel(canvas, "DetailPlacement");
            // Each distance field starts at 0 and reports the end of an edit with a side number:
            // up 0, down 1, right 2, left 3.
            DecimalInputField distLeft = NewDistanceField(detailPlacement.transform, "DistLeftInputField", () => uic.BoxobjectManualPaddingChange(3));
            DecimalInputField distRight = NewDistanceField(detailPlacement.transform, "DistRightInputField", () => uic.BoxobjectManualPaddingChange(2));
            DecimalInputField distUp = NewDistanceField(detailPlacement.transform, "DistUpInputField", () => uic.BoxobjectManualPaddingChange(0));
            DecimalInputField distDown = NewDistanceField(detailPlacement.transform, "DistDownInputField", () => uic.BoxobjectManualPaddingChange(1));
            NewButton(detailPlacement.transform, "EndPlacementButton", uic.NotifyEndDetailPlacement);
            NewButton(detailPlacement.transform, "ResetPlacementButton", uic.NotifyObjectDetailPlacementReset);
            Button switchSide = NewButton(detailPlacement.transform, "SwitchSideButton", null);
            Button turnAround = NewButton(detailPlacement.transform, "TurnObjectAroundButton", null);
            // The placement panel stays hidden until a placement opens it.
            detailPlacement.SetActive(false);

            // Dialog: the question's parent's parent is the dialog that is shown and hidden
            GameObject dialog = NewPanel(canvas, "UserCheckDialog");
            Text question = NewText(NewPanel(dialog.transform, "Panel").transform, "Question", "");
            // Answers are coded 1 for yes, 2 for no and 0 for ok. All three buttons and the dialog
            // start hidden.
            Button yes = NewButton(dialog.transform, "YesButton", () => uic.ChangeUserAnswer(1));
            Button no = NewButton(dialog.transform, "NoButton", () => uic.ChangeUserAnswer(2));
            Button ok = NewButton(dialog.transform, "OkButton", () => uic.ChangeUserAnswer(0));
            yes.gameObject.SetActive(false);
            no.gameObject.SetActive(false);
            ok.gameObject.SetActive(false);
            dialog.SetActive(false);

            // Six panels are made from a name array, and the index fixes each one's role. Index 0
            // becomes the public toolbar mask, and indices 1 to 5 are set by field name in the
            // dictionary below. Reordering the names would hand the wrong panel to a field.
            GameObject[] masks = Enumerable.Range(0, 6).Select(i => NewPanel(canvas, new[] { "BlockingMaskToolbar", "BlockingMaskFullscreen", "BlockingMaskIsoView", "BlockingMaskToolbarExceptBuild", "BlockingMaskToolbarExceptCut", "FullScreenBlur" }[i])).ToArray();
            foreach (GameObject mask in masks)
            {
                mask.SetActive(false);
            }
            GameObject loadingScreen = NewPanel(canvas, "LoadingScreen");
            loadingScreen.SetActive(false);

            // --! References, as the scene file holds them !--
            uic.elementsFreeformUI = new[] { buildToggle.gameObject, floorsToggle.gameObject, wallsToggle.gameObject, ceilingToggle.gameObject, cuttingToggle.gameObject, clearButton.gameObject, clearAllButton.gameObject, startPointButton.gameObject, planBuilding };
            uic.elementsModulesUI = new GameObject[0];
            uic.elementsObjectsUI = new[] { objectsPanel };
            // Only the wall height field's UIItem is listed for updates.
            uic.elementsToBeUpdatedUI = new[] { wallHeight.GetComponent<UIItem>() };
            uic.UIElementsThatDontNeedTheUnfocusScript = new GameObject[0];
            uic.lengthInfoUI = lengthInfo;
            uic.moduleSelected = moduleSelected;
            uic.scaleFactor = scaleFactor;
            uic.isoCam = isoCam;
            uic.placementCam = placementCam;
            // Zoom in first, then zoom out.
            uic.zoomButtons = new[] { zoomIn, zoomOut };
            uic.planBuildingElement = planBuilding;
            uic.roomNameUI = roomName;
            uic.roomNameFAT = roomNameTitle;
            // The tabs, freeform first and objects second.
            uic.ReiterKarten = new[] { freeformTab, objectsTab };
            uic.ViewChange3DButton = isoButton;
            uic.RoomDetailInfoButton = roomInfoButton;
            uic.exportButton = exportButton;
            uic.importButton = importButton;
            uic.DemoStuff = demoStuff;
            uic.CubeMappingToggle = cubeMapping;
            uic.CubeMappingDisabledImage = cubeMappingDisabled;
            uic.cubeMap0Button = faceButtons[0];
            uic.cubeMap1Button = faceButtons[1];
            uic.cubeMap2Button = faceButtons[2];
            uic.cubeMap3Button = faceButtons[3];
            uic.cubeMap4Button = faceButtons[4];
            uic.GlasMaterialToggle = glas;
            uic.detailSettingsGroupUI = detailSettings;
            uic.TexScaleSliderX = scaleX;
            uic.TexScaleSliderY = scaleY;
            uic.TexRotationSlider = rotation;
            uic.OpacitySlider = opacity;
            uic.OffsetX = offsetX;
            uic.OffsetY = offsetY;
            uic.TextureModeSoloToggle = solo;
            uic.ColorPickerAll = colorPicker;
            uic.rotateCamButton = rotateCamButton;
            uic.hideGroundPlan = hideGroundPlan;
            uic.WallHeightInputField = wallHeight;
            uic.WallWidthInputField = wallWidth;
            uic.CeilingHeightInputField = ceilingHeight;
            uic.clearButton = clearButton;
            uic.blockingMaskToolbar = masks[0];
            uic.UIParentDetailPlacement = detailPlacement;
            uic.CeilingVisibilityToggle = ceilingVisibility;
            uic.EverythingButCeilingVisibilityToggle = everythingVisibility;
            uic.SwitchSideButton = switchSide;
            uic.TurnObjectAroundButton = turnAround;
            uic.loadingScreen = loadingScreen.transform;
            // Each key names a UIController field and is passed with its value to
            // EngineLoop.SetField. The yes and no buttons go in as one two-element array.
            SetFields(uic, new Dictionary<string, object>
            {
                { "buildToggle", buildToggle }, { "buildCeilingsToggle", ceilingToggle }, { "buildWallsToggle", wallsToggle },
                { "UIArrow", arrow }, { "UserCheckQuestion", question }, { "UserCheckOkButton", ok }, { "UserCheckYesNoButtons", new[] { yes, no } },
                { "blockingMaskFullscreen", masks[1] }, { "blockingMaskForIsoView", masks[2] }, { "blockingMaskToolbarExceptBuild", masks[3] },
                { "blockingMaskToolbarExceptCut", masks[4] }, { "fullScreenBlur", masks[5] },
                { "distLeftInputField", distLeft }, { "distRightInputField", distRight }, { "distUpInputField", distUp }, { "distDownInputField", distDown },
                { "detailWindowParent", detailWindow }, { "detailSettingsWindowParent", settingsWindow }
            });

            // The manager receives its scene objects only here. Its Start calls uic.Init and
            // userInput.Init, so all of these must be set before the first frame runs.
            manager.mainCam = mainCam;
            manager.UIC = uic;
            manager.UIn = userInput;
            manager.wallPrefab = wallPrefab;
            manager.wallPartsParent = wallParts;
            manager.objectDummyPrefabs = objectPrefabs;
            manager.seeThroughMat = seeThroughMat;
            manager.defaultMat = defaultMat;
            manager.floorMat = floorMat;
            manager.glasMat = glasMat;
            manager.boxGridDefaultTex = gridTex;
            manager.startPointSphere = startPoint;

            // Switches itself off in Awake, so it comes after the fields inside it.
            detailWindow.AddComponent<DetailBuildWindowSystemUI>();
        }

        /// <summary>
        /// Every region GetRegion of RoomInfoSystemUI knows.
        /// </summary>
        private static readonly string[] Regions =
        {
            "AT / WIEN", "AT / NIEDERÖSTERREICH", "AT / OBERÖSTERREICH", "AT / SALZBURG", "AT / BURGENLAND", "AT / TIROL",
            "AT / VORARLBERG", "AT / STEIERMARK", "AT / KÄRNTEN", "DE / BADEN-WÜRTTEMBERG", "DE / BAYERN", "DE / BERLIN",
            "DE / BRANDENBURG", "DE / BREMEN", "DE / HAMBURG", "DE / HESSEN", "DE / MECKLENBURG-VORPOMMERN", "DE / NIEDERSACHSEN",
            "DE / NORDRHEINWESTFALEN", "DE / RHEINLAND-PFALZ", "DE / SAARLAND", "DE / SACHSEN", "DE / SACHSEN-ANHALT",
            "DE / SCHLESWIG-HOLSTEIN", "DE / THÜRINGEN"
        };

        /// <summary>
        /// Applies every name/value pair to target through EngineLoop.SetField, in the dictionary's
        /// enumeration order.
        /// </summary>
        private static void SetFields(object target, Dictionary<string, object> fields)
        {
            foreach (KeyValuePair<string, object> field in fields)
            {
                EngineLoop.SetField(target, field.Key, field.Value);
            }
        }

        private static Material NewMaterial(string name, Color color)
        {
            // Every placeholder material is the built-in Standard shader with one colour.
            // Shader.Find only finds shaders that are included in the build.
            return new Material(Shader.Find("Standard")) { name = name, color = color };
        }

        /// <summary>
        /// A unit cube whose six faces are their own submeshes and materials: 0 back (-z), 1 top, 2 front
        /// (+z), 3 bottom, 4 left (-x), 5 right (+x).
        /// </summary>
        private static GameObject NewWallPrefab(Transform parent)
        {
            // The order of the normals fixes each face's submesh and material index.
            // ManagerClass.WallFaceIsGlass maps stored faces to slots in the same order: back,
            // top, front, bottom, left, right.
            Vector3[] normals = { Vector3.back, Vector3.up, Vector3.forward, Vector3.down, Vector3.left, Vector3.right };
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            Mesh mesh = new Mesh { name = "WallCube" };
            List<int[]> faces = new List<int[]>();
            foreach (Vector3 n in normals)
            {
                // two axes of the face, chosen so the quad winds clockwise seen from outside
                Vector3 u = n.y != 0 ? Vector3.right : Vector3.Cross(Vector3.up, n);
                // For the back face n = (0, 0, -1) this gives u = (-1, 0, 0) and v = (0, -1, 0),
                // so corner code (-1, -1) lands at (0.5, 0.5, -0.5).
                Vector3 v = Vector3.Cross(u, n);
                int start = vertices.Count;
                foreach (Vector2 c in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) })
                {
                    // Each corner is the face centre n/2 plus or minus half of u and v, so every
                    // vertex lies on the unit cube from -0.5 to 0.5.
                    vertices.Add((n + u * c.x + v * c.y) * 0.5f);
                    // UV maps the corner code from -1..1 to 0..1, so every face shows one whole
                    // texture.
                    uv.Add(new Vector2((c.x + 1) / 2, (c.y + 1) / 2));
                }
                // Two triangles per quad share the diagonal from start to start + 2. Start offsets
                // the indices because each face adds four vertices to the shared list.
                faces.Add(new[] { start, start + 1, start + 2, start, start + 2, start + 3 });
            }
            mesh.vertices = vertices.ToArray();
            mesh.uv = uv.ToArray();
            // Six submeshes let each face take the material at the same index of
            // MeshRenderer.sharedMaterials.
            mesh.subMeshCount = 6;
            for (int i = 0; i < 6; i++)
            {
                mesh.SetTriangles(faces[i], i);
            }
            // Each face has its own four vertices, so the recalculated normals keep the cube's
            // edges hard.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            GameObject wall = new GameObject("WallPrefab");
            wall.transform.parent = parent;
            wall.AddComponent<MeshFilter>().sharedMesh = mesh;
            // Six separate material instances, so one face's colour or texture can change without
            // touching the others.
            wall.AddComponent<MeshRenderer>().sharedMaterials = Enumerable.Range(0, 6).Select(i => NewMaterial("WallFace" + i, new Color(0.9f, 0.9f, 0.85f))).ToArray();
            // Added after the mesh is set, so the BoxCollider fits the mesh bounds, which are the
            // unit cube.
            wall.AddComponent<BoxCollider>();
            return wall;
        }

        /// <summary>
        /// Builds one object prefab from a cube primitive and returns it under parent. The size
        /// goes into the mesh and the collider rather than the scale, and the centre is placed at
        /// the given height. A BoxObject carries the name and kind that ManagerClass looks up.
        /// </summary>
        private static GameObject NewObjectPrefab(Transform parent, string name, SUBTYPE subType, Vector3 size, float height)
        {
            GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            obj.name = name;
            obj.transform.parent = parent;
            // scale 1: the mesh and the collider have the object's real size
            Mesh mesh = obj.GetComponent<MeshFilter>().sharedMesh;
            mesh.vertices = mesh.vertices.Select(v => Vector3.Scale(v, size)).ToArray();
            obj.GetComponent<BoxCollider>().size = size;
            obj.transform.position = new Vector3(0, height, 0);
            // Doors get the brown colour and every other kind the light blue one. Each prefab gets
            // its own material, named after the object.
            obj.GetComponent<Renderer>().sharedMaterial = NewMaterial(name, subType == SUBTYPE.DOOR ? new Color(0.55f, 0.35f, 0.2f) : new Color(0.6f, 0.8f, 1));
            BoxObject boxObject = obj.AddComponent<BoxObject>();
            boxObject.Name = name;
            boxObject.SubType = subType;
            return obj;
        }

        /// <summary>
        /// Every UI object is put on layer 5 and parented without keeping world position, so it
        /// takes its parent's space. All the helpers below start from it.
        /// </summary>
        private static GameObject NewPanel(Transform parent, string name)
        {
            GameObject obj = new GameObject(name);
            obj.layer = 5;
            obj.transform.SetParent(parent, false);
            return obj;
        }

        private static Text NewText(Transform parent, string name, string text)
        {
            Text label = NewPanel(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// A button whose graphic is an Image, with a child Text labelled with the object's name. A
        /// null onClick leaves the button without a listener.
        /// </summary>
        private static Button NewButton(Transform parent, string name, UnityAction onClick)
        {
            GameObject obj = NewPanel(parent, name);
            obj.AddComponent<Image>();
            Button button = obj.AddComponent<Button>();
            NewText(obj.transform, "Text", name);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        private static CategoryToggleUI NewTab(Transform parent, string name, string label, UnityAction onClick)
        {
            Button button = NewButton(parent, name, onClick);
            // The child Text made by NewButton is the only Text under a new button, so
            // GetComponentInChildren finds it and the label is replaced.
            button.GetComponentInChildren<Text>().text = label;
            return button.gameObject.AddComponent<CategoryToggleUI>();
        }

        private static Toggle NewToggle(Transform parent, string name, bool isOn, UnityAction<bool> onValueChanged)
        {
            Toggle toggle = NewPanel(parent, name).AddComponent<Toggle>();
            // isOn is set before the listener is added, so the start value never fires
            // onValueChanged.
            toggle.isOn = isOn;
            if (onValueChanged != null)
            {
                toggle.onValueChanged.AddListener(onValueChanged);
            }
            return toggle;
        }

        private static Slider NewSlider(Transform parent, string name, float min, float max, float value, UnityAction<float> onValueChanged)
        {
            Slider slider = NewPanel(parent, name).AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            // The value is set after the range, so it is clamped to min..max, and before the
            // listener, so it fires no callback.
            slider.value = value;
            if (onValueChanged != null)
            {
                slider.onValueChanged.AddListener(onValueChanged);
            }
            return slider;
        }

        private static InputField NewField(Transform parent, string name, string text)
        {
            InputField field = NewPanel(parent, name).AddComponent<InputField>();
            // The text is set before any caller adds a listener, so it triggers none.
            field.text = text;
            return field;
        }

        private static DecimalInputField NewDecimalField(Transform parent, string name, string text)
        {
            // The DecimalInputField sits on the same object as the InputField, which lets
            // NewDistanceField find the field again with GetComponent.
            return NewField(parent, name, text).gameObject.AddComponent<DecimalInputField>();
        }

        private static DecimalInputField NewDistanceField(Transform parent, string name, UnityAction onEndEdit)
        {
            DecimalInputField field = NewDecimalField(parent, name, "0");
            // onEndEdit passes the text, but the wrapper drops it, so the handler only learns
            // which side was edited.
            field.GetComponent<InputField>().onEndEdit.AddListener(_ => onEndEdit());
            return field;
        }

        private static Dropdown NewDropdown(Transform parent, string name, params string[] options)
        {
            GameObject obj = NewPanel(parent, name);
            Dropdown dropdown = obj.AddComponent<Dropdown>();
            // The caption is a child Text named Label. RefreshShownValue writes the selected
            // option's text into it, or empty text when there are no options.
            dropdown.captionText = NewText(obj.transform, "Label", "");
            dropdown.options = options.Select(o => new Dropdown.OptionData(o)).ToList();
            dropdown.RefreshShownValue();
            return dropdown;
        }
    }
}
