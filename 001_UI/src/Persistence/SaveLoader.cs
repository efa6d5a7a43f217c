/*
 * Turns the live room into a JSON save and rebuilds a room from one. Save asks GatherSaveInfo for
 * a RoomData snapshot of the scale factor, start point, walls, floors, box objects and ground
 * plane, then writes it as UTF-8. Load reads the file, checks the extension, clears the scene and
 * passes the text to LoadBoxRoomJSON. LoadBoxRoomJSON parses it, runs SpawnSavedItems and restores
 * room name, region, scale factor and start point. SpawnSavedItems rebuilds floors, then walls,
 * then objects cut into those walls through CutOutWall and AddBoxobjectToWall. Most steps act
 * through the ManagerClass singleton and its static selectedItem, which holds the item being set
 * up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Box;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Persistence
{
    public class SaveLoader
    {
        /// <summary>
        /// Because of the Conditional attribute, calls to Log are compiled only when
        /// DEBUG_SAVELOADER is defined, and the body is empty either way.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_SAVELOADER")] private static void Log(string msg)
        {
        }


        private BPInterfaceBrowser bpInterface;

        /// <summary>
        /// Zenject calls this method when it injects the instance; it only stores the browser
        /// interface.
        /// </summary>
        [Inject]
        public void Inject(BPInterfaceBrowser bpInterface)
        {
            this.bpInterface = bpInterface;
        }

        /// <summary>
        /// Only IOException and UnauthorizedAccessException are caught, and they produce a log line
        /// and an OK dialog. Other exceptions, from gathering or serialising, reach the caller.
        /// </summary>
        public void Save(string path)
        {
            Debug.Log("entered save routine");
            // The second argument asks JsonUtility for indented output.
            var jsonStr = JsonUtility.ToJson(GatherSaveInfo(), true);

            // write string to file at path

            try
            {
                System.IO.File.WriteAllText(path, jsonStr, System.Text.Encoding.UTF8);
                Debug.Log("Saved json to:" + path);
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                Debug.Log("Failed to write json to " + path + " because of " + e.Message);
                ManagerClass.Instance.UIC.ActivateOkCheck("Der Raum konnte nicht gespeichert werden.");
            }
        }

        /// <summary>
        /// Builds the snapshot from the scene as it is now. Besides reading, it can destroy an
        /// untextured ground plane.
        /// </summary>
        private RoomData GatherSaveInfo()
        {
            Debug.Log("gathering save data");
            var data = new RoomData() {GlobalScaleFactor = ManagerClass.globalScaleFactor};

            // A scale factor within 0.001 of zero is saved as 1. For example, 0.0005 becomes 1,
            // while -0.002 is kept.
            switch (Math.Abs(data.GlobalScaleFactor) < 0.001f)
            {
                case true:
                    data.GlobalScaleFactor = 1;
                    break;
            }

            // This value is overwritten further down by the start sphere's position, which is what
            // ends up in the file.
            data.StartPosPlayer = ManagerClass.Instance.Spawn;
            data.Is2020Shader = true;
            data.NumberOfWalls = ManagerClass.Instance.outsideWallsOverall.Count;
            data.NumberOfFloors = ManagerClass.Instance.floors.Count;
            data.NumberOfObjects = BoxObject.AllBoxObjects.Count;
            // The total is the sum of the three counts, e.g. 4 walls, 2 floors and 3 objects give
            // 9.
            data.NumberOfItemsOverall = data.NumberOfFloors + data.NumberOfWalls + data.NumberOfObjects;
            data.RoomName = ManagerClass.Instance.currRoomName;
            data.RoomRegion = ManagerClass.Instance.RoomRegion.Value;
            // LoadBoxRoomJSON and SpawnSavedItems later parse this string with System.Version to
            // pick version-dependent loading paths.
            data.VersionNo = Plugins.GalreVik.Util.SemVer.SemanticVersion.Current.ToString();

            //write out information for ground plane if it is not null
            GameObject groundPlanPlaneTmp = ManagerClass.Instance.groundPlanPlane;
            switch (groundPlanPlaneTmp != null)
            {
                case true:
                {
                    // The plane's local scale doubles as its saved size, and a zero size means "no
                    // ground plane" on load.
                    data.GroundPlaneSize = groundPlanPlaneTmp.transform.localScale;
                    //write out loaded texture locally, if available
                    switch (groundPlanPlaneTmp.GetComponent<Renderer>() == null ||
                            groundPlanPlaneTmp.GetComponent<Renderer>().material.mainTexture == null)
                    {
                        case true:
                            // A plane without a renderer or texture is destroyed in the scene and
                            // saved with size zero and no texture name. SpawnSavedItems needs both
                            // a non-zero size and a name, so such a plane is not recreated.
                            GameObject.Destroy(ManagerClass.Instance.groundPlanPlane);
                            data.GroundPlaneSize = new Vector3(0, 0, 0);
                            Debug.Log("Groundplan == NULL");
                            break;
                        case false:
                            data.GroundPlaneTexName
                                = groundPlanPlaneTmp.GetComponent<Renderer>().material.mainTexture.name;
                            Debug.Log("Set GroundplanTexName to:" + data.GroundPlaneTexName);
                            break;
                    }

                    break;
                }
                default:
                {
                    Debug.Log("Groundplan == NULL");
                    break;
                }
            }

            //Latest version for Start position 
            data.StartPosPlayer = ManagerClass.Instance.startPointSphere.transform.position;

            //Wall Infos

            foreach (var wallObj in ManagerClass.Instance.outsideWallsOverall)
            {
                // Each info is built with the texture directory, so texture paths can be stored
                // relative to it.
                data.WallInfos.Add(
                    new WallInfo(wallObj.GetComponent<Wall>(), ManagerClass.Instance.TextureManager.TextureDirectory));
            }

            //Floor Infos

            foreach (var floor in ManagerClass.Instance.floors)
            {
                data.FloorInfos.Add(
                    new FloorInfo(floor.GetComponent<Floor>(), ManagerClass.Instance.TextureManager.TextureDirectory));
            }

            //BoxObject Infos

            foreach (var boxObject in BoxObject.AllBoxObjects)
            {
                data.ObjectInfos.Add(new ObjectInfo(boxObject,
                    ManagerClass.Instance.TextureManager.TextureDirectory));
            }

            return data;
        }


        /// <summary>
        /// Null or empty text returns without changing anything. A RoomData that parses to null
        /// throws instead.
        /// </summary>
        public void LoadBoxRoomJSON(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }

            var data = JsonUtility.FromJson<RoomData>(json);

            if (data != null)
            {
                SpawnSavedItems(data);
                ManagerClass.Instance.UIC.UpdateRoomName(data.RoomName);
                // SetValueAndForceNotify makes subscribers react even if the region value is
                // unchanged.
                ManagerClass.Instance.RoomRegion.SetValueAndForceNotify(data.RoomRegion);

                // The scale factor is restored after SpawnSavedItems has run, and the UI input
                // field is updated to match.
                ManagerClass.globalScaleFactor = data.GlobalScaleFactor;
                ManagerClass.Instance.UIC.scaleFactor.GetComponent<InputField>().text =
                    data.GlobalScaleFactor.ToString();

                Debug.Log("Load Scale Factor " + ManagerClass.globalScaleFactor.ToString() + ":"
                          + ManagerClass.Instance.UIC.scaleFactor.GetComponent<InputField>().text);

                // load player position
                ManagerClass.Instance.startPointSphere.transform.position = data.StartPosPlayer;
                // If the saved start point is not exactly the origin, loading ends here. Otherwise
                // the camera and sphere are moved below.
                ManagerClass.Instance.startPointSphere.SetActive(true);

                // set camera and start point position, if it should be set to default
                if (ManagerClass.Instance.startPointSphere.transform.position != Vector3.zero) return;
                // With no floors the method returns here, leaving the camera where it was and the
                // sphere at the origin.
                Vector3 tmpCamPosition = Camera.main.transform.position;

                //Set pos to center of floors (y = camera height)
                if (ManagerClass.Instance.floors.Count <= 0) return;
                // The camera keeps its height and takes the x and z of the floors' centre.
                tmpCamPosition = new Vector3(ManagerClass.Instance.CenterPosFloors().x, tmpCamPosition.y,
                    ManagerClass.Instance.CenterPosFloors().z);

                Camera.main.transform.position = tmpCamPosition;
                // The sphere takes the same x and z but keeps its own y, which is 0 here.
                ManagerClass.Instance.startPointSphere.transform.position = new Vector3(tmpCamPosition.x,
                    ManagerClass.Instance.startPointSphere.transform.position.y, tmpCamPosition.z);
            }
            else
            {
                throw new Exception("Error: Save file is either empty, damaged or non existent.");
            }
        }

        /// <summary>
        /// Shows dialogs and hides the loading screen itself on read or extension errors. It
        /// assumes the caller has shown that screen.
        /// </summary>
        public void Load(string path)
        {
            Debug.Log("entered load routine");

            // read file
            string data = null;
            try
            {
                // The file is read before anything is cleared, so a read failure leaves the
                // current room in place.
                data = System.IO.File.ReadAllText(path, System.Text.Encoding.UTF8);
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                ManagerClass.Instance.UIC.ShowLoadingScreen(false);
                ManagerClass.Instance.UIC.ActivateOkCheck("Der Raum konnte nicht geladen werden.");
                return;
            }

            //assert json file ending
            if (Path.GetExtension(path) != ".json")
            {
                // The comparison is exact and case-sensitive, so "room.JSON" is rejected.
                Debug.Log("Error: Was not a JSON file! :(");
                Debug.Log("File was: " + path);
                ManagerClass.Instance.UIC.ShowLoadingScreen(false);
                ManagerClass.Instance.UIC.ActivateOkCheck("Der Raum konnte nicht geladen werden: keine JSON-Datei.");
                return;
            }

            // clear current map, only once the file could be read
            ManagerClass.Instance.Clear(true);

            // spawn and setup objects

            LoadBoxRoomJSON(data);

            // An empty file reaches this point with the room cleared and nothing spawned, because
            // LoadBoxRoomJSON returns early on empty text.
            ManagerClass.Instance.UIC.ShowLoadingScreen(false);
        }

        /// <summary>
        /// Loops use NumberOfFloors, NumberOfWalls and NumberOfObjects as bounds on FloorInfos,
        /// WallInfos and ObjectInfos. A count larger than its list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void SpawnSavedItems(RoomData data)
        {
            Debug.Log("spwaning saved items...");


            //FLOORS
            for (int i = 0; i < data.NumberOfFloors; i++)
            {
                //safeitems as waypoints
                var waypoints = new List<Vector3>();
                // Every saved vertex becomes an invisible waypoint cube and also goes into the
                // list NewMesh2D builds the floor from.
                for (int l = 0; l < data.FloorInfos[i].Vertices.Count; l++)
                {
                    waypoints.Add(data.FloorInfos[i].Vertices[l]);

                    var wayp = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    wayp.tag = "item";
                    // Layer 5 is Unity's built-in UI layer.
                    wayp.layer = 5;
                    wayp.AddComponent<Waypoint>().SubType = SUBTYPE.WAYPOINT;
                    wayp.GetComponent<Renderer>().material = ManagerClass.Instance.seeThroughMat;
                    wayp.GetComponent<Renderer>().enabled = false;
                    wayp.transform.localScale = new Vector3(.25f, .25f, .25f);
                    wayp.transform.position = data.FloorInfos[i].Vertices[l];
                    // Waypoints are flattened to y = 0 whatever height the vertex had. The saved
                    // vertex, not the flattened one, goes to NewMesh2D.
                    wayp.transform.position = new Vector3(wayp.transform.position.x, 0, wayp.transform.position.z);
                    wayp.transform.parent = ManagerClass.Instance.UIn.waypointsParent.transform;

                    // The waypoint is registered in three lists. cornerWaypointsCurrent holds only
                    // this floor's group until it is cleared below.
                    ManagerClass.Instance.UIn.waypointPos.Add(wayp.transform.position);
                    ManagerClass.Instance.cornerWaypointsCurrent.Add(wayp);
                    ManagerClass.Instance.cornerWaypointsOverall.Add(wayp);
                }

                // NewMesh2D builds the floor from this group's waypoints. When it returns null the
                // group is skipped and its waypoints leave cornerWaypointsCurrent, so the next floor
                // claims only its own.
                ManagerClass.selectedItem = ManagerClass.Instance.NewMesh2D(waypoints, "Floor_" + i);
                if (ManagerClass.selectedItem == null)
                {
                    ManagerClass.Instance.cornerWaypointsCurrent.Clear();
                    continue;
                }

                // Only ceilings take this branch. They are lifted to their saved height plus 0.01,
                // moved under the ceiling parent and given the default material before the floor
                // properties below are applied.
                switch (data.FloorInfos[i].IsCeiling)
                {
                    case true:
                        ManagerClass.selectedItem.GetComponentInChildren<Floor>().IsCeiling = true;
                        ManagerClass.selectedItem.transform.position = new Vector3(
                            ManagerClass.selectedItem.transform.position.x,
                            data.FloorInfos[i].Height + 0.01f,
                            ManagerClass.selectedItem.transform.position.z);
                        ManagerClass.selectedItem.transform.parent = ManagerClass.Instance.CeilingParent().transform;
                        ManagerClass.selectedItem.GetComponent<Renderer>().material =
                            ManagerClass.Instance.defaultMat;
                        break;
                }


                // Links this floor's waypoints to it and tags them with group ID i, the floor's
                // index in the file.
                foreach (var box in ManagerClass.Instance.cornerWaypointsCurrent)
                {
                    box.GetComponent<Waypoint>().floorParent = ManagerClass.selectedItem;
                    box.GetComponent<Waypoint>().waypointGrpID = i;
                }

                ManagerClass.Instance.cornerWaypointsCurrent.Clear();

                // Floors are added in file order, which the start-point centring in
                // LoadBoxRoomJSON and the collider coroutine later read.
                ManagerClass.Instance.floors.Add(ManagerClass.selectedItem);
                var floor = ManagerClass.selectedItem.GetComponent<Floor>();
                //rewrite item gui relevant attributes
                floor.ItemID = data.FloorInfos[i].ID;
                // The alpha parsed from the hex colour drives ChangeOpacity, so transparency is
                // restored along with the colour.
                floor.Col = HexColorConverter.HexToColor(data.FloorInfos[i].HexForCol);
                ManagerClass.Instance.ChangeOpacity(floor, floor.Col.a);

                //TEXTURE
                ManagerClass.Instance.TextureManager.TrySetTexture(
                    ManagerClass.selectedItem, data.FloorInfos[i].PathToTex);
                // The render queue is set to 3001 after the texture is applied, one above Unity's
                // default Transparent queue of 3000.
                ManagerClass.selectedItem.GetComponent<Renderer>().material.renderQueue = 3001;


                floor.TextureB64String = data.FloorInfos[i].TextureB64String;
                ManagerClass.selectedItem.GetComponent<Renderer>().material.mainTextureScale =
                    data.FloorInfos[i].TexTilingValue;

                // Rotation receives the floor, while offset and mode receive no object.
                // selectedItem keeps pointing at this floor until the end of the iteration.
                ManagerClass.Instance.ChangeTextureRotation(ManagerClass.selectedItem,
                    data.FloorInfos[i].TextureRotation);
                ManagerClass.Instance.ChangeTextureOffset(data.FloorInfos[i].TextureOffset.x,
                    ManagerClass.OFFSET.X);
                ManagerClass.Instance.ChangeTextureOffset(data.FloorInfos[i].TextureOffset.y,
                    ManagerClass.OFFSET.Y);

                // Init and InitFloor run after colour and texture are set, and before the glass
                // swap and overlap cutting.
                floor.Init();
                floor.InitFloor();
                // Glass is applied by swapping the material, not through the saved colour.
                if (data.FloorInfos[i].CustomMaterial == CustomMaterial.Glas)
                {
                    ManagerClass.Instance.SwapGlasMaterial(ManagerClass.selectedItem, true, true);
                }

                Debug.Log("setting texture mode to solo is: " + data.FloorInfos[i].TextureModeSolo.ToString());
                ManagerClass.Instance.ChangeTextureMode(data.FloorInfos[i].TextureModeSolo);
                // The overlap cut runs after every floor, against the floors or ceilings added so
                // far.
                if (floor.IsCeiling)
                {
                    ManagerClass.Instance.CutAwayOverlappingCeilings();
                }
                else
                {
                    ManagerClass.Instance.CutAwayOverlappingFloors();
                }

                // Clearing selectedItem keeps a later call from acting on this floor.
                ManagerClass.selectedItem = null;
            }


            //WALLS
            var idToExistingWall = new Dictionary<int, Wall>();
            // Both dictionaries are keyed by saved WallID. A duplicate ID keeps only the last
            // wall.
            var idToWallInfo = new Dictionary<int, WallInfo>();
            // Starting at -1 means a file without walls sets itemIDCounter to 0 further down.
            int maxWallId = -1;
            // Each wall is built from the prefab and then given a Wall component, its saved
            // transform, ID and textures.
            for (int i = 0; i < data.NumberOfWalls; i++)
            {
                //spawn walls
                var wallObj = UnityEngine.Object
                    .Instantiate(ManagerClass.Instance.wallPrefab).gameObject;
                wallObj.transform.name = "Wall_" + i;

                //load data

                wallObj.transform.position = data.WallInfos[i].Pos;
                // Position, rotation and scale are copied directly from the saved info, with no
                // scale-factor conversion.
                wallObj.transform.rotation = data.WallInfos[i].Rot;
                wallObj.transform.localScale = data.WallInfos[i].Scale;

                //Item property assign
                wallObj.transform.tag = "item";
                wallObj.transform.parent = ManagerClass.Instance.wallPartsParent.transform;

                // An Outline component is added to every loaded wall, and again to cut walls in
                // the object pass.
                wallObj.AddComponent<cakeslice.Outline>();

                // selectedItem points at the current wall while its properties are applied.
                ManagerClass.selectedItem = wallObj;

                ManagerClass.Instance.outsideWallsOverall.Add(wallObj);

                //special wall stuff
                var wall = wallObj.AddComponent<Wall>();
                wall.Type = TYPE.WALL;
                wall.GetComponent<Item>().Init();
                wall.GetComponent<Wall>().InitWall();
                wallObj.AddComponent<MeshCollider>();
                wall.connectedParts = new List<Wall>();

                wall.ItemID = data.WallInfos[i].WallID;
                wall.IsCuttable = true;

                maxWallId = Mathf.Max(maxWallId, data.WallInfos[i].WallID);

                // These entries let saved object parentIDs find their wall. The object pass
                // replaces an entry whenever a cut produces a new wall.
                idToExistingWall[wall.ItemID] = wall;
                idToWallInfo[wall.ItemID] = data.WallInfos[i];

                //Texture
                ManagerClass.Instance.TextureManager.TrySetTexture(wallObj,
                    data.WallInfos[i].PathToTex);

                // System.Version needs a numeric dotted string. A null VersionNo or one with a
                // suffix such as "-beta" makes this constructor throw.
                Version versionNoLoad = new Version(data.VersionNo);
                Version VersionNoForFixes = new Version("1.3.177");
            

                // Files older than 1.3.177 pass false here, e.g. "1.3.100" gives false and "1.4.0"
                // gives true.
                wall.SetProperties(data.WallInfos[i],
                    versionNoLoad < VersionNoForFixes ? false : true);


                // Colliders stay off while walls are being created and are all turned back on
                // after the loop.
                wall.GetComponent<Collider>().enabled = false;

                Version versionNoForColorBugFix = new Version("1.6.1");
                
                // Files older than 1.6.1 pass true, which makes UpdateWallMaterials draw textured
                // faces in white.
                UpdateWallMaterials(wall, data.WallInfos[i], versionNoLoad < versionNoForColorBugFix ? true : false);
            }

            // Every wall is active with its collider enabled before objects are cut into them.
            foreach (GameObject wall in ManagerClass.Instance.outsideWallsOverall)
            {
                wall.GetComponent<Collider>().enabled = true;
                if (!wall.activeSelf) wall.SetActive(true);
            }

            // Ceilings and the rest of the scene are switched on here and again at the end of
            // loading.
            ManagerClass.Instance.ToggleCeilings(true);
            ManagerClass.Instance.ToggleEverythingButCeilings(true);

            //OBJECTS
            ManagerClass.itemIDCounter = maxWallId + 1;
            // At this point itemIDCounter is one past the highest wall ID, e.g. walls 0 to 7 give
            // 8. If the object parent is missing it is created, but the new object is not kept in
            // objParent.
            GameObject objParent = GameObject.Find("ObjectsParent");
            if (objParent == null)
            {
                new GameObject("ObjectsParent");
            }

            for (int i = 0; i < data.NumberOfObjects; i++)
            {
                // Null or nameless entries are logged and skipped. The rest of the file still
                // loads.
                if (data.ObjectInfos[i] == null)
                {
                    Debug.LogError($"ObjectInfo at data.ObjectInfos[{i}] is null. Skipped.");
                    continue;
                }

                if (string.IsNullOrEmpty(data.ObjectInfos[i].ObjectName))
                {
                    Debug.LogError($"Object.Name at data.ObjectInfos[{i}] is null or empty. Skipped.");
                    continue;
                }

                GameObject obtemp = null;
                // Prefabs are matched on their BoxObject.Name. The loop does not stop at a match,
                // so if two prefabs share a name both are instantiated and obtemp keeps the later
                // one.
                foreach (GameObject ob in ManagerClass.Instance.objectDummyPrefabs)
                {
                    if (ob == null)
                    {
                        Debug.LogError("Null Prefab found in ManagerClass.Instance.objectDummyPrefabs. Skipped ");
                    }
                    else if (ob.GetComponent<BoxObject>() == null)
                    {
                        Debug.LogError(
                            "ManagerClass.Instance.objectDummyPrefabs has a prefab missing a BoxObject Component. Skipped.");
                    }
                    else if (String.IsNullOrEmpty(ob.GetComponent<BoxObject>().Name))
                    {
                        Debug.LogError("ManagerClass.Instance.objectDummyPrefabs." + ob.GetComponent<BoxObject>().name
                                       + " is missing it's Name value. Skipped.");
                    }
                    else if (ob.GetComponent<BoxObject>().Name.Equals(data.ObjectInfos[i].ObjectName))
                    {
                        // Instantiated copies do not get their setup from the normal load path, so
                        // InitObject is called here.
                        obtemp = UnityEngine.Object.Instantiate(ob);
                        //As opposed to real loading we have to execute BoxObject setup code again
                        obtemp.GetComponent<BoxObject>().InitObject();
                    }
                }


                //cancel if obtemp is still null after searching
                if (obtemp == null)
                {
                    // An object whose name matches no prefab is logged and left out of the room.
                    Debug.Log("Warning: No Object could be created for: "
                              + data.ObjectInfos[i].ObjectName + "!");
                    continue;
                }

                ManagerClass.selectedItem = obtemp;

                obtemp.transform.name = "BoxObjectRaw_" + data.ObjectInfos[i].ObjectName;
                obtemp.layer = 0;
                obtemp.transform.position = data.ObjectInfos[i].Pos;
                obtemp.transform.rotation = data.ObjectInfos[i].Rot;
                // Scale is reset to 1 rather than read from the file.
                obtemp.transform.localScale = new Vector3(1, 1, 1);

                //rewrite item gui relevant attributes
                var boxObject = obtemp.GetComponent<BoxObject>();
                boxObject.GetComponentInChildren<Renderer>().material = ManagerClass.Instance.defaultMat;
                boxObject.Col = HexColorConverter.HexToColor(data.ObjectInfos[i].HexForCol);
                ManagerClass.Instance.TextureManager.TrySetTexture(boxObject.gameObject,
                    data.ObjectInfos[i].PathToTex);

                // ChangeColor receives only the colour and is called while selectedItem is this
                // object.
                ManagerClass.Instance.ChangeColor(boxObject.Col);
                boxObject.GetComponentInChildren<Renderer>().material.mainTextureScale =
                    data.ObjectInfos[i].TexTilingValue;
                ManagerClass.Instance.ChangeTextureRotation(boxObject.gameObject,
                    data.ObjectInfos[i].TextureRotation);
                ManagerClass.Instance.ChangeTextureOffset(data.ObjectInfos[i].TextureOffset.x,
                    ManagerClass.OFFSET.X);
                ManagerClass.Instance.ChangeTextureOffset(data.ObjectInfos[i].TextureOffset.y,
                    ManagerClass.OFFSET.Y);
                ManagerClass.Instance.ChangeTextureMode(data.ObjectInfos[i].TextureModeSolo);
                if (data.ObjectInfos[i].CustomMaterial == CustomMaterial.Glas)
                {
                    ManagerClass.Instance.SwapGlasMaterial(boxObject.gameObject, true, true);
                }

                //
                // parent BoxObject
                //

                if (data.ObjectInfos[i].parentID != -1)
                {
                    // A parentID of -1 means the object has no saved wall. An unknown ID is logged
                    // and the object stays unparented, so CutOutWall has to find a wall itself.
                    if (!idToExistingWall.ContainsKey(data.ObjectInfos[i].parentID))
                    {
                        Debug.LogError($"Unable to find parent wall with id {data.ObjectInfos[i].parentID}");
                    }
                    else
                    {
                        obtemp.GetComponent<BoxObject>().ParentWall =
                            idToExistingWall[data.ObjectInfos[i].parentID].transform;
                    }
                }

                GameObject wall = null;
                // Non-deco objects are subtracted from their wall, which gives a new wall. A deco
                // object reuses its parent wall unchanged, so no cut is made.
                if (obtemp.GetComponent<BoxObject>().SubType != SUBTYPE.DECO)
                {
                    wall = CutOutWall(obtemp.GetComponent<BoxObject>());
                }
                else if (obtemp.GetComponent<BoxObject>().ParentWall != null)
                {
                    // A deco object with no resolved parent wall keeps its place without a wall.
                    wall = obtemp.GetComponent<BoxObject>().ParentWall.gameObject;
                }

                // Without a wall nothing is cut or reparented, and the object stays where it was
                // placed.
                if (wall == null)
                {
                    continue;
                }

                // The wall gets a fresh convex MeshCollider, which is enabled, and an Outline.
                wall.AddComponent<MeshCollider>();
                wall.GetComponent<Collider>().enabled = true;
                wall.GetComponent<MeshCollider>().convex = true;
                wall.AddComponent<cakeslice.Outline>();
                var newWall = wall.GetComponent<Wall>();
                if (newWall != null && data.ObjectInfos[i] != null)
                {
                    // parentID is overwritten before the lookup, so the old wall is looked up
                    // under newWall.ItemID. If that ID is not a key, the indexer throws
                    // KeyNotFoundException.
                    data.ObjectInfos[i].parentID = newWall.ItemID;
                    // After this the dictionary maps the ID to the cut wall. A later object with
                    // the same parent is then cut into the wall that already has this opening.
                    AddBoxobjectToWall(obtemp, newWall, idToExistingWall[data.ObjectInfos[i].parentID]);
                    idToExistingWall[data.ObjectInfos[i].parentID] = newWall;
                }

                // Walls touched by an object end up under WallsParent instead of wallPartsParent.
                wall.transform.parent = ManagerClass.Instance.WallsParent().transform;
            }

            //GroundPlane
            if (data.GroundPlaneSize != Vector3.zero
                && !string.IsNullOrEmpty(data.GroundPlaneTexName))
            {
                // The plane is recreated only when the file has both a non-zero size and a texture
                // name, which GatherSaveInfo writes only for a textured plane.
                var plane = ManagerClass.Instance.CreateGroundPlane(true);

                plane.transform.localScale = data.GroundPlaneSize;
                var tex = ManagerClass.Instance.LoadGroundPlanLocally(data.GroundPlaneTexName);
                plane.GetComponentInChildren<Renderer>().material.mainTexture = tex;
            }

            //set Itemcounter high enough that new items do not share the same id as old ones

            if (data.ObjectInfos.Count > 0)
            {
                // The counter is raised by the ID of the last entry in each list, not by the
                // largest ID. For example, with highest wall ID 7, last object ID 20, last wall ID
                // 7 and last floor ID 3, it ends at 8 + 20 + 7 + 3 = 38.
                ManagerClass.itemIDCounter += data.ObjectInfos[data.NumberOfObjects - 1].ID;
            }

            if (data.WallInfos.Count > 0)
            {
                ManagerClass.itemIDCounter += data.WallInfos[data.NumberOfWalls - 1].WallID;
            }

            if (data.FloorInfos.Count > 0)
            {
                ManagerClass.itemIDCounter += data.FloorInfos[data.NumberOfFloors - 1].ID;
            }

            // The collider coroutine runs on UniRx's main-thread dispatcher. Its second half runs
            // a frame after this method returns.
            UniRx.MainThreadDispatcher.StartUpdateMicroCoroutine(UpdateCollidersManuallyU2018Fix());
            ManagerClass.Instance.ToggleCeilings(true);
            ManagerClass.Instance.ToggleEverythingButCeilings(true);
        }

        /// <summary>
        /// Each material slot gets the matching face properties from the wall. A stored texture is
        /// decoded, or an existing one is captured as Base64, and colour, queue, tiling, rotation
        /// and glass are then applied.
        /// </summary>
        private void UpdateWallMaterials(Wall wall, WallInfo wallInfo, bool isBelowVersion_1_6_1)
        {
            // Renderer.materials gives this renderer's own material instances, so edits to them
            // change only this wall.
            Material[] mats = wall.GetComponentInChildren<Renderer>().materials;

            string floorTexBase64String = null;

            for (int i = 0; i < mats.Length; ++i)
            {
                // Slot 3 is skipped because GetCurrendProps has no face for it. A renderer with
                // more than six slots would get null props and throw on props.Col.
                if (i == 3)
                {
                    continue;
                }

                MaterialProperties props = GetCurrendProps(wall, i);

                var mat = mats[i];
                mat.color = props.Col;

                if (!string.IsNullOrEmpty(props.TextureB64String))
                {
                    // The stored string is Base64 of LZMA-compressed image bytes. LoadImage
                    // resizes the 1x1 placeholder to the decoded image.
                    var textureBytes = Convert.FromBase64String(props.TextureB64String);
                    textureBytes = SevenZip.Compression.LZMA.SevenZipHelper.Decompress(textureBytes);
                    var loadedImageTexture = new Texture2D(1, 1);
                    loadedImageTexture.LoadImage(textureBytes);
                    mat.mainTexture = loadedImageTexture;
                    props.Texture = loadedImageTexture;
                }
                else if (mat.mainTexture != null)
                {
                    // The first slot that already has a texture but no stored string is encoded
                    // once. Later such slots of this wall reuse that same string.
                    if (floorTexBase64String == null)
                    {
                        Log("Converting texture");
                        var isPNG = ManagerClass.Instance.IsPNG(wallInfo.PathToTex);
                        var texture2d = mat.mainTexture as Texture2D;
                        // The format follows the wall's texture path: PNG if ManagerClass.IsPNG
                        // says so, JPG otherwise.
                        var textureBytes = isPNG
                            ? texture2d.EncodeToPNG()
                            : texture2d.EncodeToJPG();
                        floorTexBase64String = Convert.ToBase64String(
                            SevenZip.Compression.LZMA.SevenZipHelper.Compress(textureBytes));
                    }

                    props.TextureB64String = floorTexBase64String;
                }

                // This runs after the texture step, so for old files any textured slot is tinted
                // white whatever colour was saved.
                if (isBelowVersion_1_6_1 && mat.mainTexture != null)
                {
                    mat.color = Color.white;
                }

                // Any alpha below 1 puts the slot in queue 3000, Unity's Transparent value. Opaque
                // slots go to 2000, the Geometry value.
                mat.renderQueue = props.Col.a < 1f ? 3000 : 2000;
                mat.SetFloat("_Rotation", props.TextureRotation);
                mat.SetTextureOffset("_MainTex", props.TextureOffset);
                mat.SetTextureScale("_MainTex", props.TexTilingValue);
                // Wrap mode is set on the texture, so every material sharing that texture gets it.
                // Solo mode clamps and the default repeats.
                if (mat.mainTexture)
                {
                    mat.mainTexture.wrapMode = props.TextureModeSolo
                        ? TextureWrapMode.Clamp
                        : TextureWrapMode.Repeat;
                }

                // The swap is requested for the whole wall and runs once for each glass slot.
                if (props.CustomMaterial == CustomMaterial.Glas)
                {
                    ManagerClass.Instance.SwapGlasMaterial(wall.gameObject,
                        true, true);
                }
            }
        }

        /// <summary>
        /// Maps material slot to wall face: 0 back, 1 top, 2 front, 4 left and 5 right. Any other
        /// index returns null.
        /// </summary>
        private MaterialProperties GetCurrendProps(Wall wall, int i)
        {
            MaterialProperties props = null;
            switch (i)
            {
                case 0:
                    props = wall.propsBack;
                    break;
                case 1:
                    props = wall.propsTop;
                    break;
                case 2:
                    props = wall.propsFront;
                    break;
                case 4:
                    props = wall.propsLeft;
                    break;
                case 5:
                    props = wall.propsRight;
                    break;
            }

            return props;
        }

        /// <summary>
        /// Turns off the colliders of all floors and walls that still exist, waits one frame, then
        /// turns back on those that survived. Destroyed objects are compared as null by Unity and
        /// skipped.
        /// </summary>
        private IEnumerator UpdateCollidersManuallyU2018Fix()
        {
            var colls = new List<Collider>();
            foreach (var floor in ManagerClass.Instance.floors)
            {
                if (floor == null)
                {
                    Debug.LogError("Collider of floor can not be added because it was destroyed");
                    continue;
                }

                var coll = floor.GetComponentInChildren<Collider>();
                coll.enabled = false;
                colls.Add(coll);
            }

            foreach (var wall in ManagerClass.Instance.outsideWallsOverall)
            {
                if (wall == null)
                {
                    Debug.LogWarning("Collider of wall can not be added because it was destroyed");
                    continue;
                }
                var coll = wall.GetComponentInChildren<Collider>();
                coll.enabled = false;
                colls.Add(coll);
            }

            // With UniRx micro coroutines this yield waits until the next frame.
            yield return 0;

            foreach (var coll in colls)
            {
                if (coll == null)
                {
                    Debug.LogWarning($"The Collider of {coll} can not be enabled because it was destroyed");
                    continue;
                }

                coll.enabled = true;
            }
        }

        /// <summary>
        /// Moves the object, and every BoxObject under the old wall, onto the new wall. The old
        /// wall is then removed.
        /// </summary>
        public void AddBoxobjectToWall(GameObject currGameobj, Wall newWall, Wall oldWall)
        {
            BoxObject currObj = currGameobj.GetComponent<BoxObject>();
            currObj.ParentWall = oldWall.transform;
            if (currObj.ParentWall != null)
            {
                // GetComponentsInChildren includes currObj if it is already a child of the old
                // wall.
                foreach (BoxObject bo in currObj.ParentWall.GetComponentsInChildren<BoxObject>())
                {
                    bo.transform.parent = newWall.transform;
                    bo.ParentWall = newWall.transform;
                }


                // The object goes into the new wall; a superseded wall is destroyed.
                if (oldWall != newWall)
                {
                    UnityEngine.Object.Destroy(oldWall.gameObject);
                }
                // Parenting to the new wall happens after the old one is queued for destruction.
                // Destroy takes effect at the end of the frame, so this reparenting still runs.
                currGameobj.transform.parent = newWall.transform;

                currObj.ParentWall = newWall.transform;
            }
            else
            {
                Debug.Log("machts für " + currObj.Name + " nicht");
            }
        }

        /// <summary>
        /// Returns the wall with the object's shape subtracted, or null. It also returns null when
        /// no parent wall can be found, in which case the object is destroyed.
        /// </summary>
        public GameObject CutOutWall(BoxObject currBoxObj)
        {
            GameObject wall = null;

            if (currBoxObj == null)
            {
                return null;
            }

            if (currBoxObj.ParentWall == null)
            {
                // Without a parent it first looks for a Wall anywhere under the object's root,
                // then for a wall at the object's position.
                var wallItem = currBoxObj.transform.root.GetComponentInChildren<Wall>();

                if (wallItem == null)
                {
                    wallItem = ManagerClass.Instance.WallAtThisBoxObjectsPosition(currBoxObj);
                    if (wallItem == null)
                    {
                        Debug.Log("Error; Couldn't give the box object: " + currBoxObj.transform.name +
                                  " a parent wall.");
                        UnityEngine.Object.Destroy(currBoxObj.gameObject);
                        return null;
                    }
                }

                currBoxObj.ParentWall = wallItem.transform;
            }

            Log("Cut out wall.");
            // CSGRuntime.Subtract gives a new GameObject. The original wall is not destroyed here;
            // AddBoxobjectToWall does that later.
            wall = CSGRuntime.Subtract(currBoxObj.ParentWall.gameObject, currBoxObj.gameObject);
            if (wall == null)
            {
                return null;
            }

            // The cut wall is named after its Item ID, and its collider stays off until the caller
            // adds and enables a MeshCollider.
            wall.transform.name = "wall_" + wall.GetComponent<Item>().ItemID;
            wall.GetComponent<Collider>().enabled = false;

            // replace wall object in ManagerClass
            ManagerClass.Instance.outsideWallsOverall.Remove(currBoxObj.ParentWall.gameObject);
            // The list swap keeps outsideWallsOverall pointing at the current cut wall, so the
            // collider coroutine and later saves use the new one.
            ManagerClass.Instance.outsideWallsOverall.Add(wall);

            return wall;
        }
    }
}
