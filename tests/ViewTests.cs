/*
 * Checks loading, hiding and refusing the ground plan image, how the iso view shows floors and the
 * ceiling, and how the room name turns the export button on and off.
 */
using System.IO;
using Box;
using UnityEngine;
using Xunit;

public class ViewTests : StartFixture
{
    [Fact]
    public void PlanLoadsAtItsAspectAndATooLargeOneIsRefused()
    {
        string plan = Path.Combine(DataDir, "plan.png");
        string big = Path.Combine(DataDir, "big.png");
        Directory.CreateDirectory(DataDir);
        File.WriteAllBytes(plan, Png(400, 200));
        // A width of 8001 pixels is one over the 8000 limit that the refusal message names.
        File.WriteAllBytes(big, Png(8001, 1));

        DialogAnswers.Enqueue(plan);
        Press("LoadPlanButton");
        GameObject groundPlan = Manager.groundPlanPlane;
        Assert.Equal(plan, groundPlan.GetComponent<Renderer>().sharedMaterial.mainTexture.name);
        // A 400 by 200 image gives a plane twice as wide as it is deep: 400 / 200 = 2.
        Assert.Equal(2, groundPlan.transform.localScale.x / groundPlan.transform.localScale.z, 3);
        Press("HideGroundPlanButton");
        Assert.False(groundPlan.activeSelf);
        Press("HideGroundPlanButton");
        Assert.True(groundPlan.activeSelf);

        DialogAnswers.Enqueue(big);
        Press("LoadPlanButton");
        Assert.True(Find("UserCheckDialog").activeSelf);
        Assert.Contains("8000 x 8000", Find("Question").GetComponent<UnityEngine.UI.Text>().text);
        // The refused image leaves the old plane in place, and a missing file gives null.
        Assert.Same(groundPlan, Manager.groundPlanPlane);
        Assert.Null(Manager.LoadGroundPlanLocally(Path.Combine(DataDir, "missing.png")));
    }

    [Fact]
    public void IsoViewShowsOpaqueFloorsAndCeilingsAndLeavingRestores()
    {
        Press("CeilingToggle");
        Draw(0, 0, 4, 0, 4, 3);
        Renderer floor = Manager.floors[0].GetComponent<Renderer>();
        GameObject ceiling = Manager.floors[1];
        Assert.True(ceiling.GetComponent<Floor>().IsCeiling);
        Assert.Equal(2.51f, ceiling.transform.position.y, 3);
        Assert.Equal(0.5f, floor.sharedMaterial.color.a);

        Press("ViewChange3DButton");
        // In the iso view floors become opaque and the ceiling shows. Leaving it restores alpha
        // 0.5 and hides the ceiling again.
        Assert.Equal(1, floor.sharedMaterial.color.a);
        Assert.True(ceiling.activeInHierarchy);
        Press("ViewChange3DButton");
        Assert.Equal(0.5f, floor.sharedMaterial.color.a);
        Assert.False(ceiling.activeInHierarchy);

        // This toggle hides everything but the ceiling, the floor included.
        Press("EverythingButCeilingVisibilityToggle");
        Assert.False(floor.gameObject.activeSelf);
        Press("EverythingButCeilingVisibilityToggle");
        Assert.True(floor.gameObject.activeSelf);
    }

    [Fact]
    public void RoomNameEnablesTheExportButton()
    {
        Type("RoomNameField", "Test Raum 1");
        Assert.True(Find("ExportRoomButton").GetComponent<UnityEngine.UI.Button>().interactable);
        // Emptying the name turns the button off again.
        Type("RoomNameField", "");
        Assert.False(Find("ExportRoomButton").GetComponent<UnityEngine.UI.Button>().interactable);
    }
}
