/*
 * Stores each tree as a folder under the app's persistent data path, named after the tree, with
 * one binary file per task numbered by its place in the task list. A PlayerPrefs entry keyed by
 * the tree name holds the task count. saveTree wipes and remakes the folder, renumbers tasks so
 * parent and child numbers match file numbers, then writes a TaskData per task. loadTask reads one
 * file back through a binder that accepts only TaskData and its float and int arrays. The folder
 * count and names feed the tree list screen.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveSystem
{
    public static int numOfSaves = 10;

    // Only the save data types may be read back from a save file
    sealed class TaskDataBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(TaskData).FullName) return typeof(TaskData);
            if (typeName == typeof(float[]).FullName) return typeof(float[]);
            if (typeName == typeof(int[]).FullName) return typeof(int[]);
            // Any other type name stops deserialization with an exception, which loadTask passes
            // on to its caller.
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// Leaves an empty folder at path; files are deleted first because Directory.Delete without the
    /// recursive flag refuses a folder that still has contents.
    /// </summary>
    public static void clearSave(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        else
        {
            foreach(string file in System.IO.Directory.GetFiles(path))
            {
                System.IO.File.Delete(file);
            }
            Directory.Delete(path);
            Directory.CreateDirectory(path);
        }
    }

    public static void deleteSave(string saveName)
    {
        string folderAdr = getFolderName(saveName);
        if (Directory.Exists(folderAdr))
        {
            foreach (string file in System.IO.Directory.GetFiles(folderAdr))
            {
                System.IO.File.Delete(file);
            }
            Directory.Delete(folderAdr);

        }
    }

    public static void genFolder(string folderName)
    {
        Directory.CreateDirectory(genFolderName(folderName));
    }

    /// <summary>
    /// Returns the full path only when the folder exists; otherwise it returns the fixed text No
    /// Path Found.
    /// </summary>
    static string getFolderName(string folderName)
    {
        string folderAdr = Application.persistentDataPath + "/" + folderName;
        if (Directory.Exists(folderAdr))
        {
            return folderAdr;

        }
        return "No Path Found";

    }

    static string genFolderName(string folderName)
    {
        string path = Application.persistentDataPath + "/" + folderName;
        return path;
    }

    static string genPath(int num, string folder)
    {
        // For folder F and num 3 this gives F/task3.poggers.
        return folder + "/" + "task" + num + ".poggers";
    }

    public static bool getIsSaved(string saveName)
    {
        string folderName = getFolderName(saveName);

        DirectoryInfo dir = new DirectoryInfo(folderName);

        if (dir.Exists)
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Counts every subfolder of the persistent data path as one saved tree.
    /// </summary>
    public static int getNumOfSaves()
    {
        int count = Directory.GetDirectories(Application.persistentDataPath).Length;
        return count;
    }

    public static string getFolderNameAtIndex(int index)
    {
        // Indexes the same directory listing that getNumOfSaves counts, and returns only the last
        // path part, which is the folder's name.
        return Path.GetFileName(Directory.GetDirectories(Application.persistentDataPath)[index]);
    }


    /// <summary>
    /// Returns null when the numbered file is absent; TreeController uses this to stop loading.
    /// </summary>
    public static TaskData loadTask(int num, string saveName)
    {
        string folderName = getFolderName(saveName);
        string path = genPath(num, folderName);

        Debug.Log(path);

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new TaskDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);
            TaskData data = (TaskData)formatter.Deserialize(stream);
            stream.Close();
            return data;
        }
        else
        {
            Debug.Log("Save file not found: " + path);
            return null;
        }

    }


    public static void saveTree(ref List<Task> tree, string saveName)
    {

        // The full path even when the folder does not exist yet; clearSave then makes it.
        string folderName = genFolderName(saveName);

        // Clearing first removes the files of tasks deleted since the last save; a tree that
        // shrank from 6 tasks to 4 would otherwise keep task4 and task5.
        clearSave(folderName);

        // The task count lives in a PlayerPrefs key of this tree's own, not in the folder;
        // loading reads it to know how many files to expect.
        PlayerPrefs.SetInt("Tasks " + saveName, tree.Count);

        // Renumbers before writing, so the childrenIndecies and parentIndex built by TaskData
        // match the file numbers; file i holds tree[i].
        for (int i = 0; i < tree.Count; i++)
        {
            tree[i].i = i;
            foreach (Task child in tree[i].children)
            {
                child.parentIndex = i;
            }
        }


        for (int i = 0; i < tree.Count; i++)
        {
            saveTask(tree[i], i, folderName);
        }

    }

    //Saves Task at given index
    public static void saveTask(Task task, int index, string folderName)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        string path = genPath(index, folderName);

        // folderName here is already a full folder path.
        if (!Directory.Exists(folderName))
        {
            Directory.CreateDirectory(folderName);
        }

        // FileMode.Create overwrites any file of the same number.
        FileStream stream = new FileStream(path, FileMode.Create);

        // TaskData reads the i of this task and of its children, so it must be built after the
        // renumbering loop in saveTree.
        TaskData data = new TaskData(task);

        formatter.Serialize(stream, data);
        stream.Close();
    }

}
