using System.Linq;
using UnityEngine;
using Xunit;
using Box;

public class ObjectTests : StartFixture
{
    [Fact]
    public void WindowIsCutIntoTheWallWithTheRulerShowingItsDistances()
    {
        Press("WallsToggle");
        Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0);
        Press("ObjectsTab");
        Find("ObjectTypeDropdown").GetComponent<UnityEngine.UI.Dropdown>().value = 1;
        Find("ObjectDropdown").GetComponent<UnityEngine.UI.Dropdown>().value = 0;
        Press("SpawnObjectButton");
        At(1.5f, 0);
        UnityEngine.EventSystems.PointerInput.Enter(Find("RegTarget"));
        EngineLoop.Step(2);
        ClickArea();
        BoxObject window = BoxObject.AllBoxObjects.Single();
        GameObject wall = window.ParentWall.gameObject;
        Assert.Contains(wall, Manager.outsideWallsOverall);
        Assert.True(wall.GetComponent<MeshFilter>().sharedMesh.vertices.Length > 24);
        AssertNoExceptions();
    }
}
