/*
 * Changes a wall's look through its detail window and reads back both the renderer's materials and
 * the wall's stored face properties. It covers colour and opacity on one cube-mapped face,
 * loading, switching and clearing a texture, and how a load is refused when nothing is selected or
 * the file is no image.
 */
using System.IO;
using System.Linq;
using Box;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;
using Xunit;

public class LookTests : StartFixture
{
    /// <summary>
    /// The left click selects the wall under (2,0), and the right click opens the detail window
    /// that the following presses act on.
    /// </summary>
    private Wall SelectFirstWallWithDetailWindow()
    {
        Press("WallsToggle");
        Draw(0, 0, 4, 0, 4, 3);
        At(2, 0);
        ClickArea();
        ClickArea(true);
        Assert.True(Find("DetailSettings").activeInHierarchy);
        return Manager.outsideWallsOverall[0].GetComponent<Wall>();
    }

    [Fact]
    public void ColourAndOpacityWithCubeMappingChangeOnlyTheChosenFace()
    {
        Wall wall = SelectFirstWallWithDetailWindow();
        Press("CubeMappingToggle");
        Press("CubeMap2Button");
        Find("ColorPicker").GetComponent<ColorPickerControl>().Pick(new Color(1, 0, 0));
        Find("OpacitySlider").GetComponent<Slider>().value = 0.5f;
        // A frame is stepped here because the colour and slider values were set directly rather
        // than through the Press helper, which steps on its own.
        EngineLoop.Step();

        Material[] materials = wall.GetComponent<Renderer>().sharedMaterials;
        Assert.Equal(new Color(1, 0, 0, 0.5f), materials[2].color);
        // Render queue 3000 is Unity's transparent queue and 2000 its geometry queue, so only the
        // half-opaque face moved to transparent drawing.
        Assert.Equal(3000, materials[2].renderQueue);
        Assert.Equal(2000, materials[0].renderQueue);
        Assert.NotEqual(new Color(1, 0, 0, 0.5f), materials[5].color);
        // Face 2 is stored in propsFront, so its alpha is 0.5 while propsBack keeps 1.
        Assert.Equal(0.5f, wall.propsFront.Col.a);
        Assert.Equal(1, wall.propsBack.Col.a);
    }

    [Fact]
    public void TextureLoadsOntoTheWallWithItsBytesAndClears()
    {
        Wall wall = SelectFirstWallWithDetailWindow();
        Directory.CreateDirectory(DataDir);
        string png = Path.Combine(DataDir, "box-test-texture.png");
        File.WriteAllBytes(png, Png(8, 4));
        DialogAnswers.Enqueue(png);
        Press("LoadTextureButton");

        Texture texture = wall.GetComponent<Renderer>().sharedMaterials[0].mainTexture;
        Assert.Equal("box-test-texture.png", texture.name);
        Assert.Equal(8, texture.width);
        // Without cube mapping the texture lands on face 0, is kept as a Base64 string in
        // propsBack, and is copied into the texture directory.
        Assert.False(string.IsNullOrEmpty(wall.propsBack.TextureB64String));
        Assert.True(File.Exists(Path.Combine(Manager.TextureManager.TextureDirectory, "box-test-texture.png")));

        Find("TextureModeSoloToggle").GetComponent<Toggle>().isOn = false;
        Find("GlasMaterialToggle").GetComponent<Toggle>().isOn = true;
        // Turning solo mode off and glass on swaps the face's material for one whose name starts
        // with "Glas", with its texture set to repeat.
        Material glass = wall.GetComponent<Renderer>().sharedMaterials[0];
        Assert.StartsWith("Glas", glass.name);
        Assert.Equal(TextureWrapMode.Repeat, glass.mainTexture.wrapMode);

        Press("ClearTextureButton");
        Assert.Null(wall.GetComponent<Renderer>().sharedMaterials[0].mainTexture);
        Assert.True(string.IsNullOrEmpty(wall.propsBack.TextureB64String));
    }

    [Fact]
    public void NotAnImageOrNothingSelectedChangesNothing()
    {
        Draw(0, 0, 4, 0, 4, 3);
        Directory.CreateDirectory(DataDir);
        string text = Path.Combine(DataDir, "box-test-not-an-image.png");
        File.WriteAllText(text, "no image");
        Manager.LoadTexture(text);
        // With no selection the load stops and logs a line. The fixture clears the log for every
        // test, so lines from earlier tests cannot match.
        Assert.Contains(EngineLoop.Log, line => line.Contains("nichts ausgewählt"));

        ManagerClass.selectedItem = Manager.floors[0];
        Manager.LoadTexture(text);
        Assert.Contains(EngineLoop.Log, line => line.Contains("ist kein Bild"));
        Assert.Null(Manager.floors[0].GetComponent<Floor>().Texture);
    }
}
