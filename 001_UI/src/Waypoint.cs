/*
 * Item subtype holding a floor parent, group ID and flag.
 */
using UnityEngine;

public class Waypoint : Item
{

    public GameObject floorParent;
    public int waypointGrpID;
    public bool isOnTopOfOtherWaypoint;


    private void Start()
    {

    }
}
