/*
 * Drives the task-tree app end to end under xUnit, sending Program.run the console start's text
 * commands and addressing each object by its index in Program.screen(). Saving and reopening go
 * through the real Save, Back and menu buttons, so whatever is written under the data folder is
 * read back into a rebuilt scene. Results are checked on live objects: TreeController's task list,
 * world positions, the LineBetweenObjects rectangles and the camera.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program on a fresh data folder and acts as a user does, through the scenes
// that example/ builds.
public class TreeTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own folder and sees no save
    /// of another.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "tasktree-" + Guid.NewGuid());

    public TreeTests()
    {
        // start loads scene 0 at once, and that load destroys every object a previous test left
        // behind.
        Program.start(folder);
    }

    /// <summary>
    /// Looked up again on each use, since each scene load builds a new controller.
    /// </summary>
    static TreeController tree => GameObject.FindGameObjectWithTag("TreeController").GetComponent<TreeController>();

    /// <summary>
    /// The index comes from the same screen() list that run rebuilds. An object not on screen gives
    /// -1, which run reports as "cannot do that", and the test discards that result.
    /// </summary>
    static void run(string command, Component target, string rest = "") => Program.run($"{command} {Program.screen().IndexOf(target.gameObject)} {rest}");

    /// <summary>
    /// Returns the first match in creation order. If there is none, First throws
    /// InvalidOperationException.
    /// </summary>
    static T find<T>(string name) where T : Component => GameObject.FindObjectsOfType<T>().First(c => c.gameObject.name == name);

    static void click(string button) => run("click", find<Button>(button));

    static void newTree(string name) => run("type", find<InputField>("Name"), name);

    static void open(string name) => run("click", GameObject.FindObjectsOfType<treeData>().First(t => t.name == name));

    /// <summary>
    /// GetComponentInChildren checks a task's own components, then its children in order, and the
    /// Add button was built before any child task. So this clicks the parent's own Add, and the new
    /// task is taken to be the last in tree.tasks.
    /// </summary>
    static Task add(Task parent)
    {
        run("click", parent.GetComponentInChildren<AddTaskHandler>());
        return tree.tasks.Last();
    }

    [Fact]
    public void NewTreeSavedAndOpenedFromTheMenuComesBackWhole()
    {
        newTree("Plan");
        Task a = add(tree.rootTask);
        Task b = add(a);
        run("type", b.data, "buy milk");
        run("toggle", b.GetComponentInChildren<Toggle>());
        // Screen (500, 300) is 100 pixels right of the centre, so at 1 unit per pixel the root
        // lands at world (100, 0), as asserted below.
        run("drag", tree.rootTask, "500 300");
        // Saving makes the tree's folder if it is gone.
        Directory.Delete(Path.Combine(folder, "Plan"));
        click("Save");
        click("Back");
        Assert.Equal("Plan", find<Text>("Label").text);
        // Neither a saved tree's name nor an empty one clears a save or leaves the menu.
        newTree("Plan");
        newTree("");
        open("Plan");

        Task[] tasks = tree.tasks.ToArray();
        Assert.Equal(3, tasks.Length);
        Assert.Equal(new Vector3(100, 0, 0), tasks[0].transform.position);
        Assert.Equal(new[] { tasks[1] }, tasks[0].children);
        Assert.Equal(new[] { tasks[2] }, tasks[1].children);
        Assert.Equal(new Vector3(0, -200, 0), tasks[2].transform.position);
        Assert.Equal("buy milk", tasks[2].data.textComponent.text);
        Assert.Equal("buy milk", tasks[2].getDescription());
        Assert.True(tasks[2].getTaskStatus());
        float[] lines = GameObject.FindObjectsOfType<LineBetweenObjects>().Select(l => l.transform.position.y).OrderBy(y => y).ToArray();
        Assert.Equal(new[] { -150f, -50f }, lines);
    }

    [Fact]
    public void ClearEmptiesTheSaveButKeepsTheTreeListed()
    {
        newTree("Plan");
        add(add(tree.rootTask));
        click("Save");
        click("Clear");
        click("Back");
        Assert.Equal("Plan", find<Text>("Label").text);
        open("Plan");
        Assert.Equal(new[] { tree.rootTask }, tree.tasks);
    }

    [Fact]
    public void EachOfTwoSavedTreesOpensWithItsOwnTasks()
    {
        newTree("Big");
        for (int i = 0; i < 3; i++)
        {
            run("type", add(tree.rootTask).data, "big " + i);
        }
        click("Save");
        click("Back");
        newTree("Small");
        run("type", add(tree.rootTask).data, "small");
        click("Save");
        click("Back");

        open("Big");
        Assert.Equal(new[] { "big 0", "big 1", "big 2" }, tree.rootTask.children.Select(t => t.getDescription()));
        Assert.Equal(4, tree.tasks.Count);
        click("Back");
        open("Small");
        Assert.Equal(new[] { "small" }, tree.rootTask.children.Select(t => t.getDescription()));
        Assert.Equal(2, tree.tasks.Count);
    }

    [Fact]
    public void AfterARemovalEachTaskIsSavedUnderItsOwnParent()
    {
        newTree("Plan");
        Task a = add(tree.rootTask);
        add(add(tree.rootTask));
        run("click", a.GetComponentInChildren<RemoveTaskHandler>());
        click("Save");
        click("Back");
        open("Plan");
        Assert.Equal(new[] { tree.tasks[2] }, tree.tasks[1].children);
        Assert.Contains(new Vector3(50, -150, 0), GameObject.FindObjectsOfType<LineBetweenObjects>().Select(l => l.transform.position));

        run("click", tree.tasks[2].GetComponentInChildren<RemoveTaskHandler>());
        click("Save");
        click("Back");
        open("Plan");
        Assert.Equal(2, tree.tasks.Count);
        Assert.Empty(tree.tasks[1].children);
    }

    [Fact]
    public void DeletingATreeFromTheMenuRemovesItAndItsSave()
    {
        newTree("Old");
        click("Back");
        click("Delete");
        Assert.Empty(GameObject.FindObjectsOfType<treeData>());
        Assert.False(Directory.Exists(Path.Combine(folder, "Old")));
    }

    [Fact]
    public void ExitQuits()
    {
        click("Exit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LoadBringsBackTheSavedTree()
    {
        newTree("Plan");
        run("type", add(tree.rootTask).data, "kept");
        click("Save");
        Task unsaved = add(tree.rootTask);
        click("Load");
        // Uses == rather than Assert.Null, since only the stub's overloaded operator counts a
        // destroyed object as null.
        Assert.True(unsaved == null);
        Assert.Equal(2, tree.tasks.Count);
        Assert.Equal("kept", tree.tasks[1].getDescription());
    }

    [Fact]
    public void ATreeWithoutAReadableSaveOpensAsItsRootAlone()
    {
        StringWriter log = new StringWriter();
        // Debug writes to Console, so redirecting it captures the app's log messages.
        Console.SetOut(log);
        newTree("New");
        Assert.Contains("No Saved File", log.ToString());
        Assert.Equal(new[] { tree.rootTask }, tree.tasks);

        // A save file holding another type is refused by SaveSystem's binder.
        using (FileStream file = File.Create(Path.Combine(folder, "New", "task0.poggers")))
        {
            new BinaryFormatter().Serialize(file, new List<string>());
        }
        click("Back");
        open("New");
        Assert.Contains("SerializationException", log.ToString());
        Assert.Equal(new[] { tree.rootTask }, tree.tasks);
    }

    [Fact]
    public void RemovingATaskRemovesItsSubtreeAndTheirLines()
    {
        newTree("Plan");
        Task a = add(tree.rootTask);
        Task b = add(a);
        Task c = add(tree.rootTask);
        run("click", a.GetComponentInChildren<RemoveTaskHandler>());
        Assert.Equal(new[] { tree.rootTask, c }, tree.tasks);
        Assert.Equal(new[] { c }, tree.rootTask.children);
        // The same == check: the removed task and its child are both destroyed.
        Assert.True(a == null && b == null);
        Assert.Single(GameObject.FindObjectsOfType<LineBetweenObjects>());
    }

    [Fact]
    public void TheMousePansAndTheWheelZoomsWithinBounds()
    {
        newTree("Plan");
        Camera camera = Camera.main;
        Program.run("pan 400 300 300 200");
        // The mouse moved 100 pixels left and 100 down, and at 1 unit per pixel the camera moved
        // 100 right and 100 up.
        Assert.Equal(new Vector3(100, 100, -10), camera.transform.position);
        Program.run("zoom 5");
        Assert.Equal(250, camera.orthographicSize);
        // These two asserts show the size held between 1 and 2000, however far the wheel turns.
        Program.run("zoom 100");
        Assert.Equal(1, camera.orthographicSize);
        Program.run("zoom -1000");
        Assert.Equal(2000, camera.orthographicSize);
    }

    [Fact]
    public void OneFingerPansAndTwoFingersZoom()
    {
        newTree("Plan");
        Camera camera = Camera.main;
        camera.GetComponent<CameraMovement>().pcInput = false;
        // A first finger is also reported as mouse button 0.
        Input.touches = new Touch[1];
        Input.mousePosition = new Vector3(400, 300);
        Input.buttonDown = Input.buttonHeld = true;
        Engine.frame();
        Input.mousePosition = new Vector3(300, 300);
        Engine.frame();
        // Input is static and shared with later tests, so the held button is released here and the
        // touches are cleared below.
        Input.buttonHeld = false;
        Assert.Equal(new Vector3(100, 0, -10), camera.transform.position);

        // Fingers 220 apart pinched to 200.
        Input.touches = new[]
        {
            new Touch { position = new Vector2(300, 300), deltaPosition = new Vector2(10, 0) },
            new Touch { position = new Vector2(500, 300), deltaPosition = new Vector2(-10, 0) },
        };
        // Each finger's previous position is its position minus deltaPosition: x 290 and 510, so
        // 220 apart, against 200 now.
        Engine.frame();
        Input.touches = new Touch[0];
        Assert.Equal(500, camera.orthographicSize);
    }

    [Fact]
    public void DraggingATaskMovesItsSubtreeWithoutPanningAndTheLinesFollow()
    {
        newTree("Plan");
        Task a = add(tree.rootTask);
        Task b = add(a);
        // With the camera at the origin and 1 unit per pixel, screen (500, 200) is world (100,
        // -100). b keeps its place 100 below a.
        run("drag", a, "500 200");
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal(new Vector3(100, -100, 0), a.transform.position);
        Assert.Equal(new Vector3(100, -200, 0), b.transform.position);
        // The drag moves a's transform but not its place in the hierarchy.
        Assert.Same(tree.rootTask.transform, a.transform.parent);
        Assert.Same(a.transform, b.transform.parent);

        // The line from the root to a.
        RectTransform line = GameObject.FindObjectsOfType<LineBetweenObjects>().Select(l => l.GetComponent<RectTransform>()).Single(l => l.position.x == 50);
        Assert.Equal(new Vector3(50, -50, 0), line.position);
        Assert.Equal(141.42f, line.sizeDelta.x, 0.01f);
        Assert.Equal(-45f, line.rotation.eulerAngles.z, 0.01f);
    }
}
