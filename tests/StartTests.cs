/*
 * Checks the state at start and the main interface. It covers the demo licence, switching tabs,
 * the iso camera, zoom, keyboard panning after focus leaves a control, the quit dialog, the region
 * list's mapping between names and codes in both directions, and the exceptions that the contract
 * helpers wrap.
 */
using System;
using Box;
using Plugins.GalreVik.Util.CodeContracts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : StartFixture
{
    [Fact]
    public void StartsAsDemoBehindTheLicenceCheck()
    {
        Assert.False(Find("ImportRoomButton").GetComponent<Button>().interactable);
        Assert.True(Find("DemoStuff").activeSelf);
        Assert.Contains(EngineLoop.Log, line => line.Contains("Licence not activated"));
        AssertNoExceptions();
    }

    [Fact]
    public void TabsIsoViewZoomPanningAndQuitDialog()
    {
        Press("ObjectsTab");
        Assert.Equal(MODE.OBJECTS, ManagerClass.state);
        Assert.True(Find("ObjectsPanel").activeSelf);
        Press("FreeformTab");
        Assert.Equal(MODE.FREEFORM, ManagerClass.state);
        Assert.False(Find("ObjectsPanel").activeSelf);

        Press("ViewChange3DButton");
        // The 3D button makes the iso camera the main camera, and a second press goes back to
        // mainCam.
        Assert.Same(Find("IsoCamera").GetComponent<Camera>(), Camera.main);
        Press("ViewChange3DButton");
        Assert.Same(Manager.mainCam, Camera.main);

        Press("ZoomOutButton");
        // One zoom-out step leaves an orthographic size of 11.
        Assert.Equal(11, Manager.mainCam.orthographicSize);

        // panning needs the pointer off the pressed button, which then loses the focus
        UnityEngine.EventSystems.PointerInput.Enter(Find("RegTarget"));
        // Holding D for one simulated second moves the camera along +x.
        EngineLoop.PressKey(KeyCode.D);
        EngineLoop.AdvanceTime(1);
        EngineLoop.ReleaseKey(KeyCode.D);
        Assert.True(Manager.mainCam.transform.position.x > 4);
        // a chosen dropdown loses the focus as the pointer enters the drawing area, too
        Press("RoomDetailInfoButton");
        Press("RegionDropdown");
        UnityEngine.EventSystems.PointerInput.Enter(Find("RegTarget"));
        // Once the open dropdown has lost focus, W moves the camera along +z in the same way.
        EngineLoop.PressKey(KeyCode.W);
        EngineLoop.AdvanceTime(1);
        EngineLoop.ReleaseKey(KeyCode.W);
        Assert.True(Manager.mainCam.transform.position.z > 4);

        Press("QuitButton");
        Press("NoButton");
        // No leaves the quit request unset, and only Yes sets it.
        Assert.False(EngineLoop.QuitRequested);
        Press("QuitButton");
        Press("YesButton");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void RegionDropdownGivesCodesAndALoadedCodeSelectsItsRegion()
    {
        Press("RoomDetailInfoButton");
        TMP_Dropdown regions = Find("RegionDropdown").GetComponent<TMP_Dropdown>();
        regions.value = regions.options.FindIndex(o => o.text == "DE / BAYERN");
        // Choosing a shown name stores its code, here "DE/BA".
        Assert.Equal("DE/BA", Manager.RoomRegion.Value);

        // Forcing a notify with a code selects the matching entry, as a loaded room does.
        Manager.RoomRegion.SetValueAndForceNotify("DE/MV");
        Assert.Equal("DE / MECKLENBURG-VORPOMMERN", regions.options[regions.value].text);
        Assert.Equal("DE/MV", Manager.RoomRegion.Value);
        regions.value = regions.options.FindIndex(o => o.text == "DE / SACHSEN");
        Assert.Equal("DE / SACHSEN", regions.options[regions.value].text);
        // Even after a pick by hand, a forced code still moves the selection, here from SACHSEN to
        // SACHSEN-ANHALT.
        Manager.RoomRegion.SetValueAndForceNotify("DE/SAAN");
        Assert.Equal("DE / SACHSEN-ANHALT", regions.options[regions.value].text);
    }

    [Fact]
    public void ContractFailuresCarryTheRequestedException()
    {
        // A failed Requires wraps an ArgumentNullException, and a failed Ensures wraps an
        // InvalidOperationException.
        var requires = Assert.Throws<Contract.ContractViolatedException>(() => Contract.Requires.Always.NotNull((object)null));
        Assert.IsType<ArgumentNullException>(requires.InnerException);
        var ensures = Assert.Throws<Contract.ContractViolatedException>(() => Contract.Ensures.Always.True(false));
        Assert.IsType<InvalidOperationException>(ensures.InnerException);
        // A non-null value passes, and a throw here would fail the test.
        Contract.Requires.Always.NotNull(new object());
    }
}
