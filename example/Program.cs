// The start: does the engine's part and no more. It builds in code, from the app's real
// components and wired as the editor would, the scenes and prefabs that Unity keeps as assets;
// then it runs frames, reads one command a line and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene builders are closures over the prefabs made in start. screen() gives the numbering
/// that show prints and run parses, so a number names the same object only while nothing has been
/// created or destroyed since the list was taken.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TaskTree"));
        Console.Write(show());
        string line;
        // The quit flag is tested before each read, so after the Exit button's frame the loop ends
        // without waiting for another line. End of input, where ReadLine gives null, also ends it.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(run(line));
        }
    }

    // Sets the data folder, builds the scenes and prefabs, and opens scene 0.
    public static void start(string folder)
    {
        // Invariant culture makes float.Parse in run and the number formats in show use a point,
        // so "zoom 0.5" means a half on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Created before anything can write under persistentDataPath, such as the PlayerPrefs
        // file. An existing folder is left as it is.
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;

        // A prefab recipe: each Instantiate runs this lambda again, so each copy's Delete listener
        // is bound to that copy's own RemoveTree.
        GameObject treeItem = new GameObject("Tree", () =>
        {
            GameObject item = make("Tree", null);
            item.AddComponent<treeData>();
            item.AddComponent<Button>();
            item.AddComponent<treeOnClick>();
            make("Label", item.transform).AddComponent<Text>();
            Button delete = button("Delete", item.transform);
            delete.onClick.AddListener(delete.gameObject.AddComponent<RemoveTree>().removeTree);
            return item;
        });
        GameObject line = new GameObject("Line", () =>
        {
            GameObject l = make("Line", null);
            l.AddComponent<Image>();
            l.AddComponent<LineBetweenObjects>();
            return l;
        });
        // Registered under this path so that Resources.Load<GameObject>("Prefabs/Task") finds it.
        // Copies are non-root tasks, with a Remove button and a tree dragger.
        Resources.prefabs["Prefabs/Task"] = new GameObject("Task", () => task(null, false).gameObject);

        SceneManager.scenes[0] = () =>
        {
            make("Trees", null).AddComponent<TreeManager>().treeItem = treeItem;
            InputField input = field("Name", null);
            nameNewTree namer = input.gameObject.AddComponent<nameNewTree>();
            namer.input = input;
            namer.continueButton = button("Continue", null);
            // The listener hands over the field's Text component. The stub's text setter has
            // already copied the typed value into it.
            namer.continueButton.onClick.AddListener(() => namer.openNewTree(input.textComponent));
            Button exit = button("Exit", null);
            exit.onClick.AddListener(exit.gameObject.AddComponent<exitScript>().Exit);
        };
        SceneManager.scenes[1] = () =>
        {
            GameObject camera = make("Main Camera", null, "MainCamera");
            camera.transform.position = new Vector3(0, 0, -10);
            // On the 600-pixel-high screen this gives 2 * 300 / 600 = 1 world unit per pixel. So
            // screen (400, 300) is the camera's own x and y, and screen (500, 200) is world (100,
            // -100) while the camera sits at the origin.
            camera.AddComponent<Camera>().orthographicSize = 300;
            camera.AddComponent<CameraMovement>().pcInput = true;
            Transform canvas = make("Canvas", null).transform;
            canvas.gameObject.AddComponent<WorldRaycaster>();
            make("Lines", canvas, "Lines").AddComponent<LineManager>().linePrefab = line;
            // The TreeController starts first and loads the root before the root's own Start.
            TreeController controller = make("Tree Controller", null, "TreeController").AddComponent<TreeController>();
            // Added after the controller, so the root's behaviours follow it in Engine.behaviours,
            // whose Start calls run in list order.
            controller.rootTask = task(make("Tasks", canvas, "ChildrenTasks").transform, true);
            button("Save", canvas).gameObject.AddComponent<SaveHandler>();
            button("Load", canvas).gameObject.AddComponent<LoadHandler>();
            button("Clear", canvas).gameObject.AddComponent<ClearSaveHandler>();
            Button back = button("Back", canvas);
            TreeSwitcher switcher = back.gameObject.AddComponent<TreeSwitcher>();
            back.onClick.AddListener(() => switcher.sceneSwitcher(0));
        };
        // LoadScene only marks scene 0 as pending. This frame builds it and runs its first frame,
        // so every Start has run before the first show.
        SceneManager.LoadScene(0);
        Engine.frame();
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local position at zero, so a new object
    /// sits at its parent's position. A null parent makes it a root.
    /// </summary>
    static GameObject make(string name, Transform parent, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent, false);
        return g;
    }

    static Button button(string name, Transform parent) => make(name, parent).AddComponent<Button>();

    static InputField field(string name, Transform parent)
    {
        InputField input = make(name, parent).AddComponent<InputField>();
        input.textComponent = make("Text", input.transform).AddComponent<Text>();
        return input;
    }

    // The Task prefab; the root task has no Remove button and no tree dragger, having no parent.
    static Task task(Transform parent, bool root)
    {
        GameObject g = make(root ? "Root task" : "Task", parent);
        Task t = g.AddComponent<Task>();
        t.positionOffset = new Vector3(0, -100, 0);
        t.offsetIncrease = new Vector3(50, 0, 0);
        g.AddComponent<UIElementDragger>();
        if (!root)
        {
            g.AddComponent<UIElementTreeDragger>();
        }
        InputField description = t.data = field("Description", g.transform);
        // On end edit, as Unity's field updates its Text only after onValueChanged.
        description.onEndEdit.AddListener(s => t.setDescription(description.textComponent));
        Toggle done = make("Done", g.transform).AddComponent<Toggle>();
        done.onValueChanged.AddListener(on => t.toggleComplete(done));
        button("Add", g.transform).gameObject.AddComponent<AddTaskHandler>();
        if (!root)
        {
            button("Remove", g.transform).gameObject.AddComponent<RemoveTaskHandler>();
        }
        return t;
    }

    // Every live object, depth-first in sibling order: the numbers that the commands take.
    public static List<GameObject> screen()
    {
        // Each GameObject holds exactly one RectTransform, which matches Transform, so each root
        // is taken once, in creation order. Prefabs have no transform and are not among the
        // engine's objects, so they never appear.
        List<GameObject> list = new List<GameObject>();
        foreach (Transform root in GameObject.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            add(root, list);
        }
        return list;
    }

    static void add(Transform t, List<GameObject> list)
    {
        list.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++)
        {
            add(t.GetChild(i), list);
        }
    }

    /// <summary>
    /// Gives one line per object: its number, two spaces per level of depth, its name and world
    /// position, then marks for what it holds. For example, a Text one level down reads as 4   Text
    /// (0, -100, 0) "buy milk".
    /// </summary>
    static string show()
    {
        string text = "";
        List<GameObject> objects = screen();
        for (int i = 0; i < objects.Count; i++)
        {
            GameObject g = objects[i];
            int depth = 0;
            for (Transform t = g.transform.parent; t != null; t = t.parent)
            {
                depth++;
            }
            text += $"{i} {new string(' ', 2 * depth)}{g.name} {g.transform.position}";
            if (g.GetComponent<Text>() is Text label)
            {
                text += $" \"{label.text}\"";
            }
            if (g.GetComponent<InputField>() != null)
            {
                text += " input";
            }
            if (g.GetComponent<Button>() != null)
            {
                text += " button";
            }
            if (g.GetComponent<Toggle>() is Toggle toggle)
            {
                text += toggle.isOn ? " [x]" : " [ ]";
            }
            if (g.GetComponent<LineBetweenObjects>() != null)
            {
                RectTransform r = g.GetComponent<RectTransform>();
                // Printed with at most one decimal, so a length of 141.42 shows as 141.4.
                text += $" line {r.sizeDelta.x:0.#} long at {r.rotation.eulerAngles.z:0.#} degrees";
            }
            if (g.GetComponent<Camera>() is Camera camera)
            {
                text += $" camera size {camera.orthographicSize:0.#}";
            }
            text += "\n";
        }
        return text;
    }

    // Runs one command, then a frame; returns what it prints.
    public static string run(string line)
    {
        // Splits on single spaces. A doubled space gives an empty word, which fails to parse and
        // ends as "cannot do that".
        string[] w = line.Trim().Split(' ');
        // Numbers are resolved against this snapshot, taken before the command runs. It matches
        // what show printed only if nothing has changed since.
        List<GameObject> objects = screen();
        GameObject at(int i) => objects[int.Parse(w[i])];
        Vector3 point(int i) => new Vector3(float.Parse(w[i]), float.Parse(w[i + 1]));
        string output = "";
        // A bad number, a missing word, a number past the list and an object without the needed
        // component throw FormatException, IndexOutOfRangeException, ArgumentOutOfRangeException
        // or NullReferenceException, all SystemExceptions. Exceptions thrown by listeners never
        // get here, because UnityEvent.Invoke logs them.
        try
        {
            switch (w[0])
            {
                case "show":
                    output = show();
                    break;
                case "click":
                    at(1).GetComponent<Button>().onClick.Invoke();
                    break;
                case "type":
                    InputField input = at(1).GetComponent<InputField>();
                    // The words after the number are rejoined with single spaces. The setter fires
                    // onValueChanged, then onEndEdit is invoked by hand, as when editing ends.
                    input.text = string.Join(" ", w.Skip(2));
                    input.onEndEdit.Invoke(input.text);
                    break;
                case "toggle":
                    Toggle toggle = at(1).GetComponent<Toggle>();
                    toggle.isOn = !toggle.isOn;
                    break;
                case "drag":
                    // Converts the object's world position to a screen point, and its z is dropped
                    // below. With the camera at (0, 0, -10) and size 300, world (0, -100) gives
                    // screen (400, 200).
                    Vector3 from = Camera.main.WorldToScreenPoint(at(1).transform.position);
                    stroke(new Vector3(from.x, from.y), point(2), at(1).GetComponents<EventTrigger>());
                    break;
                case "pan":
                    stroke(point(1), point(3), new EventTrigger[0]);
                    break;
                case "zoom":
                    // Lasts one frame: the frame at the end of run reads it, then clears it.
                    Input.scrollWheel = float.Parse(w[1]);
                    break;
                default:
                    return "unknown command: " + line + "\n";
            }
        }
        catch (SystemException)
        {
            return "cannot do that: " + line + "\n";
        }
        // The frame lets Update read the new input, and it carries out any Destroy or scene load
        // the command asked for. Unknown and failed commands have returned above without one.
        Engine.frame();
        return output;
    }

    // The mouse pressed at one screen point and held there a frame, moved to the other over a
    // frame, then released; the triggers get the pointer down and up.
    static void stroke(Vector3 from, Vector3 to, EventTrigger[] triggers)
    {
        // The press: buttonDown lasts only the first frame below, which clears it. The second
        // frame keeps the mouse held still at the same point.
        Input.mousePosition = from;
        Input.buttonDown = Input.buttonHeld = true;
        foreach (EventTrigger trigger in triggers)
        {
            trigger.OnPointerDown(new PointerEventData());
        }
        Engine.frame();
        Engine.frame();
        Input.mousePosition = to;
        Engine.frame();
        // Released without a frame here, so the frame at the end of run is the first with the
        // button up.
        Input.buttonHeld = false;
        foreach (EventTrigger trigger in triggers)
        {
            trigger.OnPointerUp(new PointerEventData());
        }
    }
}
