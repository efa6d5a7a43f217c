/*
 * Plain serializable record describing a saved room: version and naming strings, a shader flag,
 * item counts, scale, player start position and ground plane size, plus lists of floor, wall and
 * object entries. The count fields are stored separately from the lists, and nothing in this class
 * keeps them equal to the list lengths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Persistence
{
    [Serializable]
    public class RoomData
    {
        public string VersionNo = "v0.0.0";
        public string RoomName = "";
        public string RoomRegion = "";
        public string GroundPlaneTexName = "";
        public bool Is2020Shader = false;
        public int NumberOfFloors = 0;
        public int NumberOfWalls = 0;
        public int NumberOfItemsOverall = 0;
        public int NumberOfObjects = 0;
        /// <summary>
        /// Has no initializer, so it starts at 0, unlike the other defaults.
        /// </summary>
        public float GlobalScaleFactor;
        public Vector3 StartPosPlayer = new Vector3 (0, 0, 0);
        public Vector3 GroundPlaneSize = new Vector3(0, 0, 0);

        public List<FloorInfo> FloorInfos = new List<FloorInfo>();
        public List<WallInfo> WallInfos = new List<WallInfo>();
        public List<ObjectInfo> ObjectInfos = new List<ObjectInfo>();
    }
}
