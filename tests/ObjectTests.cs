/*
 * Places windows, doors and pictures on walls through the object dropdowns and a click at a ground
 * point. It checks that a window cuts its wall and opens a side view whose distance fields move
 * it, that a door stands on the floor, that a picture leaves its wall whole, that a click away
 * from any wall places nothing, and that cutting mode splits a wall.
 */
using System.Linq;
using Box;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectTests : StartFixture
{
    /// <summary>
    /// The object name is looked up in the object dropdown's options only after the category has
    /// been set.
    /// </summary>
    private static void Spawn(int category, string name, float x, float z)
    {
        Find("ObjectTypeDropdown").GetComponent<Dropdown>().value = category;
        Dropdown objects = Find("ObjectDropdown").GetComponent<Dropdown>();
        objects.value = objects.options.FindIndex(o => o.text == name);
        Press("SpawnObjectButton");
        At(x, z);
        ClickArea();
    }

    private static string Field(string name)
    {
        return Find(name).GetComponent<InputField>().text;
    }

    [Fact]
    public void WindowIsCutIntoTheWallAndTheSideViewMovesIt()
    {
        Press("WallsToggle");
        Draw(0, 0, 5, 0, 5, 4, 0, 4, 0, 0);
        Press("ObjectsTab");
        Spawn(1, "Fenster 60x60", 3, 0);

        BoxObject window = BoxObject.AllBoxObjects.Single();
        GameObject wall = window.ParentWall.gameObject;
        Assert.Contains(wall, Manager.outsideWallsOverall);
        Assert.Same(wall.transform, window.transform.parent);
        // A plain box mesh has 24 vertices (six faces of four), so more than that means an opening
        // was cut.
        Assert.True(wall.GetComponent<MeshFilter>().sharedMesh.vertices.Length > 24);
        Assert.True(Find("PlacementCamera").activeSelf);
        // On the 5 m wall, 2.7 + 1.7 leaves 0.6 for the window: it spans x 2.7 to 3.3 around its
        // click at x 3.
        Assert.Equal(new[] { "2.7", "1.7", "0.5", "1.4" }, new[] { Field("DistLeftInputField"), Field("DistRightInputField"), Field("DistUpInputField"), Field("DistDownInputField") });

        Type("DistLeftInputField", "1");
        Assert.Equal(1, window.GetComponent<Renderer>().bounds.min.x, 3);
        // A left distance of 1 puts the left edge at x 1, which leaves 5 − 1 − 0.6 = 3.4 on the
        // right.
        Assert.Equal("3.4", Field("DistRightInputField"));
        // from the wall's other side left and right are swapped
        Press("SwitchSideButton");
        Assert.Equal(new[] { "3.4", "1" }, new[] { Field("DistLeftInputField"), Field("DistRightInputField") });
        Type("DistLeftInputField", "2.4");
        // Seen from the back, left 2.4 is measured from x 5, so the edge lands at 5 − 2.4 = 2.6
        // and 2.6 − 0.6 = 2 is left on the other side.
        Assert.Equal(2.6f, window.GetComponent<Renderer>().bounds.max.x, 3);
        Assert.Equal("2", Field("DistRightInputField"));
        Press("ResetPlacementButton");
        Assert.Equal(2.5f, window.transform.position.x, 3);

        Press("EndPlacementButton");
        Assert.False(Find("PlacementCamera").activeSelf);
        GameObject finalWall = window.ParentWall.gameObject;
        Assert.Equal(4, Manager.outsideWallsOverall.Count);
        Assert.Contains(finalWall, Manager.outsideWallsOverall);
        // the opening moved with the window: the cut wall's mesh has its edges at the final place only
        float[] edges = finalWall.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => finalWall.transform.TransformPoint(v).x).ToArray();
        // Centred at 2.5 and 0.6 wide, the window's edge lies at 2.2. 3.3 was its right edge at
        // the first place, so the old cut must be gone.
        Assert.Contains(edges, x => Mathf.Abs(x - 2.2f) < 0.001f);
        Assert.DoesNotContain(edges, x => Mathf.Abs(x - 3.3f) < 0.001f);
        // A ray from in front of the wall at window height must hit the window itself.
        Assert.True(Physics.Raycast(new Vector3(2.5f, 1.7f, -5), Vector3.forward, out RaycastHit hit, 10) && hit.transform == window.transform);
        AssertNoExceptions();
    }

    [Fact]
    public void DoorStandsOnTheFloorDecoIsNotCutAndNoWallPlacesNothing()
    {
        Press("WallsToggle");
        Draw(0, 0, 4, 0, 4, 3);
        Press("ObjectsTab");
        Spawn(2, "Tür 90x200", 2, 0);
        Press("EndPlacementButton");
        BoxObject door = BoxObject.AllBoxObjects.Single();
        Assert.Equal(0, door.GetComponent<Renderer>().bounds.min.y, 3);

        Spawn(3, "Bild 80x60", 4, 1.5f);
        Press("EndPlacementButton");
        BoxObject deco = BoxObject.AllBoxObjects.Single(b => b.SubType == SUBTYPE.DECO);
        // The picture sits on the wall at x 4, and that wall keeps the 24 vertices of an uncut
        // box.
        Assert.Equal(24, deco.ParentWall.GetComponent<MeshFilter>().sharedMesh.vertices.Length);

        Spawn(1, "Fenster 60x60", 2, 1.5f);
        // The point (2, 1.5) lies inside the floor with no wall under it, so no window is added
        // and no side view opens.
        Assert.Equal(2, BoxObject.AllBoxObjects.Count);
        Assert.False(Find("PlacementCamera").activeSelf);
    }

    [Fact]
    public void CuttingAFourMetreWallAtOneMetreGivesOneAndThree()
    {
        Press("WallsToggle");
        Draw(0, 0, 4, 0);
        Press("CuttingModeToggle");
        // while cutting, only cutting itself can be switched
        string[] freeform = { "BuildToggle", "FloorsToggle", "WallsToggle", "CeilingToggle", "ClearButton", "ClearAllButton", "StartPointButton" };
        // While cutting mode is on, every other drawing control stays off until the mode is
        // toggled off again.
        Assert.All(freeform, name => Assert.False(Find(name).GetComponent<Selectable>().interactable));
        Assert.True(Find("CuttingModeToggle").GetComponent<Selectable>().interactable);
        At(1, 0);
        PointerInputEnterArea();
        ClickArea();
        Press("CuttingModeToggle");
        Assert.All(freeform, name => Assert.True(Find(name).GetComponent<Selectable>().interactable));

        float[] lengths = Manager.outsideWallsOverall.Select(w => w.transform.localScale.x).OrderBy(l => l).ToArray();
        Assert.Equal(2, lengths.Length);
        // The click at x 1 splits the 4 m wall into lengths 1 and 3. The lengths are sorted, so
        // the order of the wall list does not matter.
        Assert.Equal(1, lengths[0], 3);
        Assert.Equal(3, lengths[1], 3);
        Assert.Equal(MODE.FREEFORM, ManagerClass.state);
    }

    /// <summary>
    /// Moves the pointer into the drawing area and steps two frames, as the other input helpers do.
    /// </summary>
    private static void PointerInputEnterArea()
    {
        UnityEngine.EventSystems.PointerInput.Enter(Find("RegTarget"));
        EngineLoop.Step(2);
    }
}
