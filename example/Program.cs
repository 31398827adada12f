using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: registers the scenes, loads the Editor scene, then reads one command a line
/// from standard input and runs one frame after each, until the input ends or the program quits.
/// </summary>
public class Program
{
    private readonly TextWriter output;

    public Program(TextWriter output)
    {
        this.output = output;
    }

    public static void Main()
    {
        RegisterScenes();
        Player.LoadFirstScene("Editor");
        // The first frame is shown before any input is read.
        Player.RunFrame();

        Program program = new Program(Console.Out);
        string line;
        while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
        {
            program.Execute(line);
        }
    }

    public static void RegisterScenes()
    {
        Player.RegisterScene("Editor", EditorScene.Build);
        Player.RegisterScene("Aquarium", SimulationScenes.BuildAquarium);
        Player.RegisterScene("Terrain", SimulationScenes.BuildTerrain);
    }

    /// <summary>
    /// Runs one command: frames N, click NAME, type NAME TEXT, choose NAME OPTION, slide NAME VALUE,
    /// key KEY, hold KEY N, mouse X Y, mouse NAME, press 0|1|KEY, release 0|1|KEY, scroll DY, screen, quit.
    /// </summary>
    public void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            Run(words[0], words.Length > 1 ? words[1].Trim() : string.Empty);
        }
        catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is IndexOutOfRangeException)
        {
            output.WriteLine("Cannot do '" + line.Trim() + "': " + exception.Message);
            Player.RunFrame();
        }
    }

    /// <summary>
    /// The rest of the line is one name for click, key and mouse; NAME and the rest for type and
    /// choose; all but the last word for hold and slide.
    /// </summary>
    private void Run(string command, string rest)
    {
        string[] arguments = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        int lastSpace = rest.LastIndexOf(' ');
        switch (command)
        {
            case "frames":
                for (int i = int.Parse(arguments[0]); i > 0; i--)
                {
                    Player.RunFrame();
                }
                break;
            case "click":
                Selectable clicked = Find<Selectable>(rest, selectable => selectable is IPointerClickHandler);
                Player.RunFrame(() => Click(clicked));
                break;
            case "type":
                InputField field = Find<InputField>(arguments[0]);
                string text = arguments.Length > 1 ? arguments[1] : string.Empty;
                Player.RunFrame(() =>
                {
                    field.text = text;
                    field.onEndEdit.Invoke(field.text);
                });
                break;
            case "choose":
                Dropdown dropdown = Find<Dropdown>(arguments[0]);
                int option = dropdown.options.FindIndex(data => data.text == arguments[1]);
                if (option < 0)
                {
                    throw new ArgumentException(arguments[0] + " has no option " + arguments[1]);
                }
                Player.RunFrame(() => dropdown.value = option);
                break;
            case "key":
                Player.SetKey(rest, true);
                Player.RunFrame();
                Player.SetKey(rest, false);
                Player.RunFrame();
                break;
            case "hold":
                string held = rest.Substring(0, lastSpace);
                Player.SetKey(held, true);
                for (int i = int.Parse(rest.Substring(lastSpace + 1)); i > 0; i--)
                {
                    Player.RunFrame();
                }
                Player.SetKey(held, false);
                Player.RunFrame();
                break;
            case "slide":
                Slider slider = Find<Slider>(rest.Substring(0, lastSpace));
                float value = Number(rest.Substring(lastSpace + 1));
                Player.RunFrame(() => slider.value = value);
                break;
            case "mouse":
                string[] point = rest.Split(' ');
                if (point.Length == 2 && point.All(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
                {
                    Player.SetMousePosition(new Vector2(Number(point[0]), Number(point[1])));
                }
                else
                {
                    Player.SetMousePosition(Player.ScreenRect(Find<RectTransform>(rest)).center);
                }
                Player.RunFrame();
                break;
            case "press":
            case "release":
                // 0 and 1 are the mouse buttons; anything else names a key, held from press to release.
                if (int.TryParse(rest, out int button))
                {
                    Player.SetMouseButton(button, command == "press");
                }
                else
                {
                    Player.SetKey(rest, command == "press");
                }
                Player.RunFrame();
                break;
            case "scroll":
                Player.Scroll(new Vector2(0, Number(arguments[0])));
                Player.RunFrame();
                break;
            case "screen":
                PrintScreen();
                Player.RunFrame();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                output.WriteLine("Unknown command: " + command);
                Player.RunFrame();
                break;
        }
    }

    /// <summary>
    /// As the engine clicks: the object becomes the selection, then it handles the click.
    /// </summary>
    private static void Click(Selectable selectable)
    {
        EventSystem.current?.SetSelectedGameObject(selectable.gameObject);
        ((IPointerClickHandler)selectable).OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>
    /// The active object holding a T whose name, or the text it shows itself (a list item's label), is
    /// NAME; NAME#2 is the second of them in hierarchy order.
    /// </summary>
    private static T Find<T>(string name, Func<T, bool> fits = null)
    {
        string[] parts = name.Split('#');
        int wanted = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        foreach (GameObject gameObject in Player.HierarchyOrder())
        {
            T component = gameObject.GetComponent<T>();
            Text label = gameObject.GetComponent<Text>();
            bool named = gameObject.name == parts[0] || (label != null && label.text == parts[0]);
            if (named && gameObject.activeInHierarchy && component != null && (fits == null || fits(component)) && --wanted == 0)
            {
                return component;
            }
        }
        throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// For every enabled canvas its active texts, input fields, toggles, dropdowns and sliders, in
    /// hierarchy order, and the selected object; during a simulation the camera's position and, for
    /// each mode and colour, what was drawn and the box that holds it.
    /// </summary>
    private void PrintScreen()
    {
        List<GameObject> hierarchy = Player.HierarchyOrder();
        HashSet<Graphic> placeholders = new HashSet<Graphic>(hierarchy.Select(o => o.GetComponent<InputField>()).Where(f => f != null).Select(f => f.placeholder));
        foreach (GameObject gameObject in hierarchy)
        {
            Canvas canvas = gameObject.GetComponent<Canvas>();
            if (canvas != null && canvas.isActiveAndEnabled)
            {
                output.WriteLine("== " + gameObject.name);
            }
            if (!gameObject.activeInHierarchy || !OnEnabledCanvas(gameObject.transform))
            {
                continue;
            }
            string shown = Shown(gameObject, placeholders);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
            {
                shown += " (selected)";
            }
            if (shown.Length > 0)
            {
                output.WriteLine(new string(' ', 2 * Depth(gameObject.transform)) + gameObject.name + ":" + shown);
            }
        }

        if (SwarmManager.Instance != null && Camera.main != null)
        {
            output.WriteLine("Camera: " + Camera.main.transform.position);
            foreach (IGrouping<int, GLBatch> mode in Player.LastFrameDrawn.GroupBy(batch => batch.Mode).OrderBy(group => group.Key))
            {
                foreach (IGrouping<string, GLBatch> colour in mode.GroupBy(batch => batch.Color.ToString()))
                {
                    Vector3 min = colour.Select(batch => batch.Min).Aggregate(Vector3.Min);
                    Vector3 max = colour.Select(batch => batch.Max).Aggregate(Vector3.Max);
                    output.WriteLine("Drawn " + ModeName(mode.Key) + ": " + colour.Count() + " x " + colour.Key + ", " + colour.Sum(batch => batch.VertexCount) + " vertices within " + min + " .. " + max);
                }
            }
        }
    }

    private static string Shown(GameObject gameObject, HashSet<Graphic> placeholders)
    {
        string shown = string.Empty;
        Text text = gameObject.GetComponent<Text>();
        if (text != null && text.enabled && !placeholders.Contains(text))
        {
            shown += " \"" + text.text.Replace("\r\n", " | ") + "\"";
        }
        InputField field = gameObject.GetComponent<InputField>();
        if (field != null)
        {
            shown += field.text.Length > 0 ? " " + field.text : " [" + field.placeholder.GetComponent<Text>().text + "]";
        }
        Toggle toggle = gameObject.GetComponent<Toggle>();
        if (toggle != null)
        {
            shown += toggle.isOn ? " (on)" : " (off)";
        }
        Dropdown dropdown = gameObject.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            string chosen = dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : string.Empty;
            shown += " <" + chosen + "> of {" + string.Join(", ", dropdown.options.Select(data => data.text)) + "}";
        }
        Slider slider = gameObject.GetComponent<Slider>();
        if (slider != null)
        {
            shown += " " + slider.value.ToString(CultureInfo.InvariantCulture) + " in [" + slider.minValue.ToString(CultureInfo.InvariantCulture) + ", " + slider.maxValue.ToString(CultureInfo.InvariantCulture) + "]";
        }
        return shown;
    }

    private static bool OnEnabledCanvas(Transform transform)
    {
        for (Transform ancestor = transform; ancestor != null; ancestor = ancestor.parent)
        {
            Canvas canvas = ancestor.GetComponent<Canvas>();
            if (canvas != null)
            {
                return canvas.enabled;
            }
        }
        return false;
    }

    private static int Depth(Transform transform)
    {
        return transform.parent == null ? 0 : Depth(transform.parent) + 1;
    }

    private static string ModeName(int mode)
    {
        return mode == GL.LINES ? "lines" : mode == GL.TRIANGLES ? "triangles" : mode == GL.QUADS ? "quads" : "mode " + mode;
    }
}
