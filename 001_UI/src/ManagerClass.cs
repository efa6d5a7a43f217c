/*
 * Holds the planner's model and performs every edit on it. UI and input code call its public
 * methods, which change the shared lists of floors, walls, corners and objects and the static
 * selection and mode fields. Drawing runs through UpdateGroundMesh and BuildWalls as corners are
 * clicked, with floors triangulated by Clipper2 in the XZ plane and overlaps cut away afterwards.
 * Placing an object moves from a cursor-following dummy in Update to a cut wall and a side view.
 * There, typed distances move the object until the view closes and the wall is cut once more.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Clipper2Lib;
using Persistence;
using SevenZip.Compression.LZMA;
using UniRx;
using UnityEngine;
using Zenject;

namespace Box
{
    /// <summary>
    /// Central state of the planner: what is drawn (floors, walls, corners, objects), the build state and
    /// the operations the UI and the input call on it.
    /// </summary>
    public class ManagerClass : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the manager of the scene loaded last.
        /// </summary>
        public static ManagerClass Instance;
        /// <summary>
        /// The selected scene object. The look and delete methods act on its Item component.
        /// </summary>
        public static GameObject selectedItem;
        public static MODE state = MODE.FREEFORM;
        public static float globalScaleFactor = 1;
        /// <summary>
        /// The last id GiveOutID handed out. Ids start at 1, and Awake and Clear set the counter
        /// back to 0.
        /// </summary>
        public static int itemIDCounter;
        public static int currWaypointGrpID;
        /// <summary>
        /// The object following the cursor before placement, with all its colliders disabled.
        /// </summary>
        public static GameObject currBuildDummy;
        /// <summary>
        /// Counter for wall group ids, using the same pre-increment scheme as itemIDCounter.
        /// </summary>
        private static int wallGrpIDCounter;

        /// <summary>
        /// The texture offset axis that ChangeTextureOffset replaces.
        /// </summary>
        public enum OFFSET
        {
            X,
            Y
        }

        // --! Scene references !--
        public Camera mainCam;
        public UIController UIC;
        public UserInput UIn;
        public GameObject wallPrefab;
        public GameObject wallPartsParent;
        public GameObject[] objectDummyPrefabs;
        public Material seeThroughMat;
        public Material defaultMat;
        public Material floorMat;
        public Material glasMat;
        public Texture2D boxGridDefaultTex;
        public GameObject startPointSphere;

        /// <summary>
        /// Both are filled by the Inject method from the Zenject container before Start runs.
        /// </summary>
        public SaveLoader exporter;
        public TextureManager TextureManager;

        // --! State !--
        public bool buildModeOn;
        /// <summary>
        /// With cube mapping on, a glass switch applies only to selectedWallFace; with it off, it
        /// applies to every face.
        /// </summary>
        public bool isCubeMappingOn;
        /// <summary>
        /// A submesh index from 0 to 5 in the wall prefab's face order.
        /// </summary>
        public int selectedWallFace;
        /// <summary>
        /// A one-shot request that UpdatePlacedObject carries out by centring the object, then
        /// clears.
        /// </summary>
        public bool userRequestedObjectResetPos;
        /// <summary>
        /// Gaps from the placed object to the wall's edges as the side view shows them.
        /// UpdatePlacedObject moves the object by how far these differ from the applied values.
        /// </summary>
        public float paddingObjUp, paddingObjDown, paddingObjLeft, paddingObjRight;
        public string currRoomName = "";
        /// <summary>
        /// The start point, zero until SetStartPoint places it and again after Clear(true).
        /// </summary>
        public Vector3 Spawn;
        /// <summary>
        /// The room's region as an observable value, empty at start.
        /// </summary>
        public ReactiveProperty<string> RoomRegion = new ReactiveProperty<string>("");
        /// <summary>
        /// The floor of the shape in progress, or its ceiling when only ceilings are built. Null
        /// before the third corner.
        /// </summary>
        public GameObject groundMesh;
        public GameObject groundPlanPlane;
        public GameObject currObjTarget;
        public GameObject currTool;
        /// <summary>
        /// Floors and ceilings in the order they were made. CutAwayOverlapping treats the last one
        /// of a kind as the newest. Readers skip null entries.
        /// </summary>
        public List<GameObject> floors = new List<GameObject>();
        public List<GameObject> outsideWallsOverall = new List<GameObject>();
        /// <summary>
        /// Corners of the shape in progress, emptied when a new shape starts.
        /// </summary>
        public List<GameObject> cornerWaypointsCurrent = new List<GameObject>();
        /// <summary>
        /// Every corner placed. A floor's outline is rebuilt from the corners whose floorParent is
        /// that floor, in this list's order.
        /// </summary>
        public List<GameObject> cornerWaypointsOverall = new List<GameObject>();
        public List<GameObject> snapSlotsOverall = new List<GameObject>();
        /// <summary>
        /// The outline of the shape in progress at y = 0, with each point at most once.
        /// </summary>
        public List<Vector3> VerticesGroundMesh = new List<Vector3>();
        public Dictionary<Transform, int> valuesUI = new Dictionary<Transform, int>();

        /// <summary>
        /// True only while UpdateGroundMesh is rebuilding meshes.
        /// </summary>
        public bool IsCreatingMesh { get; private set; }
        /// <summary>
        /// Emits true from ActivateBuildingWall and false from DeactivateBuildingWall.
        /// </summary>
        public IObservable<bool> OnWallBuilding => wallBuildingSubject;

        private readonly Subject<bool> wallBuildingSubject = new Subject<bool>();
        /// <summary>
        /// The ceiling of the shape in progress. ResetStateFresh uses it to decide whether ceilings
        /// need cutting.
        /// </summary>
        private GameObject currCeiling;
        /// <summary>
        /// The last wall of the current shape, so the next wall can be linked to it.
        /// </summary>
        private Wall lastWallOfShape;
        private GameObject ceilingParent;
        private GameObject wallsParent;
        private Texture2D groundPlanTexture;
        /// <summary>
        /// The prefab the next dummy is copied from, chosen by name in UpdateBuilDummyPrefab.
        /// </summary>
        private GameObject buildDummyPrefab;
        // the object shown in the side view, the wall mesh before its cut and the distances last applied,
        // with the side they were seen from
        private BoxObject placedObject;
        private Mesh meshBeforePlacement;
        /// <summary>
        /// appliedSide is 1 while the side view looks at the wall's front and -1 from behind.
        /// </summary>
        private float appliedUp, appliedDown, appliedLeft, appliedRight, appliedSide;

        [Inject]
        private void Inject(SaveLoader saveLoader, TextureManager textureManager)
        {
            exporter = saveLoader;
            TextureManager = textureManager;
        }

        private void Awake()
        {
            Instance = this;
            // A newly loaded scene starts with a fresh drawing state.
            selectedItem = null;
            state = MODE.FREEFORM;
            globalScaleFactor = 1;
            itemIDCounter = 0;
            currWaypointGrpID = 0;
            wallGrpIDCounter = 0;
            currBuildDummy = null;
            Item.CurrHighlighted = null;
        }

        private void Start()
        {
            // Start runs after the scene builder has assigned UIC and UIn, so both can be
            // initialised here.
            UIC.Init();
            UIn.Init();
        }

        /// <summary>
        /// Only in objects mode, with build mode on and a dummy out, does the dummy track the
        /// cursor; a left click on a wall outside the UI places it. Once an object is placed, the
        /// side-view logic runs every frame until it ends.
        /// </summary>
        private void Update()
        {
            if (state == MODE.OBJECTS && buildModeOn && currBuildDummy != null)
            {
                GameObject hit = UserInput.CheckCurrentRaycastTarget();
                if (hit == null || hit.GetComponent<Wall>() == null)
                {
                    // Away from walls the dummy follows the cursor on the ground.
                    currObjTarget = null;
                    // Only x and z follow the cursor. The dummy keeps the height it already had.
                    Vector3 ground = GroundPointUnderCursor();
                    currBuildDummy.transform.position = new Vector3(ground.x, currBuildDummy.transform.position.y, ground.z);
                }
                else if (UserInput.UserClickedLeft() && !UIC.IsUserInteractingWithUI())
                {
                    // the dummy sits where the click hit the wall, whether or not the hover got there first
                    AdjustObjHeightAndTarget(hit);
                    AdjustDummyRot(hit, currBuildDummy);
                    PlaceBuildDummy(hit.GetComponent<Wall>());
                }
            }

            if (placedObject != null)
            {
                UpdatePlacedObject();
            }
        }

        public static bool V3Equal(Vector3 a, Vector3 b)
        {
            // Points closer than 0.01 count as equal, since 0.01 squared is 0.0001. For example,
            // (0, 0, 0) and (0.009, 0, 0) are equal, and (0, 0, 0) and (0.011, 0, 0) are not.
            return Vector3.SqrMagnitude(a - b) < 0.0001f;
        }

        public static void SwitchState(MODE newState)
        {
            state = newState;
        }

        public int GiveOutID()
        {
            // Pre-increment, so the first id is 1 and 0 never names an item.
            itemIDCounter++;
            return itemIDCounter;
        }

        public int GiveOutWallGrpID()
        {
            wallGrpIDCounter++;
            return wallGrpIDCounter;
        }

        #region Drawing

        /// <summary>
        /// In freeform mode, turning build mode on forgets the previous shape's working state but
        /// keeps its objects, so the next clicks start a new shape. Turning it off ends freeform
        /// building in the input.
        /// </summary>
        public void BuildModeActive(bool isOn)
        {
            buildModeOn = isOn;
            if (isOn)
            {
                if (state == MODE.FREEFORM)
                {
                    // a new shape starts
                    VerticesGroundMesh = new List<Vector3>();
                    groundMesh = null;
                    currCeiling = null;
                    lastWallOfShape = null;
                    cornerWaypointsCurrent.Clear();
                }
            }
            else
            {
                UIn.EndFreeformBuilding();
            }
        }

        public void ActivateBuildingWall()
        {
            wallBuildingSubject.OnNext(true);
        }

        public void DeactivateBuildingWall()
        {
            wallBuildingSubject.OnNext(false);
        }

        /// <summary>
        /// Ends the current shape and resets its working state. The ceiling flag is read before
        /// currCeiling is cleared. Afterwards the method could no longer tell whether this shape
        /// built a ceiling that now has to be cut against the older ones.
        /// </summary>
        public void ResetStateFresh()
        {
            UIn.EndFreeformBuilding();
            bool shapeHadCeiling = currCeiling != null;
            VerticesGroundMesh = new List<Vector3>();
            cornerWaypointsCurrent.Clear();
            groundMesh = null;
            currCeiling = null;
            lastWallOfShape = null;
            IsCreatingMesh = false;
            if (shapeHadCeiling)
            {
                CutAwayOverlappingCeilings();
            }
        }

        /// <summary>
        /// Records a clicked corner; from the third corner on the shape's floor and/or ceiling is (re)built.
        /// A dragged corner outside build mode rebuilds the floor it belongs to.
        /// </summary>
        public void UpdateGroundMesh(GameObject corner)
        {
            if (corner == null)
            {
                return;
            }

            Waypoint waypoint = corner.GetComponent<Waypoint>();
            // Outside build mode the working lists of the shape in progress are left alone.
            if (!buildModeOn)
            {
                if (waypoint != null && waypoint.floorParent != null)
                {
                    RebuildFloorFromCorners(waypoint.floorParent);
                }
                return;
            }

            // The Contains checks keep a corner that is reported again from being listed twice.
            if (!cornerWaypointsCurrent.Contains(corner))
            {
                cornerWaypointsCurrent.Add(corner);
            }
            if (!cornerWaypointsOverall.Contains(corner))
            {
                cornerWaypointsOverall.Add(corner);
            }

            // Only x and z count, because the outline lies at y = 0.
            Vector3 vertex = new Vector3(corner.transform.position.x, 0, corner.transform.position.z);
            // the loop closed onto a corner the shape already has
            if (VerticesGroundMesh.Any(v => V3Equal(v, vertex)))
            {
                return;
            }
            VerticesGroundMesh.Add(vertex);

            // Two points enclose no area, so the third new point is the first one that builds a
            // mesh.
            if (VerticesGroundMesh.Count < 3)
            {
                return;
            }

            IsCreatingMesh = true;
            // Floor and ceiling are each rebuilt when wanted. With ceilings only, groundMesh
            // refers to the ceiling so the shape still has a mesh there.
            if (UIC.userWantsFloors)
            {
                groundMesh = RebuildShape(groundMesh, false);
            }
            if (UIC.userWantsCeiling)
            {
                currCeiling = RebuildShape(currCeiling, true);
                if (!UIC.userWantsFloors)
                {
                    groundMesh = currCeiling;
                }
            }
            IsCreatingMesh = false;
        }

        /// <summary>
        /// Updates an existing shape's outline in place, or creates the shape when it is first
        /// built. A new ceiling gets the default material and colour and goes under CeilingParent.
        /// Either kind is then appended to floors. Returns null while the outline has no area, so
        /// the next corner tries again.
        /// </summary>
        private GameObject RebuildShape(GameObject shape, bool isCeiling)
        {
            if (shape != null)
            {
                SetFloorOutline(shape.GetComponent<Floor>(), VerticesGroundMesh);
                return shape;
            }

            // The name suffix is the current floors count, so with two entries already listed the
            // new floor is called Floor_2.
            shape = NewMesh2D(VerticesGroundMesh, (isCeiling ? "Ceiling_" : "Floor_") + floors.Count);
            if (shape == null)
            {
                return null;
            }

            if (isCeiling)
            {
                shape.GetComponent<Floor>().IsCeiling = true;
                shape.GetComponent<Floor>().Col = defaultMat.color;
                shape.GetComponent<Renderer>().material = defaultMat;
                shape.GetComponent<Floor>().UpdateMaterialProperties();
                // 0.01 above the typed height, as the loader places ceilings
                shape.transform.position = new Vector3(0, UIC.CeilingHeightInputField.DecimalValue.Value + 0.01f, 0);
                shape.transform.parent = CeilingParent().transform;
            }
            floors.Add(shape);
            return shape;
        }

        /// <summary>
        /// A floor object from an outline at y = 0 (either winding, concave too). Null for fewer than three
        /// points or no area. The caller adds it to floors.
        /// </summary>
        public GameObject NewMesh2D(List<Vector3> vertices, string name)
        {
            // One outline becomes a single path. ToPath has already dropped points that repeat the
            // one before.
            Mesh mesh = TriangulateOutlines(new PathsD { ToPath(vertices) });
            if (mesh == null)
            {
                return null;
            }

            GameObject floorObj = new GameObject(name);
            floorObj.tag = "item";
            floorObj.AddComponent<MeshFilter>().sharedMesh = mesh;
            floorObj.AddComponent<MeshRenderer>().sharedMaterial = floorMat;
            floorObj.AddComponent<MeshCollider>().sharedMesh = mesh;

            Floor floor = floorObj.AddComponent<Floor>();
            floor.Type = TYPE.FLOOR;
            // Stored vertices are flattened to y = 0 and copied, so the caller's list can change
            // afterwards without affecting the floor.
            floor.Vertices = vertices.Select(v => new Vector3(v.x, 0, v.z)).ToList();
            floor.Init();
            floor.InitFloor();
            // A floor takes the current view's alpha as soon as it exists.
            ApplyFloorViewAlpha(floor);
            return floorObj;
        }

        /// <summary>
        /// An outline without area leaves the floor completely unchanged, its stored vertices
        /// included.
        /// </summary>
        private void SetFloorOutline(Floor floor, List<Vector3> vertices)
        {
            Mesh mesh = TriangulateOutlines(new PathsD { ToPath(vertices) });
            if (mesh == null)
            {
                return;
            }
            floor.Vertices = vertices.Select(v => new Vector3(v.x, 0, v.z)).ToList();
            SetFloorMesh(floor, mesh);
        }

        private static void SetFloorMesh(Floor floor, Mesh mesh)
        {
            floor.GetComponent<MeshFilter>().sharedMesh = mesh;
            floor.GetComponent<MeshCollider>().sharedMesh = mesh;
        }

        /// <summary>
        /// Converts XZ to Clipper's XY and drops a point lying within 0.0001 of the one before on
        /// both axes. For example, (1, 0, 2), (1, 0, 2.00005), (3, 0, 2) yields two points. Only
        /// neighbours are compared, not the last point with the first.
        /// </summary>
        private static PathD ToPath(List<Vector3> vertices)
        {
            PathD path = new PathD();
            foreach (Vector3 v in vertices)
            {
                if (path.Count == 0 || Math.Abs(path[path.Count - 1].x - v.x) > 0.0001 || Math.Abs(path[path.Count - 1].y - v.z) > 0.0001)
                {
                    path.Add(new PointD(v.x, v.z));
                }
            }
            return path;
        }

        /// <summary>
        /// Triangulates outlines (holes included) in the XZ plane into a mesh facing up; null without area.
        /// </summary>
        private static Mesh TriangulateOutlines(PathsD outlines)
        {
            // No mesh when every path has fewer than three points or the total area is under
            // 0.0001. Area sums signed areas, so holes subtract.
            if (outlines.All(p => p.Count < 3) || Math.Abs(Clipper.Area(outlines)) < 0.0001)
            {
                return null;
            }
            // Triangulation works at 4 decimal places, and any result other than success gives no
            // mesh.
            if (Clipper.Triangulate(outlines, 4, out PathsD triangles, true) != TriangulateResult.success)
            {
                return null;
            }

            List<Vector3> vertices = new List<Vector3>();
            List<int> indices = new List<int>();
            // Only paths with exactly three points are used as triangles.
            foreach (PathD tri in triangles.Where(t => t.Count == 3))
            {
                // Counter-clockwise in XZ seen from above is turned clockwise, so the face points up.
                IEnumerable<PointD> points = Clipper.Area(tri) > 0 ? tri.AsEnumerable().Reverse() : tri;
                foreach (PointD p in points)
                {
                    // Each triangle adds three new vertices, so no vertex is shared and the list
                    // grows by three per triangle.
                    indices.Add(vertices.Count);
                    vertices.Add(new Vector3((float)p.x, 0, (float)p.y));
                }
            }

            Mesh mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = indices.ToArray();
            // UV is the XZ position, so a texture repeats once per unit whatever the floor's size.
            mesh.uv = vertices.Select(v => new Vector2(v.x, v.z)).ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// Rebuilds a floor from its corners' current positions. With fewer than three corners
        /// left, the floor is removed together with its corners.
        /// </summary>
        private void RebuildFloorFromCorners(GameObject floorObj)
        {
            List<Vector3> outline = cornerWaypointsOverall
                .Where(c => c != null && c.GetComponent<Waypoint>().floorParent == floorObj)
                .Select(c => new Vector3(c.transform.position.x, 0, c.transform.position.z)).ToList();
            if (outline.Count < 3)
            {
                RemoveFloor(floorObj);
                return;
            }
            SetFloorOutline(floorObj.GetComponent<Floor>(), outline);
        }

        public void CutAwayOverlappingFloors()
        {
            CutAwayOverlapping(false);
        }

        public void CutAwayOverlappingCeilings()
        {
            CutAwayOverlapping(true);
        }

        /// <summary>
        /// The newest floor (or ceiling) loses the part lying on the older ones; with no area left it is
        /// removed. Its outline stays as drawn, so a loaded room cuts it the same way again.
        /// </summary>
        private void CutAwayOverlapping(bool ceilings)
        {
            // Only live entries of the requested kind count, kept in floors order.
            List<Floor> sameKind = floors.Where(f => f != null).Select(f => f.GetComponent<Floor>())
                .Where(f => f.IsCeiling == ceilings).ToList();
            if (sameKind.Count < 2)
            {
                return;
            }

            Floor newest = sameKind.Last();
            // Under NonZero fill the older shapes count as one joined area even where they overlap
            // each other.
            PathsD others = new PathsD(sameKind.Take(sameKind.Count - 1).Select(f => ToPath(f.Vertices)));
            PathsD outline = new PathsD { ToPath(newest.Vertices) };
            // The difference is taken at 4 decimal places. A 4 x 4 square drawn over an older 2 x
            // 4 rectangle lying inside it keeps a rest of area 8.
            PathsD rest = Clipper.Difference(outline, others, FillRule.NonZero, 4);
            // An unchanged area means there is no overlap, so the mesh stays as it was.
            if (Math.Abs(Math.Abs(Clipper.Area(rest)) - Math.Abs(Clipper.Area(outline))) < 0.0001)
            {
                return;
            }

            Mesh mesh = TriangulateOutlines(rest);
            if (mesh == null)
            {
                RemoveFloor(newest.gameObject);
                return;
            }
            SetFloorMesh(newest, mesh);
        }

        private void RemoveFloor(GameObject floorObj)
        {
            // Taking the floor out of the list first keeps later readers from finding it while its
            // destruction is pending.
            floors.Remove(floorObj);
            foreach (GameObject corner in cornerWaypointsOverall.Where(c => c != null && c.GetComponent<Waypoint>().floorParent == floorObj).ToList())
            {
                cornerWaypointsOverall.Remove(corner);
                cornerWaypointsCurrent.Remove(corner);
                // Its corners are removed from both corner lists and destroyed.
                Destroy(corner);
            }
            if (groundMesh == floorObj)
            {
                groundMesh = null;
            }
            Destroy(floorObj);
        }

        /// <summary>
        /// A wall from the corner before the click to this one: local x along the wall, y its height, z its
        /// thickness, standing on y = 0. Nothing for the first corner of a shape.
        /// </summary>
        public void BuildWalls(GameObject corner, GameObject floor, List<Vector3> verticesBefore)
        {
            if (corner == null || verticesBefore == null || verticesBefore.Count == 0)
            {
                return;
            }

            // The wall runs from the last vertex before this click to the clicked corner,
            // flattened to y = 0.
            Vector3 from = verticesBefore[verticesBefore.Count - 1];
            Vector3 to = new Vector3(corner.transform.position.x, 0, corner.transform.position.z);
            if (V3Equal(from, to))
            {
                return;
            }

            float height = UIC.WallHeightInputField.DecimalValue.Value;
            float width = UIC.WallWidthInputField.DecimalValue.Value;
            Vector3 along = to - from;

            GameObject wallObj = Instantiate(wallPrefab);
            wallObj.name = "Wall_" + outsideWallsOverall.Count;
            // The centre lies halfway along the wall and half the height up, so the wall stands on
            // y = 0. From (0, 0, 0) to (4, 0, 0) at height 2.5 the centre is (2, 1.25, 0).
            wallObj.transform.position = Vector3.Lerp(from, to, 0.5f) + Vector3.up * height / 2;
            // Forward is the direction crossed with up, which points across the wall, so local x
            // runs along it. A wall along +x gets forward +z and right +x.
            wallObj.transform.rotation = Quaternion.LookRotation(Vector3.Cross(along.normalized, Vector3.up), Vector3.up);
            // The prefab is a unit cube, so the scale is the length, height and thickness
            // themselves.
            wallObj.transform.localScale = new Vector3(along.magnitude, height, width);
            wallObj.tag = "item";
            wallObj.transform.parent = wallPartsParent.transform;
            wallObj.AddComponent<cakeslice.Outline>();

            Wall wall = wallObj.AddComponent<Wall>();
            wall.Type = TYPE.WALL;
            wall.IsCuttable = true;
            wall.Init();
            wall.InitWall();
            outsideWallsOverall.Add(wallObj);
            // Snap slots exist only when InitWall created them, and both are added together.
            if (wall.SnapSlotFirst != null)
            {
                snapSlotsOverall.Add(wall.SnapSlotFirst);
                snapSlotsOverall.Add(wall.SnapSlotSecond);
            }

            // the walls of one shape know each other
            if (lastWallOfShape != null)
            {
                lastWallOfShape.connectedParts.Add(wall);
                wall.connectedParts.Add(lastWallOfShape);
            }
            lastWallOfShape = wall;
        }

        /// <summary>
        /// Acts only on a selected wall and only for a positive value. Width is the local z scale.
        /// </summary>
        public void ChangeWallSize(float value, bool isWidth)
        {
            if (selectedItem == null || selectedItem.GetComponent<Wall>() == null || value <= 0)
            {
                return;
            }

            Transform wall = selectedItem.transform;
            if (isWidth)
            {
                wall.localScale = new Vector3(wall.localScale.x, wall.localScale.y, value);
            }
            else
            {
                // the wall keeps standing on the floor
                wall.localScale = new Vector3(wall.localScale.x, value, wall.localScale.z);
                // Setting y to value/2 keeps the base at 0; a height of 3 puts the centre at 1.5.
                wall.position = new Vector3(wall.position.x, value / 2, wall.position.z);
            }
        }

        /// <summary>
        /// Removes the selected item by kind: a wall with the objects in it, a floor with its corners, a
        /// corner (its floor rebuilt).
        /// </summary>
        public void DeleteObjects(TYPE type, SUBTYPE subType)
        {
            GameObject item = selectedItem;
            if (item == null)
            {
                return;
            }
            // The highlight is dropped first so it never refers to a destroyed object.
            if (Item.CurrHighlighted != null && Item.CurrHighlighted.gameObject == item)
            {
                Item.CurrHighlighted = null;
            }

            if (type == TYPE.WALL)
            {
                outsideWallsOverall.Remove(item);
                // The neighbours forget this wall so their lists hold no destroyed entry. Objects
                // parented to the wall are destroyed along with it.
                foreach (Wall other in item.GetComponent<Wall>().connectedParts.Where(p => p != null))
                {
                    other.connectedParts.Remove(item.GetComponent<Wall>());
                }
                Destroy(item);
            }
            else if (subType == SUBTYPE.WAYPOINT)
            {
                // The floor is read before the corner is destroyed. The rebuild then works from
                // the remaining corners and removes the floor when fewer than three are left.
                GameObject floorObj = item.GetComponent<Waypoint>().floorParent;
                cornerWaypointsOverall.Remove(item);
                cornerWaypointsCurrent.Remove(item);
                Destroy(item);
                if (floorObj != null)
                {
                    RebuildFloorFromCorners(floorObj);
                }
            }
            else if (type == TYPE.FLOOR)
            {
                RemoveFloor(item);
            }

            UserInput.DeactivateUIOnItem();
            UIC.UpdateDetailWindow(false);
        }

        /// <summary>
        /// Removes every floor, ceiling, wall, corner and object and resets ids and state; delAll also the
        /// ground plan, the room name and the start point.
        /// </summary>
        public void Clear(bool delAll)
        {
            ClearBuildDummy();
            foreach (GameObject obj in floors.Concat(outsideWallsOverall).Concat(cornerWaypointsOverall))
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            // Objects are destroyed through BoxObject.AllBoxObjects, and that list is emptied
            // here.
            foreach (BoxObject boxObject in BoxObject.AllBoxObjects)
            {
                Destroy(boxObject.gameObject);
            }
            BoxObject.AllBoxObjects.Clear();
            floors.Clear();
            outsideWallsOverall.Clear();
            cornerWaypointsOverall.Clear();
            cornerWaypointsCurrent.Clear();
            snapSlotsOverall.Clear();
            VerticesGroundMesh = new List<Vector3>();
            groundMesh = null;
            currCeiling = null;
            lastWallOfShape = null;
            // With placedObject gone, Update stops running the side-view logic.
            placedObject = null;
            selectedItem = null;
            Item.CurrHighlighted = null;
            // Ids restart, so the next GiveOutID returns 1.
            itemIDCounter = 0;
            currWaypointGrpID = 0;
            wallGrpIDCounter = 0;

            if (delAll)
            {
                if (groundPlanPlane != null)
                {
                    Destroy(groundPlanPlane);
                }
                groundPlanPlane = null;
                groundPlanTexture = null;
                UIC.UpdateRoomName("");
                startPointSphere.transform.position = Vector3.zero;
                startPointSphere.SetActive(false);
                Spawn = Vector3.zero;
            }
        }

        /// <summary>
        /// Created on first use. Every ceiling lives under this one object, so ToggleCeilings hides
        /// or shows them all at once.
        /// </summary>
        public GameObject CeilingParent()
        {
            if (ceilingParent == null)
            {
                ceilingParent = new GameObject("CeilingParent");
            }
            return ceilingParent;
        }

        public GameObject WallsParent()
        {
            if (wallsParent == null)
            {
                wallsParent = new GameObject("WallsParent");
            }
            return wallsParent;
        }

        /// <summary>
        /// The centre of the box around all floor and ceiling renderers, or zero when there are
        /// none. Floors spanning x 0..4 and 2..10 give a centre x of 5.
        /// </summary>
        public Vector3 CenterPosFloors()
        {
            List<Renderer> renderers = floors.Where(f => f != null).Select(f => f.GetComponent<Renderer>()).ToList();
            if (renderers.Count == 0)
            {
                return Vector3.zero;
            }
            Bounds bounds = renderers[0].bounds;
            foreach (Renderer rend in renderers)
            {
                bounds.Encapsulate(rend.bounds);
            }
            return bounds.center;
        }

        #endregion

        #region Look

        public void SetColorSelected(Color color)
        {
            ChangeColor(color);
        }

        public void SetColorCeilings(Color color)
        {
            // Every ceiling takes the colour, selected or not.
            foreach (Floor ceiling in floors.Where(f => f != null).Select(f => f.GetComponent<Floor>()).Where(f => f.IsCeiling))
            {
                ceiling.SetColor(color);
                ceiling.UpdateMaterialProperties();
            }
        }

        public void ChangeColor(Color color)
        {
            Item item = SelectedItemComponent();
            if (item == null)
            {
                return;
            }
            item.SetColor(color);
            item.UpdateMaterialProperties();
        }

        /// <summary>
        /// The alpha of the item's colour (a wall: its current faces).
        /// </summary>
        public void ChangeOpacity(Item item, float alpha)
        {
            if (item is Wall wall)
            {
                foreach (MaterialProperties props in wall.GetCurrentMaterialProps())
                {
                    // The colour channels are kept and only alpha is replaced: (1, 0.5, 0, 1) with
                    // 0.3 becomes (1, 0.5, 0, 0.3).
                    props.Col = new Color(props.Col.r, props.Col.g, props.Col.b, alpha);
                }
            }
            else
            {
                item.Col = new Color(item.Col.r, item.Col.g, item.Col.b, alpha);
            }
            item.UpdateMaterialProperties();
        }

        public void ChangeTextureRotation(GameObject target, float value)
        {
            Item item = target != null ? target.GetComponent<Item>() : null;
            if (item == null)
            {
                return;
            }
            item.SetTextureRotation(value);
            item.UpdateMaterialProperties();
        }

        public void ChangeTextureOffset(float value, OFFSET axis)
        {
            Item item = SelectedItemComponent();
            if (item == null)
            {
                return;
            }
            // The current offset is read back so that only the chosen axis changes; for a wall,
            // the first of its current faces supplies it. Offset (0.2, 0.7) with X = 0.5 becomes
            // (0.5, 0.7).
            Vector2 offset = item is Wall wall ? wall.GetCurrentMaterialProps().First().TextureOffset : item.TextureOffset;
            offset = axis == OFFSET.X ? new Vector2(value, offset.y) : new Vector2(offset.x, value);
            item.SetTextureOffset(offset);
            item.UpdateMaterialProperties();
        }

        public void ChangeTextureMode(bool isSolo)
        {
            Item item = SelectedItemComponent();
            if (item == null)
            {
                return;
            }
            item.SetTextureModeSolo(isSolo);
            item.UpdateMaterialProperties();
        }

        public void UpdateTextureScale(Texture2D texture, float x, float y)
        {
            Item item = SelectedItemComponent();
            if (item == null)
            {
                return;
            }
            // Walls store the scale per face. Other items get it directly on their renderer's
            // material.
            if (item is Wall wall)
            {
                wall.SetTextureScale(new Vector2(x, y));
                wall.UpdateMaterialProperties();
            }
            else
            {
                item.GetComponentInChildren<Renderer>().material.mainTextureScale = new Vector2(x, y);
            }
        }

        public void SwapGlasMaterial(GameObject target, bool shouldBeGlass)
        {
            // The two-argument form is the interactive case, with isLoading false.
            SwapGlasMaterial(target, shouldBeGlass, false);
        }

        /// <summary>
        /// Glass is a see-through material that keeps the item's texture. While loading (isLoading) the
        /// item's stored materials say which faces are glass; otherwise the current faces become glass.
        /// </summary>
        public void SwapGlasMaterial(GameObject target, bool shouldBeGlass, bool isLoading)
        {
            Item item = target != null ? target.GetComponent<Item>() : null;
            if (item == null)
            {
                return;
            }
            if (!isLoading)
            {
                // Outside loading the choice is recorded on the item, so a saved room carries it.
                item.SetCustomMaterial(shouldBeGlass ? CustomMaterial.Glas : CustomMaterial.None);
            }

            Renderer rend = item.GetComponentInChildren<Renderer>();
            // Renderer.materials returns a copy of the array, so it is edited and then assigned
            // back. Changing the copy alone would change nothing.
            Material[] materials = rend.materials;
            Wall wall = item as Wall;
            for (int i = 0; i < materials.Length; i++)
            {
                if (wall != null && !WallFaceIsGlass(wall, i, isLoading, shouldBeGlass))
                {
                    continue;
                }
                Material old = materials[i];
                // Glass uses glasMat. Without glass, a wall face gets a copy of its prefab face
                // material, a ceiling the default material and a floor the floor material.
                // Whichever is chosen, the new material keeps the old texture, tiling and offset.
                Material swapped = new Material(shouldBeGlass ? glasMat
                    : wall != null ? wallPrefab.GetComponent<Renderer>().sharedMaterials[i] : item is Floor floor && floor.IsCeiling ? defaultMat : floorMat);
                swapped.mainTexture = old.mainTexture;
                swapped.mainTextureScale = old.mainTextureScale;
                swapped.mainTextureOffset = old.mainTextureOffset;
                materials[i] = swapped;
            }
            rend.materials = materials;
            item.UpdateMaterialProperties();
        }

        /// <summary>
        /// Chooses which submesh slots change. Interactively that is every slot with cube mapping
        /// off, or only the selected face with it on. While loading, a slot changes only when its
        /// stored face exists and that face's glass flag matches shouldBeGlass. Slot 3, the bottom,
        /// has no stored face there.
        /// </summary>
        private bool WallFaceIsGlass(Wall wall, int slot, bool isLoading, bool shouldBeGlass)
        {
            if (!isLoading)
            {
                return !isCubeMappingOn || slot == selectedWallFace;
            }
            MaterialProperties[] faces = { wall.propsBack, wall.propsTop, wall.propsFront, null, wall.propsLeft, wall.propsRight };
            return faces[slot] != null && (faces[slot].CustomMaterial == CustomMaterial.Glas) == shouldBeGlass;
        }

        public void ClearTexture()
        {
            Item item = SelectedItemComponent();
            if (item == null)
            {
                return;
            }
            item.SetTexture(null);
            if (item is Floor floor)
            {
                // For a floor the encoded copy is dropped as well, so a save carries no texture.
                floor.TextureB64String = null;
            }
            item.UpdateMaterialProperties();
        }

        /// <summary>
        /// Puts the image at path on the selected item (a wall: its current faces), keeps a copy in the
        /// texture folder and its bytes as LZMA + base64 so a saved room carries it.
        /// </summary>
        public void LoadTexture(string path)
        {
            Item item = SelectedItemComponent();
            if (item == null)
            {
                Debug.Log("Keine Textur geladen: nichts ausgewählt.");
                return;
            }

            byte[] bytes;
            Texture2D texture = new Texture2D(1, 1);
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.Log("Keine Textur geladen: " + e.Message);
                return;
            }
            // LoadImage replaces the 1 x 1 texture with the decoded image at its own size. False
            // means the bytes are not in a format it can read.
            if (!texture.LoadImage(bytes))
            {
                Debug.Log("Keine Textur geladen: " + path + " ist kein Bild.");
                return;
            }
            texture.name = Path.GetFileName(path);

            string copy = Path.Combine(TextureManager.TextureDirectory, texture.name);
            // No copy is made when the image already is the file in the texture folder, which
            // avoids copying a file onto itself.
            if (Path.GetFullPath(copy) != Path.GetFullPath(path))
            {
                TextureManager.TryCreateDirectories();
                File.Copy(path, copy, true);
            }

            // The original file bytes, not the decoded pixels, are compressed and encoded, so the
            // stored string decodes back to the image file.
            string textureB64 = Convert.ToBase64String(SevenZipHelper.Compress(bytes));
            item.SetTexture(texture);
            if (item is Wall wall)
            {
                foreach (MaterialProperties props in wall.GetCurrentMaterialProps())
                {
                    props.TextureB64String = textureB64;
                }
            }
            else if (item is Floor floor)
            {
                floor.TextureB64String = textureB64;
            }
            item.UpdateMaterialProperties();
            UIC.UpdateDetailWindow(true);
        }

        public bool IsPNG(string path)
        {
            // Only the extension is checked, ignoring case: "a.PNG" counts, and a file without an
            // extension does not.
            return string.Equals(Path.GetExtension(path), ".png", StringComparison.OrdinalIgnoreCase);
        }

        private static Item SelectedItemComponent()
        {
            return selectedItem != null ? selectedItem.GetComponent<Item>() : null;
        }

        #endregion

        #region Views

        /// <summary>
        /// The plan image at path, named by its path; null when it is missing, unreadable or larger than
        /// 8000 x 8000 px.
        /// </summary>
        public Texture LoadGroundPlanLocally(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            Texture2D texture = new Texture2D(1, 1);
            if (!texture.LoadImage(File.ReadAllBytes(path)) || texture.width > 8000 || texture.height > 8000)
            {
                return null;
            }
            texture.name = path;
            // groundPlanTexture is replaced only after a successful load, so a failed load keeps
            // the previous plan.
            groundPlanTexture = texture;
            return texture;
        }

        /// <summary>
        /// The plane under the drawing with the loaded plan at the image's aspect ratio (100 px per unit),
        /// scaled by globalScaleFactor.
        /// </summary>
        public void BuildGroundPlan()
        {
            if (groundPlanTexture == null)
            {
                return;
            }
            GameObject plane = CreateGroundPlane(true);
            // At 100 pixels per unit, a 2000 x 1000 image gives a 20 x 10 plane, and a scale
            // factor of 2 doubles that.
            plane.transform.localScale = new Vector3(groundPlanTexture.width / 100f, 1, groundPlanTexture.height / 100f) * globalScaleFactor;
            plane.GetComponent<Renderer>().material.mainTexture = groundPlanTexture;
        }

        public GameObject CreateGroundPlane(bool isVisible)
        {
            if (groundPlanPlane != null)
            {
                // Only one plane exists at a time, and a new one replaces the old.
                Destroy(groundPlanPlane);
            }

            Mesh quad = new Mesh();
            // A unit quad in XZ, wound clockwise seen from above so it faces up, with UV (0, 0) at
            // the -x, -z corner.
            quad.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
            quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            quad.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
            quad.RecalculateBounds();

            groundPlanPlane = new GameObject("GroundPlan");
            groundPlanPlane.AddComponent<MeshFilter>().sharedMesh = quad;
            groundPlanPlane.AddComponent<MeshRenderer>().sharedMaterial = defaultMat;
            // renderer.material makes an instance, so setting the grid texture leaves defaultMat
            // itself unchanged.
            groundPlanPlane.GetComponent<Renderer>().material.mainTexture = boxGridDefaultTex;
            // just under the drawing
            groundPlanPlane.transform.position = new Vector3(0, -0.01f, 0);
            groundPlanPlane.SetActive(isVisible);
            return groundPlanPlane;
        }

        public void SwitchGroundPlanState()
        {
            if (groundPlanPlane != null)
            {
                groundPlanPlane.SetActive(!groundPlanPlane.activeSelf);
            }
        }

        public void ToggleCeilings(bool isOn)
        {
            CeilingParent().SetActive(isOn);
        }

        public void ToggleEverythingButCeilings(bool isOn)
        {
            // Hides or shows floors, walls, corners and all objects, but never ceilings; those
            // have their own toggle through CeilingParent.
            IEnumerable<GameObject> floorsOnly = floors.Where(f => f != null && !f.GetComponent<Floor>().IsCeiling);
            foreach (GameObject obj in floorsOnly.Concat(outsideWallsOverall).Concat(cornerWaypointsOverall))
            {
                if (obj != null)
                {
                    obj.SetActive(isOn);
                }
            }
            foreach (BoxObject boxObject in BoxObject.AllBoxObjects)
            {
                boxObject.gameObject.SetActive(isOn);
            }
        }

        /// <summary>
        /// Floors are half transparent in the plan view and opaque in the iso view.
        /// </summary>
        public void SwitchFloorOpacity()
        {
            foreach (GameObject floorObj in floors.Where(f => f != null))
            {
                ApplyFloorViewAlpha(floorObj.GetComponent<Floor>());
            }
        }

        private void ApplyFloorViewAlpha(Floor floor)
        {
            if (floor.IsCeiling)
            {
                return;
            }
            // The iso camera's active state decides the view. A floor coloured (0.8, 0.8, 0.8)
            // gets alpha 0.5 in the plan view. Ceilings are skipped.
            float alpha = UIC.isoCam.activeSelf ? 1 : 0.5f;
            // Sets the colour of the renderer's own material instance and leaves the floor's
            // stored Col untouched.
            floor.GetComponent<Renderer>().material.color = new Color(floor.Col.r, floor.Col.g, floor.Col.b, alpha);
        }

        public void SwitchBoxObjectVisibility(bool isVisible)
        {
            foreach (BoxObject boxObject in BoxObject.AllBoxObjects)
            {
                foreach (Renderer rend in boxObject.GetComponentsInChildren<Renderer>(true))
                {
                    // Only renderers are switched, so hidden objects still exist with their
                    // colliders.
                    rend.enabled = isVisible;
                }
            }
        }

        /// <summary>
        /// The start point goes on the floor at the centre of the main camera's view.
        /// </summary>
        public void SetStartPoint()
        {
            Ray ray = mainCam.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            Vector3 onFloor = ray.origin;
            if (Math.Abs(ray.direction.y) > 0.0001f)
            {
                // This is the distance along the ray down to y = 0. With the camera at y = 30
                // looking straight down, it is -30 / -1 = 30. A ray parallel to the floor keeps
                // its origin.
                onFloor = ray.GetPoint(-ray.origin.y / ray.direction.y);
            }
            startPointSphere.transform.position = new Vector3(onFloor.x, 0, onFloor.z);
            startPointSphere.SetActive(true);
            Spawn = startPointSphere.transform.position;
        }

        public void RoomNameCheck(string roomName)
        {
            currRoomName = roomName;
        }

        private Vector3 GroundPointUnderCursor()
        {
            Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
            return Math.Abs(ray.direction.y) > 0.0001f ? ray.GetPoint(-ray.origin.y / ray.direction.y) : ray.origin;
        }

        #endregion

        #region Objects and cutting

        public void UpdateBuilDummyPrefab(string objectName)
        {
            // The first prefab whose BoxObject name matches. An empty name or no match leaves no
            // prefab chosen.
            buildDummyPrefab = string.IsNullOrEmpty(objectName) ? null
                : objectDummyPrefabs.FirstOrDefault(p => p.GetComponent<BoxObject>().Name == objectName);
        }

        public void SpawnObjBuildDummy()
        {
            if (buildDummyPrefab == null)
            {
                Debug.Log("Kein Objekt gewählt.");
                return;
            }
            ClearBuildDummy();
            currBuildDummy = Instantiate(buildDummyPrefab);
            currBuildDummy.name = "BuildDummy_" + buildDummyPrefab.GetComponent<BoxObject>().Name;
            // the dummy must not catch the rays that look for the wall under the cursor
            foreach (Collider coll in currBuildDummy.GetComponentsInChildren<Collider>())
            {
                coll.enabled = false;
            }
            // Build mode is switched on so that Update moves the dummy while objects mode is
            // active.
            BuildModeActive(true);
        }

        public void ClearBuildDummy()
        {
            if (currBuildDummy != null)
            {
                Destroy(currBuildDummy);
            }
            currBuildDummy = null;
        }

        /// <summary>
        /// Turns the dummy (or the cutting tool) to the wall's rotation and sets it into the wall at the
        /// point under the cursor.
        /// </summary>
        public void AdjustDummyRot(GameObject wall, GameObject dummy)
        {
            if (wall == null || dummy == null)
            {
                return;
            }
            // The ray reaches 100 units, and nothing happens unless its first hit is this wall
            // itself.
            if (!Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100) || hit.transform != wall.transform)
            {
                return;
            }

            Vector3 local = wall.transform.InverseTransformPoint(hit.point);
            // The hit is reduced to the wall's local x, clamped to the wall's length, on its
            // centre line (y = z = 0). A hit at local x 0.7 ends up at the wall's end, 0.5.
            Vector3 onWall = wall.transform.TransformPoint(new Vector3(Mathf.Clamp(local.x, -0.5f, 0.5f), 0, 0));
            // The cutting tool takes the wall's centre height, while a dummy keeps its own height.
            float y = dummy == currTool ? wall.transform.position.y : dummy.transform.position.y;
            dummy.transform.rotation = wall.transform.rotation;
            dummy.transform.position = new Vector3(onWall.x, y, onWall.z);
        }

        /// <summary>
        /// Remembers the wall under the cursor and keeps the dummy at its height on it: a door on the floor,
        /// anything else at its prefab's height.
        /// </summary>
        public void AdjustObjHeightAndTarget(GameObject hit)
        {
            if (hit == null || hit.GetComponent<Wall>() == null)
            {
                currObjTarget = null;
                return;
            }
            currObjTarget = hit;
            if (currBuildDummy == null || buildDummyPrefab == null)
            {
                return;
            }
            BoxObject boxObject = currBuildDummy.GetComponent<BoxObject>();
            // A door's y is half its rendered height so that it stands on y = 0; a door 2 high
            // gets 1. Every other kind takes its prefab's height.
            float y = boxObject.SubType == SUBTYPE.DOOR
                ? currBuildDummy.GetComponentInChildren<Renderer>().bounds.extents.y
                : buildDummyPrefab.transform.position.y;
            currBuildDummy.transform.position = new Vector3(currBuildDummy.transform.position.x, y, currBuildDummy.transform.position.z);
        }

        /// <summary>
        /// Turns the dummy into a real object: a copy with its colliders back on, tied to the wall.
        /// The dummy is removed and build mode ends. Deco hangs on the wall, and anything else is
        /// cut into it. The side view then opens on the resulting wall, and the paddings start from
        /// the object's actual distances.
        /// </summary>
        private void PlaceBuildDummy(Wall wall)
        {
            GameObject obj = Instantiate(currBuildDummy, currBuildDummy.transform.position, currBuildDummy.transform.rotation);
            BoxObject boxObject = obj.GetComponent<BoxObject>();
            obj.name = "BoxObject_" + boxObject.Name;
            foreach (Collider coll in obj.GetComponentsInChildren<Collider>())
            {
                coll.enabled = true;
            }
            boxObject.InitObject();
            boxObject.ParentWall = wall.transform;
            ClearBuildDummy();
            BuildModeActive(false);

            // The uncut mesh is kept so the wall can be cut again from scratch when the side view
            // closes.
            Mesh meshBefore = wall.GetComponent<MeshFilter>().sharedMesh;
            GameObject finalWall = wall.gameObject;
            if (boxObject.SubType == SUBTYPE.DECO)
            {
                obj.transform.parent = wall.transform;
            }
            else
            {
                finalWall = CutIntoWall(boxObject);
            }
            currObjTarget = finalWall;

            // the side view shows the object in its wall with the distances to the wall's edges
            UIC.SwitchPlacementMode(finalWall.transform);
            // From here on mainCam is the side-view camera, so cursor rays go through that camera.
            mainCam = UIC.placementCam.GetComponent<Camera>();
            UIC.SetNewSideviewObject(obj.transform);
            UIC.UpdateObjectDistanceRuler(obj.transform, finalWall.transform);
            placedObject = boxObject;
            meshBeforePlacement = meshBefore;
            SyncPaddings();
        }

        /// <summary>
        /// Cuts the object out of its parent wall as the loader does; the cut wall replaces the old one,
        /// which hands its objects over.
        /// </summary>
        private GameObject CutIntoWall(BoxObject boxObject)
        {
            Wall oldWall = boxObject.ParentWall.GetComponent<Wall>();
            // A null result leaves the object on the old, uncut wall.
            GameObject cutWall = exporter.CutOutWall(boxObject);
            if (cutWall == null)
            {
                boxObject.transform.parent = oldWall.transform;
                return oldWall.gameObject;
            }
            // The cut wall gets its collider switched on and takes the old wall's parent.
            cutWall.GetComponent<Collider>().enabled = true;
            cutWall.transform.parent = oldWall.transform.parent;
            exporter.AddBoxobjectToWall(boxObject.gameObject, cutWall.GetComponent<Wall>(), oldWall);
            return cutWall;
        }

        /// <summary>
        /// While the side view shows a placed object: typed distances move it, a reset puts it in the
        /// middle of its wall, and leaving the side view cuts the wall again at the object's final place.
        /// </summary>
        private void UpdatePlacedObject()
        {
            Transform wall = placedObject.ParentWall;
            if (!UIC.placementCam.activeSelf)
            {
                // The side view has closed. The wall gets its uncut mesh back and is cut once at
                // the object's final place. Deco needs no cut.
                if (placedObject.SubType != SUBTYPE.DECO && meshBeforePlacement != null)
                {
                    wall.GetComponent<MeshFilter>().sharedMesh = meshBeforePlacement;
                    CutIntoWall(placedObject);
                }
                placedObject = null;
                meshBeforePlacement = null;
                return;
            }

            // The left field tells the gap to the wall's start (-x) as long as the side view looks at the
            // wall's front; from behind the sides are swapped.
            float side = Vector3.Dot(UIC.placementCam.transform.forward, wall.forward) < 0 ? 1 : -1;
            Vector3 move = Vector3.zero;
            if (userRequestedObjectResetPos)
            {
                userRequestedObjectResetPos = false;
                Vector3 middle = wall.TransformPoint(Vector3.zero);
                // Only x and z change, so the object keeps its height while sliding to the wall's
                // centre.
                move = new Vector3(middle.x - placedObject.transform.position.x, 0, middle.z - placedObject.transform.position.z);
            }
            else if (side != appliedSide)
            {
                // the side view was turned to the wall's other side
                SyncPaddings();
                return;
            }
            else if (paddingObjLeft != appliedLeft || paddingObjRight != appliedRight || paddingObjUp != appliedUp || paddingObjDown != appliedDown)
            {
                // Seen from the front, raising the left gap from 1.0 to 1.3 moves the object 0.3
                // along wall.right. Raising the down gap from 0.9 to 1.1 lifts it by 0.2. Equal
                // changes on opposite sides cancel each other.
                move = wall.right * side * ((paddingObjLeft - appliedLeft) - (paddingObjRight - appliedRight))
                       + Vector3.up * ((paddingObjDown - appliedDown) - (paddingObjUp - appliedUp));
            }
            else
            {
                return;
            }

            placedObject.transform.position += move;
            UIC.UpdateObjectDistanceRuler(placedObject.transform, wall);
            // The paddings are then recomputed from the geometry, so a typed value that cannot
            // hold is replaced by the real distance.
            SyncPaddings();
        }

        /// <summary>
        /// Takes the distances the ruler shows as the current paddings, so NoPaddingChanges holds again.
        /// </summary>
        private void SyncPaddings()
        {
            Transform wall = placedObject.ParentWall;
            Vector3 local = wall.InverseTransformPoint(placedObject.transform.position);
            Bounds objBounds = placedObject.GetComponentInChildren<Renderer>().bounds;
            Bounds wallBounds = wall.GetComponentInChildren<Renderer>().bounds;
            // Half the object's size along the wall: the box extents projected onto the absolute
            // wall direction.
            float halfObject = Vector3.Dot(objBounds.extents, new Vector3(Mathf.Abs(wall.right.x), Mathf.Abs(wall.right.y), Mathf.Abs(wall.right.z)));
            // Wall-local x from -0.5 to 0.5, times the length, gives the centre's distance from
            // the start; half the object is then subtracted. With length 4, local x 0 and a half
            // size of 0.5, both gaps are 1.5.
            float fromStart = (local.x + 0.5f) * wall.localScale.x - halfObject;
            float fromEnd = (0.5f - local.x) * wall.localScale.x - halfObject;
            bool fromFront = Vector3.Dot(UIC.placementCam.transform.forward, wall.forward) < 0;
            appliedSide = fromFront ? 1 : -1;

            // Rounded to two decimals. Seen from behind, left and right swap.
            paddingObjLeft = appliedLeft = (float)Math.Round(fromFront ? fromStart : fromEnd, 2);
            paddingObjRight = appliedRight = (float)Math.Round(fromFront ? fromEnd : fromStart, 2);
            // The vertical gaps come from world bounds: the wall's top minus the object's top, and
            // the object's bottom minus the wall's bottom.
            paddingObjUp = appliedUp = (float)Math.Round(wallBounds.max.y - objBounds.max.y, 2);
            paddingObjDown = appliedDown = (float)Math.Round(objBounds.min.y - wallBounds.min.y, 2);
        }

        /// <summary>
        /// The first wall, in outsideWallsOverall order, whose unit box in local space contains the
        /// object's position. Null when no wall does.
        /// </summary>
        public Wall WallAtThisBoxObjectsPosition(BoxObject boxObject)
        {
            foreach (GameObject wallObj in outsideWallsOverall.Where(w => w != null))
            {
                Vector3 local = wallObj.transform.InverseTransformPoint(boxObject.transform.position);
                if (Mathf.Abs(local.x) <= 0.5f && Mathf.Abs(local.y) <= 0.5f && Mathf.Abs(local.z) <= 0.5f)
                {
                    return wallObj.GetComponent<Wall>();
                }
            }
            return null;
        }

        /// <summary>
        /// Any old tool is destroyed first, so at most one exists. Switching off returns to
        /// freeform and reactivates the UI. Switching on enters cutting mode, deactivates the
        /// freeform tools and makes a see-through blade.
        /// </summary>
        public void SwitchCuttingMode(bool isOn)
        {
            if (currTool != null)
            {
                Destroy(currTool);
                currTool = null;
            }
            if (!isOn)
            {
                SwitchState(MODE.FREEFORM);
                UIC.ActivateUIElements();
                return;
            }

            SwitchState(MODE.CUTTING);
            UIC.DeactivateElements(UIC.elementsFreeformUI);
            // a thin blade that shows where the wall will be split
            currTool = GameObject.CreatePrimitive(PrimitiveType.Cube);
            currTool.name = "CuttingTool";
            // Without a collider the blade never blocks raycasts.
            Destroy(currTool.GetComponent<Collider>());
            currTool.GetComponent<Renderer>().sharedMaterial = seeThroughMat;
            currTool.transform.localScale = new Vector3(0.05f, 3, 0.5f);
        }

        /// <summary>
        /// Splits a cuttable wall at the point along its length into two walls that keep its look; objects
        /// go with the part they sit in.
        /// </summary>
        public void StartCuttingItem(GameObject wallObj, Vector3 at)
        {
            Wall wall = wallObj.GetComponent<Wall>();
            // The cut's position along the wall in local units, from -0.5 at the start to 0.5 at
            // the end.
            float cut = wallObj.transform.InverseTransformPoint(at).x;
            // A cut within 0.001 of either end is refused, so no part ends up with a near-zero
            // length.
            if (wall == null || !wall.IsCuttable || Mathf.Abs(cut) > 0.499f)
            {
                return;
            }

            // A cut at 0.25 on a 4-long wall gives parts 3 and 1 long.
            Wall[] parts = { SplitPart(wall, -0.5f, cut), SplitPart(wall, cut, 0.5f) };
            foreach (BoxObject boxObject in wallObj.GetComponentsInChildren<BoxObject>())
            {
                // Each object goes to the part on its side of the cut, judged by its local x.
                Wall part = wallObj.transform.InverseTransformPoint(boxObject.transform.position).x < cut ? parts[0] : parts[1];
                boxObject.transform.parent = part.transform;
                boxObject.ParentWall = part.transform;
            }
            foreach (Wall part in parts)
            {
                // Each part takes over the wall's live neighbours, apart from the wall itself, and
                // adds the other part.
                part.connectedParts = wall.connectedParts.Where(p => p != null && p != wall).Append(parts[0] == part ? parts[1] : parts[0]).ToList();
                outsideWallsOverall.Add(part.gameObject);
                foreach (BoxObject boxObject in part.GetComponentsInChildren<BoxObject>().Where(b => b.SubType != SUBTYPE.DECO))
                {
                    // Non-deco objects are cut into their new part again, since each part starts
                    // from the plain prefab mesh.
                    CutIntoWall(boxObject);
                }
            }

            outsideWallsOverall.Remove(wallObj);
            // A selection that still points at the removed wall is cleared before the wall is
            // destroyed.
            if (selectedItem == wallObj)
            {
                selectedItem = null;
            }
            Destroy(wallObj);
        }

        /// <summary>
        /// Copies the wall with all its components, then removes every child of the copy at once
        /// with DestroyImmediate. Because of that, the caller's later GetComponentsInChildren finds
        /// only the objects it re-parented. The copy is centred on from..to, its length is scaled,
        /// and its mesh is reset to the uncut prefab cube. It gets fresh item and group ids and a
        /// name taken from the id.
        /// </summary>
        private Wall SplitPart(Wall wall, float from, float to)
        {
            GameObject part = Instantiate(wall.gameObject, wall.transform.parent);
            foreach (Transform child in part.transform.Cast<Transform>().ToList())
            {
                DestroyImmediate(child.gameObject);
            }
            // The part's centre in world space. From -0.5 to 0.25 that is local x -0.125.
            part.transform.position = wall.transform.TransformPoint(new Vector3((from + to) / 2, 0, 0));
            part.transform.localScale = new Vector3((to - from) * wall.transform.localScale.x, wall.transform.localScale.y, wall.transform.localScale.z);
            part.GetComponent<MeshFilter>().sharedMesh = wallPrefab.GetComponent<MeshFilter>().sharedMesh;

            Wall partWall = part.GetComponent<Wall>();
            partWall.ItemID = GiveOutID();
            partWall.wallGrpID = GiveOutWallGrpID();
            part.name = "Wall_" + partWall.ItemID;
            return partWall;
        }

        #endregion
    }
}
