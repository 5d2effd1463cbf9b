using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program on a fresh data folder and acts as a user does, through the scenes
// that example/ builds.
public class TreeTests
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "tasktree-" + Guid.NewGuid());

    public TreeTests()
    {
        Program.start(folder);
    }

    static TreeController tree => GameObject.FindGameObjectWithTag("TreeController").GetComponent<TreeController>();

    static void run(string command, Component target, string rest = "") => Program.run($"{command} {Program.screen().IndexOf(target.gameObject)} {rest}");

    static T find<T>(string name) where T : Component => GameObject.FindObjectsOfType<T>().First(c => c.gameObject.name == name);

    static void click(string button) => run("click", find<Button>(button));

    static void newTree(string name) => run("type", find<InputField>("Name"), name);

    static void open(string name) => run("click", GameObject.FindObjectsOfType<treeData>().First(t => t.name == name));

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
        click("Save");
        click("Back");
        Assert.Equal("Plan", find<Text>("Label").text);
        open("Plan");

        Task[] tasks = tree.tasks.ToArray();
        Assert.Equal(3, tasks.Length);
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
}
