/*
 * Owns the list of tasks in the open tree, whose positions are the numbers used by the save files,
 * and rebuilds that tree from disk. Start reads the tree name and number from PlayerPrefs, puts
 * the scene's root task at entry 0 and loads the save. Loading first creates an empty Task for
 * every saved number so that children and parents can be found by index, then fills each one from
 * its file.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreeController : MonoBehaviour
{
    public static int treeNumber = 0;
    public Task rootTask;
    public GameObject taskPrefab;
    public GameObject parentTransform;
    public List<Task> tasks = new List<Task>();

    public int numOfTasks;

    public string treeName;


    // Start is called before the first frame update
    void Start()
    {
        taskPrefab = Resources.Load<GameObject>("Prefabs/Task");
        parentTransform = GameObject.FindGameObjectWithTag("ChildrenTasks");

        treeName = PlayerPrefs.GetString("Tree Name");
        treeNumber = PlayerPrefs.GetInt("Tree Number");

        tasks.Add(rootTask);
        loadTasks();
    }

    public void addTask(Task task)
    {


        Task temp = task.addTask();
        tasks.Add(temp);

        // The new task goes at the end of the list, so its number is the last index; with 4 tasks
        // listed before, it gets 4.
        temp.i = tasks.Count - 1;
        temp.parentIndex = task.i;
    }

    public void removeTask(Task task)
    {
        tasks.Remove(task);
    }

    public void loadTasks()
    {


        TaskData root = SaveSystem.loadTask(0, treeName);

        if(root != null)
        {

            // The old descendants are destroyed next; their removeTask calls find nothing in the
            // emptied list.
            tasks.Clear(); 

            //Destroys all children
            for (int i = 0; i < rootTask.children.Count; i++)
            {
                if (rootTask.children[i] != null)
                {
                    rootTask.children[i].deleteChildTask();
                }
            }

            // The root goes back in as entry 0 ahead of the others, since file 0 holds the root.
            tasks.Add(rootTask.loadRootTask(root, tasks));

            root.i = 0;

            // Generate an array of task prefabs
            for (int i = 1; i < PlayerPrefs.GetInt("Tasks " + treeName); i++)
            {
                GameObject temp = Instantiate(taskPrefab, parentTransform.transform);
                Task tempTask = temp.GetComponent<Task>();
                tempTask.i = i;
                tasks.Add(tempTask);
            }

            //Set Root task's children
            rootTask.setChildren(tasks, root);

            for (int i = 1; i < tasks.Count; i++)
            {
                // A missing file ends the loop by setting i past the end; the entries after it
                // stay unfilled.
                if (loadTask(tasks[i], i) == null)
                {
                    i = tasks.Count;
                }
            }

        }
        else
        {
            Debug.LogError("No Saved File");
            return;
        }

    }

    public Task loadTask(Task newTask, int num)
    {


        TaskData rtd = SaveSystem.loadTask(num, treeName);

       
        if (rtd != null )
        {

            newTask.loadTask(rtd, tasks);

            return newTask;
        }
        Debug.LogWarning("Task is Null");
        return null;
    }
}
