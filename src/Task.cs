/*
 * Holds the task tree shown on screen. Each Task is a UI node with a list of child Tasks, a line
 * to its parent, and the offset where its next child will be placed. AddTaskHandler and
 * RemoveTaskHandler are button scripts that find the enclosing Task and the TreeController at
 * Start and forward clicks to TreeController.addTask or Task.deleteTask. Creating a child places
 * it at the parent's position plus positionOffset and then steps that offset by offsetIncrease;
 * deleting walks the subtree and removes each task from the controller's list. TaskData flattens
 * one Task into arrays and numbers for SaveSystem, and the load methods rebuild a Task from it
 * using the controller's list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;

[RequireComponent(typeof(Button))]
public class AddTaskHandler : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by the nearest Task up the hierarchy, whatever the Inspector held.
    /// </summary>
    public Task task;
    private TreeController tc;
    private Button button;


    // Start is called before the first frame update
    void Start()
    {
        if (!GameObject.FindGameObjectWithTag("TreeController").TryGetComponent<TreeController>(out tc)){
            Debug.LogError("Tree Controller Not Found");
            
        }
        if (!TryGetComponent<Button>(out button))
        {
            Debug.LogError("Button Component Not Found");

        }
        task = GetComponentInParent<Task>();
        if(task == null)
        {
            Debug.LogError("Parent Task Not Found");
        }
        button.onClick.AddListener(onClick);
    }

    void onClick()
    {
        // The controller makes the child and records its number, so its list grows in step with
        // the tree.
        tc.addTask(task);
    }

}

[RequireComponent(typeof(Button))]
public class RemoveTaskHandler : MonoBehaviour
{
    public Task task;
    private TreeController tc;
    private Button button;


    // Start is called before the first frame update
    void Start()
    {
        if (!GameObject.FindGameObjectWithTag("TreeController").TryGetComponent<TreeController>(out tc))
        {
            Debug.LogError("Tree Controller Not Found");

        }
        if (!TryGetComponent<Button>(out button))
        {
            Debug.LogError("Button Component Not Found");

        }
        task = GetComponentInParent<Task>();
        if (task == null)
        {
            Debug.LogError("Parent Task Not Found");
        }
        button.onClick.AddListener(onClick);
    }

    void onClick()
    {
        // Deletes this task together with its whole subtree.
        task.deleteTask();
    }

}


public class Task : MonoBehaviour
{
    private RectTransform rtm;
    /// <summary>
    /// Direct children only, in creation or load order; TaskData stores their numbers in this
    /// order.
    /// </summary>
    public List<Task> children = new List<Task>();
    /// <summary>
    /// addTask copies this into each new child, so the child has it before its own Start runs.
    /// </summary>
    private GameObject taskPrefab;
    private GameObject parentTransform;
    private GameObject linesTransform;
    private GameObject line;
    private Task parentTask;
    private string description;
    private TreeController tc;
    

    [Header("TASK DATA")]



    // Data for saving 
    public Vector3 positionOffset;
    /// <summary>
    /// Added to positionOffset after each child is made; with offset (100,0,0) and increase
    /// (0,-50,0) the first child lands at +100,0 and the second at +100,-50.
    /// </summary>
    public Vector3 offsetIncrease;
    public InputField data;
    public bool taskComplete;

    public int parentIndex;
    /// <summary>
    /// Place in TreeController.tasks and number of the save file; set by addTask from the list
    /// length and rewritten by saveTree before each save.
    /// </summary>
    public int i;


    // Start is called before the first frame update
    void Start()
    {
        // Scene objects are found by tag, so each scene needs objects tagged TreeController,
        // ChildrenTasks and Lines.
        tc = GameObject.FindGameObjectWithTag("TreeController").GetComponent<TreeController>();
        taskPrefab = Resources.Load<GameObject>("Prefabs/Task");
        parentTransform = GameObject.FindGameObjectWithTag("ChildrenTasks");
        linesTransform = GameObject.FindGameObjectWithTag("Lines");

        rtm = this.GetComponent<RectTransform>();

    }

    public void setComplete(bool complete)
    {
        taskComplete = complete;
    }

    public RectTransform getRTM()
    {
        return rtm;
    }

    public void setRTM(Vector3 pos) {
        // Also runs before Start, when the root is loaded.
        rtm = GetComponent<RectTransform>();
        Debug.Log(rtm.position + "->" + pos);
        rtm.position = pos;
    }

    /// <summary>
    /// Needs every entry of tasks to exist already, because setChildren and the parent lookup index
    /// the list by saved number; this task's line to its parent is drawn here.
    /// </summary>
    public Task loadTask(TaskData data, List<Task> tasks)
    {

        Vector3 p;
        p.x = data.position[0];
        p.y = data.position[1];
        p.z = data.position[2];
        // Restores the world position that TaskData took from RectTransform.position.
        gameObject.transform.position = p;

        p.x = data.offset[0];
        p.y = data.offset[1];
        p.z = data.offset[2];

        positionOffset = p;

        p.x = data.offsetIncrease[0];
        p.y = data.offsetIncrease[1];
        p.z = data.offsetIncrease[2];

        offsetIncrease = p;

        setDescription(data.desc);
        setComplete(data.completed);
        setChildren(tasks, data);
        i = data.i;
        parentIndex = data.parentIndex;
        // Turns the saved number into the Task object; parentIndex 2 gives the third entry of the
        // list.
        parentTask = tasks[parentIndex];
        setLineParent(tasks[parentIndex]);
        return this;
    }

    /// <summary>
    /// Restores only position, description and completion, leaving both offsets as they were.
    /// </summary>
    public Task loadRootTask(TaskData data)
    {

        Vector3 p;
        p.x = data.position[0];
        p.y = data.position[1];
        p.z = data.position[2];

        setRTM(p);

        setDescription(data.desc);
        setComplete(data.completed);


        return this;
    }

    /// <summary>
    /// Unlike loadTask, it draws no parent line and reads no children; TreeController sets the
    /// root's children separately.
    /// </summary>
    public Task loadRootTask(TaskData data, List<Task> tasks)
    {

        Vector3 p;
        p.x = data.offset[0];
        p.y = data.offset[1];
        p.z = data.offset[2];

        positionOffset = p;

        p.x = data.offsetIncrease[0];
        p.y = data.offsetIncrease[1];
        p.z = data.offsetIncrease[2];

        offsetIncrease = p;

        p.x = data.position[0];
        p.y = data.position[1];
        p.z = data.position[2];

        setRTM(p);

        setDescription(data.desc);
        setComplete(data.completed);


        return this;
    }

    /// <summary>
    /// Puts this task and all its descendants directly under p, so moving p carries the whole
    /// subtree.
    /// </summary>
    public void SetParentInChildren(Transform p)
    {
        transform.SetParent(p);
        for (int i = 0; i < children.Count; i++)
        {
            children[i].SetParentInChildren(p);
        }
    }

    /// <summary>
    /// Sends each task back under its own parentTask's transform, so it relies on parentTask being
    /// set on every task it visits.
    /// </summary>
    public void RemoveParentInChildren()
    {
        transform.SetParent(parentTask.transform);
        for (int i = 0; i < children.Count; i++)
        {
            children[i].RemoveParentInChildren();
        }
    }

    /// <summary>
    /// Uses rtm and positionOffset of this task, so this task's Start must have run to set rtm.
    /// </summary>
    public Task addTask()
    {
        GameObject temp = Instantiate(taskPrefab, parentTransform.transform);
        RectTransform newRTM = temp.GetComponent<RectTransform>();
        Task newTask = temp.GetComponent<Task>();

        newRTM.position = rtm.position + positionOffset;

        newTask.taskPrefab = taskPrefab;

        newTask.parentTask = this;

        children.Add(newTask);

        setLineChild(newTask);

        // Steps the offset for the next child; deleteTask steps it back when the last child is
        // removed.
        positionOffset += offsetIncrease;

        return newTask;
    }

    public void setLineChild(Task child)
    {

        // The line is stored on the child, so deleting the child also removes its line to this
        // task.
        child.line = linesTransform.GetComponent<LineManager>().addLine(this.gameObject, child.gameObject).gameObject;
        
    }

    public void setLineParent(Task parent)
    {
        // Looked up again here because loaded tasks call this before their own Start has run.
        linesTransform = GameObject.FindGameObjectWithTag("Lines");
        line = linesTransform.GetComponent<LineManager>().addLine(parent.gameObject, this.gameObject).gameObject;
    }

    // Used for loading tasks from save
    // A task's child data only holds index locations in the task array
    public void setChildren(List<Task> tasks, TaskData data)
    {
        // Clearing first keeps a second load from doubling the list; childrenIndecies is read only
        // up to numOfChildren and is null when that count is 0.
        children.Clear();
        for (int i = 0; i < data.numOfChildren; i++)
        {
            children.Add(tasks[data.childrenIndecies[i]]);
        }

    }



    public void deleteTask()
    {


        tc.removeTask(this);

        //Destroys all children
        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] != null)
            {
                children[i].deleteChildTask();
            }
        }
        children.Clear();

        // Only the parent's last-added child frees the slot that the offset steps back to.
        bool lastChild = parentTask != null && parentTask.children.IndexOf(this) == parentTask.children.Count - 1;
        if (parentTask != null)
        {
            parentTask.children.Remove(this);
        }

        //Destroys line and self
        Destroy(line);                              // Destroys the Line to Parent
        // Destroy takes effect at the end of the frame, so the parent offset step below still runs
        // on live objects.
        Destroy(this.gameObject);

        //Resets the offset on parent
        if(lastChild)
        {
            // With increase (0,-50,0), the offset (100,-100,0) left after two children returns to
            // (100,-50,0), where the deleted second child stood, so the next child reuses that
            // spot.
            parentTask.positionOffset -= parentTask.offsetIncrease;
        }
        
    }

    /// <summary>
    /// Same walk as deleteTask, but it leaves the parent's children list to the caller, which
    /// clears it after the loop; it steps the parent's offset back once per deleted child.
    /// </summary>
    public void deleteChildTask()
    {

        tc.removeTask(this);

        //Destroys all children
        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] != null)
            {
                children[i].deleteChildTask();
            }
        }
        children.Clear();

        //Destroys line and self
        Destroy(line);                              // Destroys the Line to Parent
        Destroy(this.gameObject);

        //Resets the offset on parent
        if (parentTask != null)
        {
            parentTask.positionOffset -= parentTask.offsetIncrease;
        }
    }


    public void toggleComplete(Toggle t)
    {
        taskComplete = t.isOn;
    }

    public bool getTaskStatus()
    {
        return taskComplete;
    }

    /// <summary>
    /// Sets description, the text that gets saved, from the field's Text.
    /// </summary>
    public void setDescription(Text t)
    {
        description = t.text;
    }

    public void setDescription(string t)
    {
        // Writes to the input field and the saved text; a null string leaves both unchanged.
        if(t != null)
        {
            data.text = t;
            description = t;
        }
    }

    public string getDescription()
    {
        return description;
    }
}

/// <summary>
/// Plain serializable copy of one Task: vectors become float triples that the save binder accepts,
/// and children become their numbers.
/// </summary>
[System.Serializable]
public class TaskData
{
    public float[] position;
    public float[] offset;
    public float[] offsetIncrease;

    public string desc;
    public bool completed;

    public int numOfChildren;
    public int[] childrenIndecies;

    public int parentIndex;

    public int i;

    public TaskData(Task task)
    {
        RectTransform rtmTemp = task.getRTM();
        position = new float[3];
        position[0] = rtmTemp.position.x;
        position[1] = rtmTemp.position.y;
        position[2] = rtmTemp.position.z;

        offset = new float[3];
        offset[0] = task.positionOffset.x;
        offset[1] = task.positionOffset.y;
        offset[2] = task.positionOffset.z;

        offsetIncrease = new float[3];
        offsetIncrease[0] = task.offsetIncrease.x;
        offsetIncrease[1] = task.offsetIncrease.y;
        offsetIncrease[2] = task.offsetIncrease.z;


        desc = task.getDescription();
        completed = task.getTaskStatus();

        numOfChildren = task.children.Count;
        // The parent's number, which saveTree sets when it renumbers the tasks.
        parentIndex = task.parentIndex;

        // childrenIndecies stays null for a task with no children; readers use numOfChildren so
        // they never touch it.
        if (task.children.Count > 0)
        {
            childrenIndecies = new int[numOfChildren];
            for (int i = 0; i < numOfChildren; i++)
            {
                childrenIndecies[i] = task.children[i].i;
            }
        }


        // Copies i as it stands, so saveTree renumbers before building this.
        i = task.i;


    }

}
