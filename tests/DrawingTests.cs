/*
 * Draws shapes with simulated clicks, then checks what ManagerClass holds afterwards. It covers
 * floor outlines and their triangulated mesh area, wall size and links, trimming where floors
 * overlap, selecting and deleting a wall, and the clear that asks for confirmation.
 */
using System.Linq;
using Box;
using UnityEngine;
using Xunit;

public class DrawingTests : StartFixture
{
    /// <summary>
    /// Adds up triangle areas on the ground plane, because the y part of the cross product of two
    /// edges is twice the XZ area. For (0,0,0),(4,0,0),(4,0,3) the edges give y = 0·4 − 4·3 = −12,
    /// so Abs and halving add 6.
    /// </summary>
    private static double MeshArea(GameObject floor)
    {
        Mesh mesh = floor.GetComponent<MeshFilter>().sharedMesh;
        Vector3[] v = mesh.vertices;
        int[] t = mesh.triangles;
        double area = 0;
        for (int i = 0; i < t.Length; i += 3)
        {
            area += Mathf.Abs(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).y) / 2;
        }
        return area;
    }

    [Fact]
    public void FourCornersGiveAFloorWithThatOutlineAndFourWallsOfTheTypedSize()
    {
        Press("WallsToggle");
        Type("WallHeightInputField", "3");
        Type("WallWidthInputField", "0,3");
        // The last pair repeats the first, which closes the loop into four walls. The scale check
        // shows that the comma-written width becomes a 0.3 thickness.
        Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0);

        Floor floor = Manager.floors.Single().GetComponent<Floor>();
        Assert.Equal(4, floor.Vertices.Count);
        Assert.Contains(floor.Vertices, v => ManagerClass.V3Equal(v, new Vector3(4, 0, 3)));
        Assert.Equal(12, MeshArea(floor.gameObject), 3);
        Assert.Equal(4, Manager.outsideWallsOverall.Count);
        Transform first = Manager.outsideWallsOverall[0].transform;
        Assert.True(first.localScale == new Vector3(4, 3, 0.3f));
        // The wall sits at the middle of its 4 m edge and is raised by half of its 3 m height.
        Assert.True(first.position == new Vector3(2, 1.5f, 0));
        Assert.Equal(2, Manager.outsideWallsOverall[1].GetComponent<Wall>().connectedParts.Count);
        AssertNoExceptions();
    }

    [Fact]
    public void ConcaveShapeIsTriangulatedAndANewFloorLosesItsOverlap()
    {
        Draw(0, 0, 4, 0, 4, 1, 1, 1, 1, 3, 0, 3);
        // The L shape is a 4 by 1 strip plus a 1 by 2 arm, so its area is 4 + 2 = 6.
        Assert.Equal(6, MeshArea(Manager.floors[0]), 3);

        Draw(2, 0, 6, 0, 6, 2, 2, 2);
        Assert.Equal(2, Manager.floors.Count);
        // The new 4 by 2 rectangle shares x 2..4, z 0..1 with the L, so 8 − 2 = 6 is left.
        Assert.Equal(8 - 2, MeshArea(Manager.floors[1]), 3);

        // a floor lying wholly on the others is removed
        Draw(2, 0, 3, 0, 3, 1, 2, 1);
        // The covered floor is gone only after one more frame.
        EngineLoop.Step();
        Assert.Equal(2, Manager.floors.Count);
    }

    [Fact]
    public void ClickedWallIsSelectedAndDeleteRemovesIt()
    {
        Press("WallsToggle");
        Draw(0, 0, 4, 0, 4, 3);
        GameObject wall = Manager.outsideWallsOverall[0];
        At(2, 0);
        ClickArea();
        Assert.Same(wall, ManagerClass.selectedItem);
        // Selection shows as an outline width of 2 on the wall's material.
        Assert.Equal(2, wall.GetComponent<Renderer>().sharedMaterial.GetFloat("_OutlineWidth"));

        EngineLoop.PressKey(KeyCode.Delete);
        // Delete is held across two frames before it is released. wall == null relies on Unity's
        // overloaded equality, which treats a destroyed object as null.
        EngineLoop.Step(2);
        EngineLoop.ReleaseKey(KeyCode.Delete);
        Assert.True(wall == null);
        Assert.Single(Manager.outsideWallsOverall);
        Assert.Null(ManagerClass.selectedItem);
    }

    [Fact]
    public void ClearAsksAndOnlyYesEmptiesTheRoom()
    {
        Press("WallsToggle");
        Draw(0, 0, 4, 0, 4, 3);
        Press("ClearButton");
        Press("NoButton");
        Assert.Single(Manager.floors);
        Assert.Equal(2, Manager.outsideWallsOverall.Count);

        Press("ClearButton");
        Assert.True(Find("UserCheckDialog").activeSelf);
        Press("YesButton");
        Assert.Empty(Manager.floors);
        Assert.Empty(Manager.outsideWallsOverall);
        Assert.Empty(Manager.cornerWaypointsOverall);
        // Clearing also resets the item ID counter to zero.
        Assert.Equal(0, ManagerClass.itemIDCounter);
        Assert.False(Find("UserCheckDialog").activeSelf);
    }
}
