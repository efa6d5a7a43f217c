// The host program (stand-in for the Unity player): loads the start, runs the frame loop and turns typed
// lines (stdin, so a file can be piped) into input. File dialogs read their answer from the next line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Box;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

public static class Program
{
    private const string Help = @"Commands (names are GameObject names, e.g. BuildToggle, ExportRoomButton):
  press <name>              click a button (or any element)
  toggle <name>             click a toggle
  type <name> <text>        type into an input field and end the edit (empty text: type <name>)
  choose <name> <option>    choose an option of a dropdown by its text
  slide <name> <value>      move a slider
  color <name> <RRGGBB[AA]> pick a colour in a colour picker
  mouse <x> <y>             move the mouse to a screen pixel (1920 x 1080)
  at <x> <z>                move the mouse over a world point on the floor (y = 0)
  enter                     the pointer enters the drawing area
  click [left|right]        click on the drawing area
  key <KeyCode>             press and release a key (Delete, Escape, W, ...)
  hold <KeyCode> / release <KeyCode>
  frames <n> / seconds <s>  run frames or game time
  print [name]              print the scene (or one object's subtree), selection, dialog, scenes
  log [n]                   the last n log lines
  help / quit";

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        MainInterfaceScene.Load();
        EngineLoop.Step(2);
        Console.WriteLine("Started " + SceneManager.GetActiveScene().name + " " + Application.version + ". Type help for the commands.");
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            try
            {
                Console.WriteLine(Run(line.Trim()));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
        Console.WriteLine(EngineLoop.QuitRequested ? "Application quit." : "Host ended.");
    }

    public static string Run(string line)
    {
        string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || line.StartsWith("#"))
        {
            return "";
        }
        string arg = parts.Length > 1 ? parts[1] : "";
        string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "help":
                return Help;
            case "press":
            case "toggle":
                PointerInput.Click(Find(arg));
                break;
            case "type":
            {
                string name = args.Length > 0 ? args[0] : "";
                string text = arg.Length > name.Length ? arg.Substring(name.Length + 1) : "";
                InputField field = Find(name).GetComponent<InputField>();
                PointerInput.Click(field.gameObject);
                field.text = text;
                field.DeactivateInputField();
                break;
            }
            case "choose":
            {
                GameObject obj = Find(args[0]);
                string option = arg.Substring(args[0].Length + 1);
                Dropdown dropdown = obj.GetComponent<Dropdown>();
                if (dropdown != null)
                {
                    dropdown.value = dropdown.options.FindIndex(o => o.text == option);
                }
                else
                {
                    TMP_Dropdown tmp = obj.GetComponent<TMP_Dropdown>();
                    tmp.value = tmp.options.FindIndex(o => o.text == option);
                }
                break;
            }
            case "slide":
                Find(args[0]).GetComponent<Slider>().value = float.Parse(args[1], CultureInfo.InvariantCulture);
                break;
            case "color":
            {
                ColorPickerControl picker = Find(args[0]).GetComponent<ColorPickerControl>();
                if (picker.gameObject.activeInHierarchy)
                {
                    picker.Pick(HexColorConverter.HexToColor(args[1]));
                }
                break;
            }
            case "mouse":
                PointerInput.Move(new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture)));
                break;
            case "at":
            {
                Vector3 world = new Vector3(float.Parse(args[0], CultureInfo.InvariantCulture), 0, float.Parse(args[1], CultureInfo.InvariantCulture));
                PointerInput.Move(ManagerClass.Instance.mainCam.WorldToScreenPoint(world));
                break;
            }
            case "enter":
                PointerInput.Enter(Find("RegTarget"));
                break;
            case "click":
                PointerInput.Click(Find("RegTarget"), arg == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left);
                break;
            case "key":
            {
                KeyCode key = Enum.Parse<KeyCode>(arg, true);
                EngineLoop.PressKey(key);
                EngineLoop.Step();
                EngineLoop.ReleaseKey(key);
                break;
            }
            case "hold":
                EngineLoop.PressKey(Enum.Parse<KeyCode>(arg, true));
                break;
            case "release":
                EngineLoop.ReleaseKey(Enum.Parse<KeyCode>(arg, true));
                break;
            case "frames":
                EngineLoop.Step(int.Parse(arg));
                return "";
            case "seconds":
                EngineLoop.AdvanceTime(float.Parse(arg, CultureInfo.InvariantCulture));
                return "";
            case "print":
                return arg.Length > 0 ? Describe(Find(arg).transform, "") : PrintScene();
            case "log":
                return string.Join("\n", EngineLoop.Log.Skip(Math.Max(0, EngineLoop.Log.Count - (arg.Length > 0 ? int.Parse(arg) : 10))));
            default:
                return "unknown command, type help";
        }
        // Let the frame loop see the input (Update, coroutines, end of frame).
        EngineLoop.Step(2);
        return "ok";
    }

    /// <summary>
    /// An object of the loaded scene by name, active ones first.
    /// </summary>
    public static GameObject Find(string name)
    {
        List<Transform> all = SceneManager.GetActiveScene().GetRootGameObjects()
            .SelectMany(root => root.GetComponentsInChildren<Transform>(true)).Where(t => t.name == name).ToList();
        if (all.Count == 0)
        {
            throw new ArgumentException("no object named " + name);
        }
        // Unlike Unity's GameObject.Find, which returns only active objects, this also finds
        // inactive ones and falls back to the first inactive match when no object of that name is
        // active.
        return (all.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? all[0]).gameObject;
    }

    public static string PrintScene()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Where(r => r.name != "Canvas" && r.name != "Prefabs"))
        {
            text.Append(Describe(root.transform, ""));
        }
        GameObject selected = ManagerClass.selectedItem;
        text.AppendLine("selected: " + (selected != null ? selected.name : "none") + ", mode " + ManagerClass.state
                        + ", build " + ManagerClass.Instance.buildModeOn + ", room '" + ManagerClass.Instance.currRoomName
                        + "', region '" + ManagerClass.Instance.RoomRegion.Value + "'");
        GameObject dialog = Find("UserCheckDialog");
        text.AppendLine("dialog: " + (dialog.activeSelf ? dialog.GetComponentInChildren<Text>(true).text : "closed"));
        text.AppendLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
        text.AppendLine("(print Canvas shows the interface)");
        return text.ToString();
    }

    private static string Describe(Transform t, string indent)
    {
        StringBuilder text = new StringBuilder();
        text.Append(indent + t.name + (t.gameObject.activeSelf ? "" : " [inactive]")
                    + " pos " + t.position + " rot " + t.eulerAngles + " scale " + t.localScale);
        Selectable selectable = t.GetComponent<Selectable>();
        if (selectable != null)
        {
            text.Append(selectable.interactable ? "" : " [not interactable]");
        }
        Toggle toggle = t.GetComponent<Toggle>();
        text.Append(toggle != null ? " isOn " + toggle.isOn : "");
        Slider slider = t.GetComponent<Slider>();
        text.Append(slider != null ? " value " + slider.value : "");
        Dropdown dropdown = t.GetComponent<Dropdown>();
        text.Append(dropdown != null && dropdown.options.Count > 0 ? " option '" + dropdown.options[dropdown.value].text + "'" : "");
        TMP_Dropdown tmp = t.GetComponent<TMP_Dropdown>();
        text.Append(tmp != null && tmp.options.Count > 0 ? " option '" + tmp.options[tmp.value].text + "'" : "");
        InputField field = t.GetComponent<InputField>();
        text.Append(field != null ? " text '" + field.text + "'" : "");
        Text label = t.GetComponent<Text>();
        text.Append(label != null ? " '" + label.text + "'" : "");
        Camera cam = t.GetComponent<Camera>();
        text.Append(cam != null ? " camera " + t.tag + (cam.orthographic ? " orthographic size " + cam.orthographicSize : " perspective") : "");
        Item item = t.GetComponent<Item>();
        text.Append(item != null ? " id " + item.ItemID + " " + item.GetType().Name : "");
        text.Append(ManagerClass.selectedItem == t.gameObject ? " [selected]" : "");
        text.AppendLine();
        Renderer rend = t.GetComponent<Renderer>();
        if (rend != null)
        {
            MeshFilter filter = t.GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
            {
                text.AppendLine(indent + "  mesh " + filter.sharedMesh.vertices.Length + " vertices, " + filter.sharedMesh.triangles.Length / 3 + " triangles, bounds " + rend.bounds.size);
            }
            Material[] materials = rend.sharedMaterials;
            for (int i = 0; i < materials.Length; i++)
            {
                Material m = materials[i];
                text.AppendLine(indent + "  material " + i + " " + m.name + " color " + HexColorConverter.ColorToHex(m.color) + " queue " + m.renderQueue
                                + (m.GetFloat("_OutlineWidth") > 0 ? " outline " + HexColorConverter.ColorToHex(m.GetColor("_OutlineColor")) : "")
                                + (m.mainTexture != null ? " texture " + m.mainTexture.name + " " + m.mainTexture.width + "x" + m.mainTexture.height
                                   + " " + m.mainTexture.wrapMode + " scale " + m.mainTextureScale + " offset " + m.mainTextureOffset + " rotation " + m.GetFloat("_Rotation") : ""));
            }
        }
        foreach (Transform child in t)
        {
            text.Append(Describe(child, indent + "  "));
        }
        return text.ToString();
    }
}
