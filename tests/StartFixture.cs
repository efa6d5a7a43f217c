/*
 * Gives every test a fresh start scene, a data folder of its own and a queue of answers for the
 * file dialog. Its helpers act as pointer and keyboard input, and each one steps the engine so the
 * scene reacts before the next line runs. Parallel runs are turned off because the manager, the
 * log and the dialog hook are static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Box;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the start and drives the engine stand-in's input as the host does.
/// </summary>
public abstract class StartFixture : IDisposable
{
    /// <summary>
    /// A new GUID for every test instance keeps each test's files apart, and Dispose deletes the
    /// folder.
    /// </summary>
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "box-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly Queue<string> DialogAnswers = new Queue<string>();

    protected StartFixture()
    {
        Application.persistentDataPath = DataDir;
        // When the queue is empty, the dialog answers null.
        FileDialogs.FileDialog.ReadAnswer = () => DialogAnswers.Count > 0 ? DialogAnswers.Dequeue() : null;
        EngineLoop.Log.Clear();
        MainInterfaceScene.Load();
        // Two frames are stepped after loading, as after every input.
        EngineLoop.Step(2);
    }

    protected static ManagerClass Manager => ManagerClass.Instance;

    protected static GameObject Find(string name)
    {
        List<Transform> all = SceneManager.GetActiveScene().GetRootGameObjects()
            .SelectMany(root => root.GetComponentsInChildren<Transform>(true)).Where(t => t.name == name).ToList();
        // Inactive objects are searched too, and an active match wins. First throws when no object
        // has the name.
        return (all.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? all.First()).gameObject;
    }

    protected static void Press(string name)
    {
        PointerInput.Click(Find(name));
        EngineLoop.Step(2);
    }

    protected static void Type(string name, string text)
    {
        InputField field = Find(name).GetComponent<InputField>();
        PointerInput.Click(field.gameObject);
        field.text = text;
        // Deactivating the field ends the edit, so the new text is committed before the frames
        // run.
        field.DeactivateInputField();
        EngineLoop.Step(2);
    }

    protected static void At(float x, float z)
    {
        // Turns a ground point (y 0) into screen coordinates of the main camera.
        PointerInput.Move(Manager.mainCam.WorldToScreenPoint(new Vector3(x, 0, z)));
        EngineLoop.Step(2);
    }

    protected static void ClickArea(bool right = false)
    {
        PointerInput.Click(Find("RegTarget"), right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left);
        EngineLoop.Step(2);
    }

    /// <summary>
    /// Build mode on, a click on every corner, a right click to end the shape.
    /// </summary>
    protected static void Draw(params float[] xz)
    {
        if (!Manager.buildModeOn)
        {
            Press("BuildToggle");
        }
        At(xz[0], xz[1]);
        PointerInput.Enter(Find("RegTarget"));
        // Each x, z pair is a corner clicked in order, and repeating the first pair closes the
        // shape.
        for (int i = 0; i < xz.Length; i += 2)
        {
            At(xz[i], xz[i + 1]);
            ClickArea();
        }
        ClickArea(true);
        // This press switches build mode back off.
        Press("BuildToggle");
    }

    protected static void AssertNoExceptions()
    {
        Assert.DoesNotContain(EngineLoop.Log, line => line.StartsWith("Exception"));
    }

    protected static byte[] Png(int width, int height)
    {
        // A blank texture of the given size is encoded as valid PNG bytes.
        return new Texture2D(width, height).EncodeToPNG();
    }

    public void Dispose()
    {
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}
