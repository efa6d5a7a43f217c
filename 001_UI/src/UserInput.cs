/*
 * Handles mouse and keyboard input for a Unity level editor: WASD camera panning, Delete-key
 * removal of the selected item, hover highlighting, click selection, cutting and freeform wall
 * drawing. In freeform build mode, OnPointerEnter spawns a targeting sphere and starts
 * FollowCursor. Each frame, FollowCursor moves the sphere to the cursor on the y = 0 plane, aligns
 * it to known waypoint coordinates, stretches a cylinder from the last waypoint and starts
 * CheckSnap. Left clicks clone that cylinder as a temporary wall and pass a new waypoint to
 * ManagerClass's ground-mesh and wall builders. Most state is shared through ManagerClass
 * (buildModeOn, state, selectedItem, waypoint lists), and DeleteTargetingParts tears the targeting
 * objects down when building ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Box;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// The two pointer interfaces make the event system call OnPointerEnter and OnPointerClick for the
/// object this component sits on. Update drives the per-frame keyboard and hover work.
/// </summary>
public class UserInput : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    /// <summary>
    /// Created from the prefab in OnPointerEnter and moved by FollowCursor. Being null stops
    /// FollowCursor's loop and lets OnPointerEnter build a fresh one. DeleteTargetingParts destroys
    /// it.
    /// </summary>
    private GameObject targetingSphere;
    /// <summary>
    /// The most recently created waypoint. FollowCursor measures the wall length and draws the
    /// cylinder from it. DeleteTargetingParts sets it back to null so the next session starts
    /// without a line.
    /// </summary>
    private GameObject newWaypoint;
    /// <summary>
    /// A cylinder primitive, despite the name, stretched between newWaypoint and the sphere. Each
    /// left click in build mode clones it into tempWallsParent.
    /// </summary>
    private GameObject distanceCube;
    /// <summary>
    /// Holds the cloned wall segments. Init creates it and DeleteTargetingParts destroys it, so
    /// Init has to run before a left click parents walls to it; OnPointerEnter takes care of that.
    /// </summary>
    private GameObject tempWallsParent;

    /// <summary>
    /// XZ positions the sphere aligns to. FollowCursor fills it from cornerWaypointsOverall,
    /// AddWaypoint appends to it and DeleteTargetingParts clears it.
    /// </summary>
    public List<Vector3> waypointPos = new List<Vector3>();

    public GameObject waypointsParent;
    /// <summary>
    /// Camera speed in units per second. In the main view it is multiplied by
    /// ManagerClass.globalScaleFactor; in the wall view it is used as is.
    /// </summary>
    public float camMoveFactor = 5f;
    public Transform targetingSpherePrefab;

    private Vector3 startDragPos;
    private Vector3 startDragMousePos;
    private Vector3 lastDragMousePos;
    private Vector3 posToSet;
    private float lastDist;
    private float factor;

    private Color origCol;
    private float origEmis;

    /// <summary>
    /// Exposes the drawing cylinder. It is null or destroyed when no building session runs.
    /// </summary>
    public GameObject TargetingCube => distanceCube;

    /// <summary>
    /// Used for the drawing cylinder, and reapplied to the current corner waypoints by
    /// DeleteTargetingParts.
    /// </summary>
    public Material targetingMat;
    private bool isDragging;
    private bool isResizing;
    /// <summary>
    /// Distance from the last waypoint to the cursor. FollowCursor resets it to 0 at the start of
    /// each frame, and CurrLengthWall returns it.
    /// </summary>
    private float lengthCurrWall;

    /// <summary>
    /// Creates each parent object only when it is missing. A parent destroyed by
    /// DeleteTargetingParts compares equal to null through Unity's overloaded operator, so it is
    /// rebuilt here.
    /// </summary>
    public void Init()
    {
        if (tempWallsParent == null)
        {
            tempWallsParent = new GameObject("TempWallParent");
        }

        if (waypointsParent == null)
        {
            waypointsParent = new GameObject("WaypointsParent");
        }
    }


    /// <summary>
    /// Runs in this order each frame: camera panning, then Delete handling outside build mode or
    /// Escape handling inside it, then the hover check.
    /// </summary>
    private void Update()
    {
        CheckForCamMove();

        if (!ManagerClass.Instance.buildModeOn)
        {
            // Runs every frame while build mode is off, so the sphere, cylinder and temporary
            // walls never outlive build mode.
            DeleteTargetingParts();

            // The Item found in the selection's children picks the category to delete. Wall type
            // is tested first, then the waypoint subtype, then floor type. NONE fills the axis
            // that is not used, so a selected waypoint sends (NONE, WAYPOINT).
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                if (ManagerClass.selectedItem != null)
                {
                    if (ManagerClass.selectedItem.GetComponentInChildren<Item>().Type == TYPE.WALL)
                    {
                        ManagerClass.Instance.DeleteObjects(TYPE.WALL, SUBTYPE.NONE);
                    }
                    else if (ManagerClass.selectedItem.GetComponentInChildren<Item>().SubType == SUBTYPE.WAYPOINT)
                    {
                        ManagerClass.Instance.DeleteObjects(TYPE.NONE, SUBTYPE.WAYPOINT);
                    }
                    else if (ManagerClass.selectedItem.GetComponentInChildren<Item>().Type == TYPE.FLOOR)
                    {
                        ManagerClass.Instance.DeleteObjects(TYPE.FLOOR, SUBTYPE.NONE);
                    }
                }
            }
        }

        else if (ManagerClass.Instance.buildModeOn && Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is the keyboard path out of freeform building. A right click instead goes
            // through OnPointerClick.
            EndFreeformBuilding();
        }

        HoverOverCheck();
    }

    /// <summary>
    /// Static, because it works only on ManagerClass state and a fresh raycast. It is skipped in
    /// the iso view and while drawing freeform walls. A hit that is not under the UI first gets its
    /// height and target adjusted, except with the placement camera. Only objects tagged "item" go
    /// further, to be highlighted, or to turn the cutting tool or build dummy. No hit, or a pointer
    /// over the UI, clears hover highlighting.
    /// </summary>
    private static void HoverOverCheck()
    {
        if (ManagerClass.Instance.UIC.isoCam.activeSelf) return;

        if (ManagerClass.state == MODE.FREEFORM && ManagerClass.Instance.buildModeOn) return;

        GameObject objHit = CheckCurrentRaycastTarget();
        if (objHit != null && !ManagerClass.Instance.UIC.IsUserInteractingWithUI())
        {
            if (!ManagerClass.Instance.UIC.placementCam.activeSelf)
            {
                ManagerClass.Instance.AdjustObjHeightAndTarget(objHit);
            }

            if (!objHit.transform.CompareTag("item")) return;

            if (ManagerClass.state == MODE.FREEFORM)
            {
                // Either branch gives a hover highlight (false) to any item that is not the
                // current selection. The selected item keeps its selection highlight.
                if (Item.CurrHighlighted == null && objHit != ManagerClass.selectedItem)
                {
                    ManagerClass.Instance.UIC.HighlightGivenElement(objHit.GetComponent<Item>(), false);
                }
                else if (objHit != ManagerClass.selectedItem)
                {
                    ManagerClass.Instance.UIC.HighlightGivenElement(objHit.GetComponent<Item>(), false);
                }
            }
            else if (ManagerClass.state == MODE.CUTTING)
            {
                // In cutting mode the tool dummy is turned to match the hovered object.
                ManagerClass.Instance.AdjustDummyRot(objHit, ManagerClass.Instance.currTool);
            }
            else if (ManagerClass.state == MODE.OBJECTS && ManagerClass.Instance.buildModeOn)
            {
                // In objects mode the build dummy only turns against walls, not other items.
                if (objHit.GetComponent<Item>().Type == TYPE.WALL)
                {
                    ManagerClass.Instance.AdjustDummyRot(objHit, ManagerClass.currBuildDummy);
                }
            }
        }
        else
        {
            ManagerClass.Instance.UIC.DeactivateAllHighlighting(false);
        }
    }


    /// <summary>
    /// Returns when a UI element is selected, so typing W, A, S or D into a field does not move the
    /// camera, and when no key is down at all.
    /// </summary>
    private void CheckForCamMove()
    {
        if (EventSystem.current.currentSelectedGameObject != null) return;
        if (!Input.anyKey) return;

        // Example: camMoveFactor 5 and globalScaleFactor 2 give 10 units per second, about 0.167
        // units per frame at 60 frames per second.
        float currCamMoveFactor = camMoveFactor * ManagerClass.globalScaleFactor;
        // With the main camera current, D/A move along world X and W/S along world Z. Otherwise
        // the wall view pans along the target wall's right vector and moves vertically.
        if (ManagerClass.Instance.mainCam == Camera.main)
        {
            if (Input.GetKey(KeyCode.D))
            {
                ManagerClass.Instance.mainCam.transform.position += new Vector3(Time.deltaTime * currCamMoveFactor, 0, 0);
            }

            if (Input.GetKey(KeyCode.A))
            {
                ManagerClass.Instance.mainCam.transform.position -= new Vector3(Time.deltaTime * currCamMoveFactor, 0, 0);
            }

            if (Input.GetKey(KeyCode.W))
            {
                ManagerClass.Instance.mainCam.transform.position += new Vector3(0, 0, Time.deltaTime * currCamMoveFactor);
            }

            if (Input.GetKey(KeyCode.S))
            {
                ManagerClass.Instance.mainCam.transform.position -= new Vector3(0, 0, Time.deltaTime * currCamMoveFactor);
            }
        }
        else
        {
            if (ManagerClass.Instance.UIC.CurrentTargetWall() == null) return;

            currCamMoveFactor = camMoveFactor;
            // The dot of the two forward vectors lies in [-1, 1]. It flips A/D when the camera
            // looks against the wall's forward and scales sideways speed by alignment. Example:
            // parallel forwards give 1 (full speed), opposite ones give -1 (reversed),
            // perpendicular ones give 0 (no sideways motion).
            float moveDir = Vector3.Dot(ManagerClass.Instance.UIC.CurrentTargetWall().forward, ManagerClass.Instance.mainCam.transform.forward);

            if (Input.GetKey(KeyCode.D))
            {
                ManagerClass.Instance.mainCam.transform.position += ManagerClass.Instance.UIC.CurrentTargetWall().right * Time.deltaTime * currCamMoveFactor * moveDir;
            }

            if (Input.GetKey(KeyCode.A))
            {
                ManagerClass.Instance.mainCam.transform.position -= ManagerClass.Instance.UIC.CurrentTargetWall().right * Time.deltaTime * currCamMoveFactor * moveDir;
            }

            if (Input.GetKey(KeyCode.W))
            {
                ManagerClass.Instance.mainCam.transform.position += new Vector3(0, Time.deltaTime * currCamMoveFactor, 0);
            }

            if (Input.GetKey(KeyCode.S))
            {
                ManagerClass.Instance.mainCam.transform.position -= new Vector3(0, Time.deltaTime * currCamMoveFactor, 0);
            }
        }
    }

    /// <summary>
    /// Builds a waypoint as a sphere primitive with no collider, tagged "item", on layer 5, with a
    /// Waypoint that carries the current group ID and floor. It is placed at the sphere's XZ with y
    /// = 0, parented and hidden. It returns null after teardown outside build mode, and returns the
    /// existing corner waypoint when one already sits at that XZ.
    /// </summary>
    private GameObject AddWaypoint()
    {
        newWaypoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);

        // A waypoint without a collider cannot be hit by Physics.Raycast, so
        // CheckCurrentRaycastTarget never picks it up.
        Destroy(newWaypoint.GetComponent<Collider>());

        newWaypoint.transform.tag = "item";
        newWaypoint.layer = 5;
        newWaypoint.AddComponent<Waypoint>().SubType = SUBTYPE.WAYPOINT;
        newWaypoint.GetComponent<Waypoint>().waypointGrpID = ManagerClass.currWaypointGrpID;
        newWaypoint.GetComponent<Waypoint>().floorParent = ManagerClass.Instance.groundMesh;
        newWaypoint.GetComponent<Renderer>().material = ManagerClass.Instance.seeThroughMat;
        newWaypoint.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        newWaypoint.transform.position = targetingSphere.transform.position;
        newWaypoint.transform.position = new Vector3(newWaypoint.transform.position.x, 0, newWaypoint.transform.position.z);
        newWaypoint.transform.parent = waypointsParent.transform;

        // Recorded so FollowCursor aligns later cursor positions to this waypoint's X and Z.
        waypointPos.Add(newWaypoint.transform.position);

        // Scaling comes after the position is recorded, which leaves it unchanged. Example: 0.25
        // times a global factor of 2 gives 0.5.
        newWaypoint.transform.localScale *= ManagerClass.globalScaleFactor;

        newWaypoint.GetComponent<Renderer>().enabled = false;

        if (!ManagerClass.Instance.buildModeOn)
        {
            DeleteTargetingParts();
            return null;
        }

        // On a match, the newWaypoint field still points at the sphere just made, at the same XZ,
        // so FollowCursor keeps drawing from that spot.
        if (CurrWaypointPosIsBad())
        {
            Vector3 prevTargetingXZ = new Vector3(targetingSphere.transform.position.x, 0, targetingSphere.transform.position.z);
            return FindWaypointOnThisPos(prevTargetingXZ);
        }

        return newWaypoint;
    }

    /// <summary>
    /// Returns the first entry in cornerWaypointsOverall that V3Equal matches with pos, or null
    /// when none does.
    /// </summary>
    private GameObject FindWaypointOnThisPos(Vector3 pos)
    {
        foreach (GameObject existingWaypoint in ManagerClass.Instance.cornerWaypointsOverall)
        {
            if (ManagerClass.V3Equal(pos, existingWaypoint.transform.position))
            {
                Debug.Log("Gibt einen alten zurück.");

                return existingWaypoint;
            }
        }

        return null;
    }

    /// <summary>
    /// Compares each corner waypoint's full position with the sphere's XZ at y = 0. An existing
    /// waypoint only counts when its y also passes V3Equal against 0.
    /// </summary>
    private bool CurrWaypointPosIsBad()
    {
        foreach (GameObject existingWaypoint in ManagerClass.Instance.cornerWaypointsOverall)
        {
            if (ManagerClass.V3Equal(existingWaypoint.transform.position, new Vector3(targetingSphere.transform.position.x, 0, targetingSphere.transform.position.z)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only in the frame the left button goes down; button index 0 is left.
    /// </summary>
    public static bool UserClickedLeft()
    {
        return Input.GetMouseButtonDown(0);
    }


    /// <summary>
    /// True only in the frame the right button goes down; button index 1 is right.
    /// </summary>
    public static bool UserClickedRight()
    {
        return Input.GetMouseButtonDown(1);
    }

    /// <summary>
    /// Ignored in the iso view. In build mode the button picks the action: left places a wall
    /// segment, right leaves build mode, middle does nothing. Outside build mode a raycast chooses
    /// what to select, cut or deselect, and then a set of right-click follow-ups runs.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (ManagerClass.Instance.UIC.isoCam.activeSelf) return;


        if (ManagerClass.Instance.buildModeOn)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    // Placing needs freeform state and an existing cylinder, and no mesh creation
                    // may be in progress.
                    if (ManagerClass.state != MODE.FREEFORM || distanceCube == null || ManagerClass.Instance.IsCreatingMesh) return;

                    // The clone freezes the current segment at its present position, rotation and
                    // scale, while the original cylinder keeps following the cursor.
                    GameObject newWall = (GameObject)Instantiate(distanceCube, distanceCube.transform.position, distanceCube.transform.rotation);
                    newWall.transform.parent = tempWallsParent.transform;
                    newWall.GetComponent<Renderer>().material = ManagerClass.Instance.seeThroughMat;
                    // This local shadows the field that AddWaypoint also sets. It can be an
                    // existing corner waypoint, or null outside build mode.
                    GameObject newWaypoint = AddWaypoint();

                    bool keepFloors = ManagerClass.Instance.UIC.userWantsFloors;
                    bool keepCeiling = ManagerClass.Instance.UIC.userWantsCeiling;
                    bool keepWalls = ManagerClass.Instance.UIC.userWantsWalls;
                    // The floor reference and a copy of its vertex list are taken before
                    // UpdateGroundMesh runs, so BuildWalls works from the outline as it was before
                    // this click.
                    var tempFloor = ManagerClass.Instance.groundMesh;
                    var verticeList = new List<Vector3>();
                    verticeList.AddRange(ManagerClass.Instance.VerticesGroundMesh);

                    Debug.Log("input manager update mesh");
                    if (keepFloors || keepCeiling)
                    {
                        ManagerClass.Instance.UpdateGroundMesh(newWaypoint);
                    }

                    if (keepWalls)
                    {
                        ManagerClass.Instance.BuildWalls(newWaypoint, tempFloor, verticeList);

                        // With walls only, the ground mesh is not updated. The point is still
                        // appended to its vertex list so the next BuildWalls call sees the full
                        // outline.
                        if (!keepFloors && !keepCeiling)
                        {
                            ManagerClass.Instance.VerticesGroundMesh.Add(new Vector3(newWaypoint.transform.position.x, 0, newWaypoint.transform.position.z));
                        }
                    }

                    break;
                // Turning build mode off ends FollowCursor's loop on its next frame, and Update
                // then tears down the targeting parts every frame.
                case PointerEventData.InputButton.Right:
                    ManagerClass.Instance.ResetStateFresh();
                    ManagerClass.Instance.BuildModeActive(false);

                    if (ManagerClass.Instance.UIC.userWantsFloors)
                    {
                        ManagerClass.Instance.CutAwayOverlappingFloors();
                    }

                    if (ManagerClass.state == MODE.OBJECTS) ManagerClass.Instance.ClearBuildDummy();
                    break;
                case PointerEventData.InputButton.Middle:
                    break;
                default:
                    // PointerEventData.InputButton has only Left, Right and Middle, so this is
                    // reached only by an out-of-range value.
                    throw new ArgumentOutOfRangeException();
            }
        }
        else
        {
            //1. Prüfung: Hit Target
            GameObject objHit = CheckCurrentRaycastTarget();
            // Any hit takes the per-state branch; a miss resets layers and clears highlighting and
            // panels.
            if (objHit != null)
            {

                //Reaktion abh. vom Zustand
                switch (ManagerClass.state)
                {
                    case MODE.FREEFORM:

                        // Hits on layer 5 are handed to the UI deactivation branch below instead
                        // of being selected.
                        if (objHit.layer != 5)
                        {
                            // Choosing a different object first resets the layer of both the hit
                            // and the old selection to 0 and clears the old highlights and panels.
                            if (ManagerClass.selectedItem != null && ManagerClass.selectedItem != objHit)
                            {
                                SetBackToDefaultLayer(objHit);

                                if (ManagerClass.selectedItem != null && !ManagerClass.Instance.buildModeOn)
                                {
                                    ManagerClass.Instance.UIC.DeactivateAllHighlighting(true);
                                    ManagerClass.Instance.UIC.DeactivateAll();
                                }
                            }

                            // An Item on the hit object itself is selected with a selection
                            // highlight (true). An Item found only on a parent becomes the
                            // selection without a highlight.
                            if (objHit.GetComponent<Item>() != null)
                            {
                                ManagerClass.Instance.UIC.DeactivateAllHighlighting(true);
                                ManagerClass.selectedItem = objHit;
                                ManagerClass.Instance.UIC.HighlightGivenElement(objHit.GetComponent<Item>(), true);
                            }
                            else if (objHit.transform.GetComponentInParent<Item>() != null)
                            {
                                ManagerClass.selectedItem = objHit.transform.GetComponentInParent<Item>().gameObject;
                            }


                            // Stops when nothing is selected.
                            if (ManagerClass.selectedItem == null) return;

                            ManagerClass.Instance.UIC.UpdateUIValue();


                            // Falls back to the parent Item, which matches how the selection was
                            // chosen above.
                            Item selectedItem = ManagerClass.selectedItem.GetComponent<Item>();
                            if (selectedItem == null)
                            {
                                selectedItem = ManagerClass.selectedItem.GetComponentInParent<Item>();
                            }

                            selectedItem.SwitchInfosUI(true);

                            // Selecting a floor activates every corner waypoint so its outline can
                            // be edited. A selected wall moves to layer 8 until
                            // SetBackToDefaultLayer puts it back to 0.
                            if (selectedItem.Type == TYPE.FLOOR)
                            {
                                foreach (GameObject waypoint in ManagerClass.Instance.cornerWaypointsOverall)
                                {
                                    waypoint.SetActive(true);
                                }

                            }
                            else if (selectedItem.Type == TYPE.WALL)
                            {
                                objHit.layer = 8;
                            }

                            // Shows the item's snap-slot markers; DeactivateUIOnItem hides them
                            // again.
                            if (selectedItem.SnapSlotFirst != null)
                            {
                                selectedItem.SnapSlotFirst.SetActive(true);
                                selectedItem.SnapSlotSecond.SetActive(true);
                            }
                        }
                        else
                        {
                            // When the pointer hovers no objects, texture picking ends and
                            // highlights go. Otherwise only the deactivation check runs, and only
                            // when no texture is being picked.
                            if (eventData.hovered.Count <= 0)
                            {
                                ManagerClass.Instance.UIC.isSelectingTex = false;
                                ManagerClass.Instance.UIC.CheckForDeactivation(eventData);
                                ManagerClass.Instance.UIC.DeactivateAllHighlighting(true);
                            }
                            else if (!ManagerClass.Instance.UIC.isSelectingTex)
                            {
                                ManagerClass.Instance.UIC.CheckForDeactivation(eventData);
                            }
                        }
                        break;
                    case MODE.CUTTING:
                        // Cutting reacts only to left clicks. The hit must carry a Wall, and the
                        // cut starts at the current tool position only when that wall reports
                        // itself cuttable.
                        if (eventData.button == PointerEventData.InputButton.Left)
                        {
                            Wall singleWall = objHit.GetComponent<Wall>();
                            if (singleWall == null)
                            {
                                Debug.Log("Warning: You wanted to cut a non-wall-object and the cut was registered. Error. Aborting...");
                                return;
                            }
                            if (singleWall.IsCuttable)
                            {
                                ManagerClass.Instance.StartCuttingItem(objHit, ManagerClass.Instance.currTool.transform.position);
                            }
                        }

                        break;
                }
            }
            else
            {
                // objHit is null here, so only the current selection's layer is reset.
                SetBackToDefaultLayer(objHit);

                ManagerClass.Instance.UIC.DeactivateAllHighlighting(true);
                ManagerClass.Instance.UIC.CheckForDeactivation(eventData);
            }

            // The right-click follow-ups run in order after the state switch, so one right click
            // can leave placement mode, open the detail window and return from cutting to
            // freeform. An early return above skips all of them.
            if (eventData.button == PointerEventData.InputButton.Right && ManagerClass.Instance.UIC.placementCam.activeSelf)
            {
                ManagerClass.Instance.UIC.SwitchPlacementMode(null);
            }

            if (eventData.button == PointerEventData.InputButton.Right && ManagerClass.selectedItem != null)
            {
                // A second raycast is compared with the selection. Example: right-clicking an
                // unselected item in freeform first selects it in the switch above, then matches
                // here and opens the detail window.
                if (ManagerClass.selectedItem == CheckCurrentRaycastTarget())
                {
                    ManagerClass.Instance.UIC.UpdateDetailWindow(true);
                }
                else
                {
                    ManagerClass.Instance.UIC.CheckForDeactivation(eventData);
                }
            }

            if (eventData.button == PointerEventData.InputButton.Right && ManagerClass.state == MODE.CUTTING)
            {
                ManagerClass.SwitchState(MODE.FREEFORM);
            }
        }
    }

    /// <summary>
    /// Ends a freeform session. It unblocks the toolbar mask, makes the detail window usable again,
    /// and walks a copy of cornerWaypointsCurrent so entries can be removed during the loop.
    /// </summary>
    public void EndFreeformBuilding()
    {
        ManagerClass.Instance.UIC.SwitchBlockingMaskTo(BLOCKINGMASK.None);
        ManagerClass.Instance.UIC.IsDetailWindowInteractable(true);

        foreach (GameObject obj in ManagerClass.Instance.cornerWaypointsCurrent.ToArray())
        {
            obj.GetComponent<Waypoint>().floorParent = ManagerClass.Instance.groundMesh;

            // Without floors, every current waypoint is removed from both lists and destroyed.
            if (!ManagerClass.Instance.UIC.userWantsFloors)
            {
                ManagerClass.Instance.cornerWaypointsCurrent.Remove(obj.gameObject);
                ManagerClass.Instance.cornerWaypointsOverall.Remove(obj.gameObject);
                Destroy(obj);
            }

            // Count is read after earlier removals. Example with floors wanted: two current
            // waypoints give a count of 2, below 3, so both are destroyed; three survive. The
            // Contains check keeps an object removed above from being handled twice.
            if (ManagerClass.Instance.cornerWaypointsCurrent.Count < 3 || !ManagerClass.Instance.UIC.userWantsFloors && !ManagerClass.Instance.UIC.userWantsWalls)
            {
                if (ManagerClass.Instance.cornerWaypointsOverall.Contains(obj))
                {
                    ManagerClass.Instance.cornerWaypointsOverall.Remove(obj);
                    ManagerClass.Instance.cornerWaypointsCurrent.Remove(obj);
                    Destroy(obj);

                }
            }
        }

        // Later waypoints get a new group ID, which keeps this session's corners apart from the
        // next one's.
        ManagerClass.currWaypointGrpID++;

        DeleteTargetingParts();
        ManagerClass.selectedItem = null;
    }


    public float CurrLengthWall()
    {
        return lengthCurrWall;
    }

    /// <summary>
    /// Static. It hides the info UI and both snap slots when the Item sits directly on the
    /// selection, and clears the selection whenever one exists.
    /// </summary>
    public static void DeactivateUIOnItem()
    {
        if (ManagerClass.selectedItem == null) return;

        if (ManagerClass.selectedItem.GetComponent<Item>() != null)
        {
            Item highlightItem = ManagerClass.selectedItem.GetComponent<Item>();
            highlightItem.SwitchInfosUI(false);

            if (highlightItem.SnapSlotFirst != null)
            {
                highlightItem.SnapSlotFirst.SetActive(false);
            }
            if (highlightItem.SnapSlotSecond != null)
            {
                highlightItem.SnapSlotSecond.SetActive(false);
            }

        }

        ManagerClass.selectedItem = null;

    }


    /// <summary>
    /// Puts both the given object and the current selection on layer 0, which undoes the layer 8
    /// given to a selected wall.
    /// </summary>
    private void SetBackToDefaultLayer(GameObject currSelect)
    {
        if (currSelect != null)
        {
            currSelect.layer = 0;
        }

        if (ManagerClass.selectedItem != null)
        {
            ManagerClass.selectedItem.layer = 0;
        }


    }

    //Start Building on Enter
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only freeform build mode starts drawing. Init rebuilds the parents destroyed by the last
        // teardown, and the null check on the sphere keeps re-entry from starting a second
        // FollowCursor while one runs.
        if (ManagerClass.Instance.buildModeOn && ManagerClass.state == MODE.FREEFORM)
        {
            Init(); //Initialize ParentingDummies.
            ManagerClass.Instance.UIC.SwitchBlockingMaskTo(BLOCKINGMASK.ToolbarWithoutBuild);
            if (targetingSphere == null)
            {
                targetingSphere = Instantiate(targetingSpherePrefab).gameObject;
                // The sphere takes the wall width on X and Y and keeps Z at 1. Example: width 0.3
                // gives a scale of (0.3, 0.3, 1).
                float currWidth = ManagerClass.Instance.UIC.WallWidthInputField.DecimalValue.Value;
                targetingSphere.transform.localScale = new Vector3(currWidth, currWidth, 1);
                // Selecting the sphere makes it the object CheckSnap moves.
                ManagerClass.selectedItem = targetingSphere;

                if (!ManagerClass.Instance.UIC.isSelectingTex)
                {
                    // The same eventData object is passed in, and FollowCursor reads its position
                    // on every frame of the session.
                    StartCoroutine(FollowCursor(eventData));
                }
            }
        }

        // Clears the UI selection unless a focused InputField holds it, so CheckForCamMove stops
        // returning early and WASD pans again.
        GameObject selectedUI = EventSystem.current.currentSelectedGameObject;
        UnityEngine.UI.InputField selectedField = selectedUI != null ? selectedUI.GetComponent<UnityEngine.UI.InputField>() : null;
        if (selectedField == null || !selectedField.isFocused)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Mode -1 tests strictly less than and mode 1 strictly greater than; any other value logs and
    /// returns false. Example: a distance of 0.05 with mode -1 and limit 0.1 gives true, and
    /// exactly 0.1 gives false.
    /// </summary>
    private bool CheckDistance(Vector3 a, Vector3 b, float distance, int biggerOrSmaller)
    {
        switch (biggerOrSmaller)
        {
            case -1:
                if (Vector3.Distance(a, b) < distance)
                {
                    return true;
                }

                break;
            case 1:
                if (Vector3.Distance(a, b) > distance)
                {
                    return true;
                }

                break;
            default:
                Debug.Log("Kein korrektes Vergleichszeichen gegeben.");
                break;
        }

        return false;
    }

    /// <summary>
    /// Takes X and Z from curr and Y from target, so distances to target become horizontal only.
    /// Example: curr (1, 5, 2) and target (0, 0, 0) give (1, 0, 2).
    /// </summary>
    public static Vector3 PosIgnoreY(Vector3 curr, Vector3 target)
    {
        return new Vector3(curr.x, target.y, curr.z);
    }

    /// <summary>
    /// Casts from the main camera through the mouse for at most 100 units. It returns the hit
    /// object when that object has a Renderer, otherwise the object of the first child Renderer,
    /// otherwise null, even when something was hit.
    /// </summary>
    public static GameObject CheckCurrentRaycastTarget()
    {
        GameObject objHit = null;

        if (!Physics.Raycast(ManagerClass.Instance.mainCam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100)) return null;

        if (hit.transform.GetComponent<Renderer>() != null)
        {
            objHit = hit.transform.gameObject;
        }
        else if (hit.transform.GetComponentInChildren<Renderer>() != null)
        {
            objHit = hit.transform.GetComponentInChildren<Renderer>().transform.gameObject;
        }

        return objHit;
    }

    /// <summary>
    /// Gives the current corner waypoints the targeting material, skipping destroyed ones, then
    /// destroys the cylinder, sphere and temporary walls and clears waypointPos.
    /// </summary>
    private void DeleteTargetingParts()
    {
        foreach (GameObject waypoint in ManagerClass.Instance.cornerWaypointsCurrent)
        {
            if (waypoint != null && waypoint.GetComponent<Renderer>() != null)
            {
                waypoint.GetComponent<Renderer>().material = targetingMat;
            }
        }

        Destroy(distanceCube);
        Destroy(targetingSphere);

        // Destroy takes effect only at the end of the frame, so the explicit nulls are what let
        // OnPointerEnter's check and FollowCursor's loop see the sphere as gone right away.
        targetingSphere = null;
        newWaypoint = null;

        Destroy(tempWallsParent);
        waypointPos.Clear();
    }


    /// <summary>
    /// A coroutine that retries each frame until something snaps or the selection becomes null.
    /// Corner waypoints are searched first, then snap slots. The first target within 0.1 units
    /// horizontally of first or second wins: the code moves first, or its Item's Parent, onto that
    /// target's XZ and marks the pair as stacked.
    /// </summary>
    IEnumerator CheckSnap(GameObject first, GameObject second)
    {
        if (ManagerClass.Instance.buildModeOn)
        {
            // In build mode the sphere always becomes the snapping subject.
            ManagerClass.selectedItem = targetingSphere;
        }

        // While resizing, only wall-slot items snap.
        if (isResizing && ManagerClass.selectedItem.GetComponent<Item>().SubType != SUBTYPE.WALLSLOT)
        {
            yield break; // only snap on slotitems
        }

        if (first != null) first.SetActive(true);
        if (second != null) second.SetActive(true);
        if (ManagerClass.selectedItem == null) yield break;

        // The start position drives the 0.15-unit release test below.
        Vector3 startPos = ManagerClass.selectedItem.transform.position;

        bool didSnap = false;
        while (!didSnap && ManagerClass.selectedItem != null)
        {
            if (!ManagerClass.Instance.buildModeOn && ManagerClass.selectedItem.GetComponentInChildren<Item>() != null)
            {
                if (ManagerClass.selectedItem.GetComponentInChildren<Item>().IsOnTopOfSomethingElse)
                {
                    // An item that is stacked on something stays attached until it moves more than
                    // 0.15 units from its start on X or Z, either way. Until then the loop waits a
                    // frame and skips the snap search.
                    if (Mathf.Abs(ManagerClass.selectedItem.transform.position.x - startPos.x) > 0.15f || Mathf.Abs(ManagerClass.selectedItem.transform.position.z - startPos.z) > 0.15f)
                    {
                        ManagerClass.selectedItem.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = false;

                        if (ManagerClass.selectedItem.GetComponentInChildren<Item>().SnapSlotFirst != null)
                        {
                            ManagerClass.selectedItem.GetComponentInChildren<Item>().SnapSlotFirst.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = false;

                        }
                        else if (ManagerClass.selectedItem.GetComponentInChildren<Item>().Parent != null)
                        {
                            ManagerClass.selectedItem.GetComponentInChildren<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = false;
                        }
                    }
                    else
                    {
                        yield return null;
                        continue;
                    }
                }
            }

            // check through wayPOINTS
            foreach (var wayPoint in ManagerClass.Instance.cornerWaypointsOverall)
            {
                // Example: first at (1.05, 0, 2) and a waypoint at (1, 0, 2) are 0.05 apart, under
                // 0.1. moveDist is 0.05 and moveDir is (-1, 0, 0), so first lands on x = 1.
                if (first != null && wayPoint != null && CheckDistance(wayPoint.transform.position, PosIgnoreY(first.transform.position, wayPoint.transform.position), 0.1f, -1) && wayPoint != first)
                {
                    RotateToSnapPoint(wayPoint, first);

                    // Distance times the normalized direction equals the horizontal offset.
                    // PosIgnoreY gives both points the waypoint's Y, so the move has no vertical
                    // part.
                    float moveDist = Vector3.Distance(wayPoint.transform.position, PosIgnoreY(first.transform.position, wayPoint.transform.position));
                    Vector3 moveDir = (wayPoint.transform.position - PosIgnoreY(first.transform.position, wayPoint.transform.position)).normalized;

                    // Moving the Parent when there is one shifts the whole assembly, not just the
                    // slot.
                    if (first.GetComponent<Item>() != null)
                    {
                        if (first.GetComponent<Item>().Parent != null)
                        {
                            first.GetComponent<Item>().Parent.transform.position += moveDist * moveDir;
                        }
                        else
                        {
                            first.GetComponent<Item>().transform.position += moveDist * moveDir;
                        }
                    }
                    else first.transform.position += moveDist * moveDir;

                    // Outside build mode, a dragged waypoint that lands on another marks both as
                    // stacked and rebuilds the ground mesh from the selected one.
                    if (!ManagerClass.Instance.buildModeOn)
                    {
                        TYPE snapType = first.GetComponent<Item>().Type;

                        if (first.GetComponent<Item>().SubType == SUBTYPE.WAYPOINT)
                        {
                            ManagerClass.selectedItem.GetComponent<Waypoint>().isOnTopOfOtherWaypoint = true;
                            wayPoint.GetComponent<Waypoint>().isOnTopOfOtherWaypoint = true;
                            ManagerClass.Instance.UpdateGroundMesh(ManagerClass.selectedItem);
                        }

                        ManagerClass.selectedItem.GetComponent<Item>().IsOnTopOfSomethingElse = true;
                        if (ManagerClass.selectedItem.GetComponent<Item>().Parent != null)
                        {
                            ManagerClass.selectedItem.GetComponent<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = true;
                        }
                    }

                    if (first.GetComponent<Item>() != null)
                    {
                        first.GetComponent<Item>().IsOnTopOfSomethingElse = true;
                        wayPoint.GetComponent<Item>().IsOnTopOfSomethingElse = true;
                        if (first.GetComponent<Item>().Parent != null)
                        {
                            first.GetComponent<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = true;
                        }
                    }

                    didSnap = true;
                    // The matched waypoint becomes the selection after the snap.
                    ManagerClass.selectedItem = wayPoint;
                    break;
                }
                else if (second != null && wayPoint != null && CheckDistance(wayPoint.transform.position, PosIgnoreY(second.transform.position, wayPoint.transform.position), 0.1f, -1) && wayPoint != second)
                {
                    RotateToSnapPoint(wayPoint, second);

                    float moveDist = Vector3.Distance(wayPoint.transform.position, PosIgnoreY(second.transform.position, wayPoint.transform.position));
                    Vector3 moveDir = (wayPoint.transform.position - PosIgnoreY(second.transform.position, wayPoint.transform.position)).normalized;

                    if (first != null && first.GetComponent<Item>() != null)
                    {
                        if (first.GetComponent<Item>().Parent != null)
                        {
                            first.GetComponent<Item>().Parent.transform.position += moveDist * moveDir;
                        }
                        else
                        {
                            first.GetComponent<Item>().transform.position += moveDist * moveDir;
                        }
                    }
                    else if (first != null)
                    {
                        first.transform.position += moveDist * moveDir;

                    }
                    else
                    {
                        throw new ArgumentException("First is null ");
                    }

                    if (second.GetComponent<Item>() != null)
                    {
                        second.GetComponent<Item>().IsOnTopOfSomethingElse = true;
                        wayPoint.GetComponent<Item>().IsOnTopOfSomethingElse = true;

                    }

                    if (ManagerClass.selectedItem.GetComponent<Item>().Parent != null)
                    {
                        ManagerClass.selectedItem.GetComponent<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = true;
                    }

                    didSnap = true;
                    break;
                }
            }

            // check through SNAP POINTS
            foreach (GameObject snapPoint in ManagerClass.Instance.snapSlotsOverall)
            {
                if (first != null && snapPoint != null && CheckDistance(snapPoint.transform.position, PosIgnoreY(first.transform.position, snapPoint.transform.position), 0.1f, -1) && snapPoint != first)
                {
                    RotateToSnapPoint(snapPoint, first);

                    float moveDist = Vector3.Distance(snapPoint.transform.position, PosIgnoreY(first.transform.position, snapPoint.transform.position));
                    Vector3 moveDir = (snapPoint.transform.position - PosIgnoreY(first.transform.position, snapPoint.transform.position)).normalized;

                    if (first.GetComponent<Item>() != null)
                    {
                        if (first.GetComponent<Item>().Parent != null)
                        {
                            first.GetComponent<Item>().Parent.transform.position += moveDist * moveDir;
                        }
                        else
                        {
                            first.GetComponent<Item>().transform.position += moveDist * moveDir;
                        }
                    }
                    else first.transform.position += moveDist * moveDir;

                    if (!ManagerClass.Instance.buildModeOn)
                    {
                        TYPE snapType = first.GetComponent<Item>().Type;
                    }


                    if (first.GetComponent<Item>() != null)
                    {
                        first.GetComponent<Item>().IsOnTopOfSomethingElse = true;
                        snapPoint.GetComponent<Item>().IsOnTopOfSomethingElse = true;
                        if (first.GetComponent<Item>().Parent != null)
                        {
                            first.GetComponent<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = true;
                        }

                        if (snapPoint.GetComponent<Item>().Parent != null)
                        {
                            snapPoint.GetComponent<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = true;
                        }
                    }

                    didSnap = true;
                    break;
                }
                else if (second != null && snapPoint != null && CheckDistance(snapPoint.transform.position, PosIgnoreY(second.transform.position, snapPoint.transform.position), 0.1f, -1) && snapPoint != second)
                {
                    RotateToSnapPoint(snapPoint, second);

                    float moveDist = Vector3.Distance(snapPoint.transform.position, PosIgnoreY(second.transform.position, snapPoint.transform.position));
                    Vector3 moveDir = (snapPoint.transform.position - PosIgnoreY(second.transform.position, snapPoint.transform.position)).normalized;

                    if (first.GetComponent<Item>() != null)
                    {
                        if (first.GetComponent<Item>().Parent != null)
                        {
                            first.GetComponent<Item>().Parent.transform.position += moveDist * moveDir;
                        }
                        else
                        {
                            first.GetComponent<Item>().transform.position += moveDist * moveDir;
                        }
                    }
                    else
                    {
                        first.transform.position += moveDist * moveDir;
                    }

                    if (second.GetComponent<Item>() != null)
                    {
                        second.GetComponent<Item>().IsOnTopOfSomethingElse = true;
                        snapPoint.GetComponent<Item>().IsOnTopOfSomethingElse = true;

                    }

                    if (second.GetComponent<Item>().Parent != null)
                    {
                        second.GetComponent<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = true;
                    }

                    if (snapPoint.GetComponent<Item>().Parent != null)
                    {
                        snapPoint.GetComponent<Item>().Parent.GetComponentInChildren<Item>().IsOnTopOfSomethingElse = true;
                    }

                    didSnap = true;
                    break;
                }
            }

            // Waits one frame before the next search.
            yield return null;
        }

        // After a snap outside build mode, a wall-slot selection hides its slot markers and the
        // info UI is switched off.
        if (didSnap && !ManagerClass.Instance.buildModeOn && ManagerClass.selectedItem != null)
        {
            if (ManagerClass.selectedItem.GetComponent<Item>().SubType == SUBTYPE.WALLSLOT)
            {
                first.SetActive(false);
                if (second != null)
                {
                    second.SetActive(false);
                }
            }

            ManagerClass.selectedItem.GetComponent<Item>().SwitchInfosUI(false);
        }

        // In build mode the selection stays on the sphere or on the matched waypoint.
        if (!ManagerClass.Instance.buildModeOn) ManagerClass.selectedItem = null;

        isDragging = false;
    }

    /// <summary>
    /// Works only outside build mode, and only when both the selection and the other point are
    /// modules. Each point's direction runs to the "SlotChild" under its parent. The angle between
    /// the two directions is sign-adjusted, and the parent of this point's Item Parent is the pivot
    /// it rotates around, about world up.
    /// </summary>
    private static void RotateToSnapPoint(GameObject snappedPointOther, GameObject snappedPointThis)
    {
        if (ManagerClass.Instance.buildModeOn) return;
        if (!ManagerClass.selectedItem.GetComponent<Item>().IsModule) return;
        if (!snappedPointOther.GetComponent<Item>().IsModule) return;

        Vector3 toTarget = snappedPointOther.transform.parent.Find("SlotChild").position - snappedPointOther.transform.position;
        Vector3 ownRotation = snappedPointThis.transform.parent.Find("SlotChild").position - snappedPointThis.transform.position;

        // Calculate 90 degrees perpendicular to each vector
        Vector3 target90P = Vector3.Cross(toTarget, Vector3.up);

        // Find dot product between ownR - 90 degree perpendicular to the target
        float _r = Vector3.Dot(ownRotation, target90P);

        // Find the dot product between two given vectors
        float _d = Vector3.Dot(ownRotation, toTarget);

        // Find angle between the two targeting vectors
        float angle = Vector3.Angle(toTarget, ownRotation);

        // Check the dot product, if negative, we need to invert the angle to get the proper ray cast
        // think about when the dot product is negative, this changes the direction that the target now faces
        //                   O    
        //                 r  p i 
        // X when d < 0 -> (-) X (+) <-
        //                 ->
        if (Mathf.Sign(_d) < 0) angle = 180 - angle;

        // When its negative, we need to invert the angle to get the proper ray cast
        //
        //                        L
        // R when d > 0 <- (-) X (+) -> +r
        //
        if (Mathf.Sign(_r) > 0) angle *= -1;

        // Example: toTarget (1, 0, 0) and ownRotation (0, 0, 1) give target90P (0, 0, 1), _r = 1,
        // _d = 0 and angle 90. Mathf.Sign(0) is 1, so there is no 180 flip, and _r > 0 turns the
        // angle into -90. Turning (0, 0, 1) by -90 about up gives (-1, 0, 0), opposite toTarget.
        snappedPointThis.GetComponent<Item>().Parent.transform.RotateAround(snappedPointThis.GetComponent<Item>().Parent.transform.parent.transform.position, Vector3.up, angle);
    }

    /// <summary>
    /// Only FREEFORM does any work. CUTTING and OBJECTS end at once, and MODULES and any other
    /// value throw.
    /// </summary>
    private IEnumerator FollowCursor(PointerEventData eventData)
    {
        switch (ManagerClass.state)
        {
            case MODE.FREEFORM:
                distanceCube = GameObject.CreatePrimitive(PrimitiveType.Cylinder);

                distanceCube.transform.position = new Vector3(300000000, 30000000, 3000000);
                distanceCube.GetComponent<Renderer>().material = targetingMat;

                distanceCube.transform.localScale *= ManagerClass.globalScaleFactor;
                // Rebuilds the alignment targets from the corner waypoints. It walks a copy so
                // that destroyed entries, which compare equal to null, can be pruned from the list
                // during the loop.
                waypointPos.Clear();

                foreach (var obj in ManagerClass.Instance.cornerWaypointsOverall.ToArray())
                {
                    if (obj == null)
                    {
                        ManagerClass.Instance.cornerWaypointsOverall.Remove(obj);
                    }
                    else
                    {
                        waypointPos.Add(obj.transform.position);
                    }
                }

                // ActivateBuildingWall here is paired with DeactivateBuildingWall after the loop.
                ManagerClass.Instance.ActivateBuildingWall();
                while (ManagerClass.Instance.buildModeOn)
                {
                    if (targetingSphere == null) break;



                    // eventData.position is a Vector2, so it converts with z = 0. The next line
                    // then flattens the world Y to 0.
                    targetingSphere.transform.position = ManagerClass.Instance.mainCam.ScreenToWorldPoint(eventData.position);
                    targetingSphere.transform.position = new Vector3(targetingSphere.transform.position.x, 0, targetingSphere.transform.position.z);

                    lengthCurrWall = 0;

                    if (newWaypoint != null)
                    {
                        // Measured before the Shift lock and alignment below, so it follows the
                        // raw cursor position.
                        lengthCurrWall = Vector3.Distance(targetingSphere.transform.position, newWaypoint.transform.position);

                        // Shift locks the segment to the dominant axis. Example: last waypoint (0,
                        // 0, 0) and sphere (3, 0, 1) give distToX 3 and distToZ 1, so the sphere
                        // becomes (3, 0, 0).
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            float x = newWaypoint.transform.position.x;
                            float z = newWaypoint.transform.position.z;

                            float distToX = Mathf.Abs(targetingSphere.transform.position.x - newWaypoint.transform.position.x);
                            float distToZ = Mathf.Abs(targetingSphere.transform.position.z - newWaypoint.transform.position.z);

                            targetingSphere.transform.position = distToZ > distToX ? new Vector3(x, 0, targetingSphere.transform.position.z) : new Vector3(targetingSphere.transform.position.x, 0, z);
                        }

                        // Holding Ctrl or Alt turns off alignment and the snap check. Otherwise
                        // each known position within 0.1 on X or Z pulls that coordinate, and
                        // later entries can override earlier ones. Example: x 2.07 next to a
                        // waypoint at x 2 becomes 2.
                        if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.LeftAlt))
                        {
                            foreach (Vector3 pos in waypointPos)
                            {
                                if (Mathf.Abs(targetingSphere.transform.position.x - pos.x) <= 0.1f)
                                {
                                    targetingSphere.transform.position = new Vector3(pos.x, 0, targetingSphere.transform.position.z);
                                }

                                if (Mathf.Abs(targetingSphere.transform.position.z - pos.z) <= 0.1f)
                                {
                                    targetingSphere.transform.position = new Vector3(targetingSphere.transform.position.x, 0, pos.z);
                                }
                            }
                        }




                        // Centers the cylinder between the two points and aims it at the sphere,
                        // with its Z scale set to their distance. Example: (0, 0, 0) and (4, 0, 0)
                        // give the center (2, 0, 0) and a Z scale of 4.
                        distanceCube.transform.position = Vector3.Lerp(targetingSphere.transform.position, newWaypoint.transform.position, 0.5f);
                        distanceCube.transform.LookAt(targetingSphere.transform);
                        distanceCube.transform.localScale = new Vector3(0.2f * ManagerClass.globalScaleFactor, 0.2f * ManagerClass.globalScaleFactor, Vector3.Distance(targetingSphere.transform.position, newWaypoint.transform.position));


                    }

                    if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.LeftAlt))
                    {
                        // A new snap check on the sphere is started every frame.
                        StartCoroutine(CheckSnap(targetingSphere, null));
                    }

                    yield return null;
                }
                // Runs once the loop ends, either because build mode is off or because the sphere
                // is gone.
                ManagerClass.Instance.DeactivateBuildingWall();
                DeleteTargetingParts();
                break;
            case MODE.CUTTING:
                break;
            case MODE.OBJECTS:
                break;
            case MODE.MODULES:
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
