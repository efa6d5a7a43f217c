/*
 * Builds a room with two floors, a ceiling, a textured and coloured wall, a window, a door, a
 * ground plan, a start point, a name and a region. It exports the room to JSON, clears the scene
 * and imports the file again, then compares both the scene and a second export with the first
 * file. The failure paths check that refused, missing or unwritable files show a message and leave
 * the room as it was.
 */
using System.IO;
using System.Linq;
using Box;
using Persistence;
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;
using Xunit;

public class SaveLoadTests : StartFixture
{
    /// <summary>
    /// Returns the path of the exported file. Both objects are placed on the first wall (z 0, x
    /// 0..4), so a single wall is cut twice.
    /// </summary>
    private string BuildAndExportRoom()
    {
        Directory.CreateDirectory(DataDir);
        string plan = Path.Combine(DataDir, "plan.png");
        string texture = Path.Combine(DataDir, "wood.png");
        File.WriteAllBytes(plan, Png(300, 100));
        File.WriteAllBytes(texture, Png(4, 4));

        Press("WallsToggle");
        Press("CeilingToggle");
        // With Ceiling on, this loop gives a floor and a ceiling. The second shape, drawn with it
        // off, adds one more floor, so three floor records are saved.
        Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0);
        Press("CeilingToggle");
        Draw(5, 0, 7, 0, 7, 2);

        // back face textured, front face coloured
        At(2, 0);
        ClickArea();
        ClickArea(true);
        Press("CubeMappingToggle");
        // Face 0 gets the 4 by 4 texture and face 2 the blue colour, and the reload checks both.
        Press("CubeMap0Button");
        DialogAnswers.Enqueue(texture);
        Press("LoadTextureButton");
        Press("CubeMap2Button");
        Find("ColorPicker").GetComponent<ColorPickerControl>().Pick(new Color(0, 0, 1));

        Press("ObjectsTab");
        // Only the category is set, so the object that spawns is whatever the object dropdown
        // holds at that moment.
        Find("ObjectTypeDropdown").GetComponent<Dropdown>().value = 1;
        Press("SpawnObjectButton");
        At(1, 0);
        ClickArea();
        Press("EndPlacementButton");
        Find("ObjectTypeDropdown").GetComponent<Dropdown>().value = 2;
        Press("SpawnObjectButton");
        At(3, 0);
        ClickArea();
        Press("EndPlacementButton");
        Press("FreeformTab");

        DialogAnswers.Enqueue(plan);
        Press("LoadPlanButton");
        Manager.mainCam.transform.position = new Vector3(2, 30, 1);
        // The camera is moved to x 2, z 1 first, and the reload finds the start point at (2,0,1).
        Press("StartPointButton");
        Type("RoomNameField", "Test Raum 1");
        Press("RoomDetailInfoButton");
        Find("RegionDropdown").GetComponent<TMPro.TMP_Dropdown>().value = 0;

        // a cancelled dialog saves nothing
        DialogAnswers.Enqueue("");
        Press("ExportRoomButton");
        Assert.DoesNotContain(EngineLoop.Log, line => line == "entered save routine");
        DialogAnswers.Enqueue(DataDir);
        Press("ExportRoomButton");
        string file = Path.Combine(DataDir, "test raum 1.json");
        Assert.True(File.Exists(file));
        return file;
    }

    private void ImportBehindTheLicenceCheck(string path)
    {
        // The demo licence keeps the import button off; the load job is tried by calling it directly.
        Assert.False(Find("ImportRoomButton").GetComponent<Button>().interactable);
        DialogAnswers.Enqueue(path);
        Find("ImportRoomButton").GetComponent<ImportRoomButton>().OnClick();
        // The load runs over time, so 1.5 s are advanced before the caller checks the scene.
        EngineLoop.AdvanceTime(1.5f);
    }

    [Fact]
    public void ExportedRoomLoadsBackTheSameAndSavesTheSame()
    {
        string file = BuildAndExportRoom();
        RoomData saved = JsonUtility.FromJson<RoomData>(File.ReadAllText(file));
        Assert.Equal("1.6.1", saved.VersionNo);
        Assert.Equal(3, saved.FloorInfos.Count);
        Assert.Equal(2, saved.ObjectInfos.Count);

        // Two frames are stepped after Clear(true) so the removed objects are gone before the
        // import.
        Manager.Clear(true);
        EngineLoop.Step(2);
        ImportBehindTheLicenceCheck(file);
        AssertNoExceptions();

        Assert.Equal(3, Manager.floors.Count);
        Assert.Single(Manager.floors, f => f.GetComponent<Floor>().IsCeiling);
        Assert.Equal(saved.WallInfos.Count, Manager.outsideWallsOverall.Count);
        Assert.Equal("Test Raum 1", Manager.currRoomName);
        Assert.Equal("AT/W", Manager.RoomRegion.Value);
        Assert.True(Manager.startPointSphere.transform.position == new Vector3(2, 0, 1));
        Assert.Equal(Path.Combine(DataDir, "plan.png"), Manager.groundPlanPlane.GetComponent<Renderer>().sharedMaterial.mainTexture.name);

        // Both objects must share one parent wall, because Single fails if they ended up on
        // different walls.
        Wall cutWall = BoxObject.AllBoxObjects.Select(b => b.ParentWall.GetComponent<Wall>()).Distinct().Single();
        Assert.True(cutWall.GetComponent<MeshFilter>().sharedMesh.vertices.Length > 24);
        Assert.Equal(2, cutWall.GetComponentsInChildren<BoxObject>().Length);
        Material[] faces = cutWall.GetComponent<Renderer>().sharedMaterials;
        Assert.Equal(4, faces[0].mainTexture.width);
        Assert.Equal(new Color(0, 0, 1), faces[2].color);
        // the objects have their real size again, the door still stands on the floor
        Bounds window = BoxObject.AllBoxObjects.Single(b => b.SubType == SUBTYPE.WINDOW).GetComponent<Renderer>().bounds;
        Bounds door = BoxObject.AllBoxObjects.Single(b => b.SubType == SUBTYPE.DOOR).GetComponent<Renderer>().bounds;
        // Vector3 == tolerates tiny float differences, and the message shows the actual size if
        // the check fails.
        Assert.True(window.size == new Vector3(1, 1.2f, 0.3f), window.size.ToString());
        Assert.True(door.size == new Vector3(0.9f, 2, 0.3f), door.size.ToString());
        Assert.Equal(0, door.min.y, 3);

        File.Delete(file);
        DialogAnswers.Enqueue(DataDir);
        Press("ExportRoomButton");
        RoomData again = JsonUtility.FromJson<RoomData>(File.ReadAllText(file));
        // Floors are compared in order. Joining the vertex list first makes the whole key a
        // string.
        Assert.Equal(saved.FloorInfos.Select(f => string.Join(";", f.Vertices) + f.IsCeiling + f.Height + f.HexForCol),
            again.FloorInfos.Select(f => string.Join(";", f.Vertices) + f.IsCeiling + f.Height + f.HexForCol));
        // The empty string makes Pos + Scale join as text instead of adding two vectors. Walls are
        // sorted, so their order in the file does not matter.
        Assert.Equal(saved.WallInfos.Select(w => w.Pos + "" + w.Scale + w.props0.TextureB64String + w.props2.Col).OrderBy(s => s),
            again.WallInfos.Select(w => w.Pos + "" + w.Scale + w.props0.TextureB64String + w.props2.Col).OrderBy(s => s));
        Assert.Equal(saved.ObjectInfos.Select(o => o.ObjectName + o.Pos), again.ObjectInfos.Select(o => o.ObjectName + o.Pos));
        // Each object's parentID must name a wall in the new file, so the links between objects
        // and walls survive the round trip.
        Assert.All(again.ObjectInfos, o => Assert.Contains(again.WallInfos, w => w.WallID == o.parentID));
        Assert.Equal(saved.GroundPlaneSize, again.GroundPlaneSize);
    }

    [Fact]
    public void FailedLoadsKeepTheRoomAndFailuresAreShown()
    {
        Press("WallsToggle");
        Draw(0, 0, 4, 0, 4, 3);
        int walls = Manager.outsideWallsOverall.Count;
        Directory.CreateDirectory(DataDir);
        string text = Path.Combine(DataDir, "room.txt");
        // The file holds an empty JSON object but has a .txt name, and it is refused as not JSON.
        File.WriteAllText(text, "{}");

        ImportBehindTheLicenceCheck(text);
        Assert.Contains(EngineLoop.Log, line => line == "Error: Was not a JSON file! :(");
        Assert.Equal("Der Raum konnte nicht geladen werden: keine JSON-Datei.", Find("Question").GetComponent<Text>().text);
        Press("OkButton");
        ImportBehindTheLicenceCheck(Path.Combine(DataDir, "missing.json"));
        Assert.Equal("Der Raum konnte nicht geladen werden.", Find("Question").GetComponent<Text>().text);
        Assert.False(Find("LoadingScreen").activeSelf);
        // Neither failed load touched the drawn walls, and the loading screen is hidden again.
        Assert.Equal(walls, Manager.outsideWallsOverall.Count);
        Press("OkButton");

        Type("RoomNameField", "Raum");
        DialogAnswers.Enqueue(Path.Combine(DataDir, "missing", "raum.json"));
        Press("ExportRoomButton");
        // The target folder does not exist, so the write fails and the save error is shown.
        Assert.Equal("Der Raum konnte nicht gespeichert werden.", Find("Question").GetComponent<Text>().text);
        Press("OkButton");

        // a deco object whose wall is not in the file keeps its place, the rest loads on
        string deco = Path.Combine(DataDir, "deco.json");
        File.WriteAllText(deco, "{\"VersionNo\":\"1.6.1\",\"NumberOfObjects\":2,\"ObjectInfos\":["
            + "{\"ObjectName\":\"Bild 80x60\",\"parentID\":7,\"HexForCol\":\"FFFFFFFF\",\"Pos\":{\"x\":1,\"y\":1,\"z\":0}},"
            + "{\"ObjectName\":\"Bild 80x60\",\"parentID\":-1,\"HexForCol\":\"FFFFFFFF\",\"Pos\":{\"x\":2,\"y\":1,\"z\":0}}]}");
        ImportBehindTheLicenceCheck(deco);
        AssertNoExceptions();
        // parentID 7 names no wall in this file and −1 names none at all, yet both pictures load.
        Assert.Equal(2, BoxObject.AllBoxObjects.Count);
        Assert.False(Find("LoadingScreen").activeSelf);
    }
}
