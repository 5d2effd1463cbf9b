/*
 * Fills the tree list with one item per folder in the persistent data path, giving each item its
 * index and the folder name as its label. The treeData of each item is kept in trees. Index i
 * matches getFolderNameAtIndex(i).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreeManager : MonoBehaviour
{
    public static TreeManager singelton;
    public GameObject treeItem;
    public List<treeData> trees = new List<treeData>();

    void Start()
    {
        int count = SaveSystem.getNumOfSaves();
        for (int i = 0; i < count; i++)
        {
            addTreeItem(i);
        }

    }


    public void addTreeItem(int index)
    {
        GameObject temp = Instantiate(treeItem, this.gameObject.transform);
        temp.GetComponentInChildren<treeOnClick>().treeNumber = index;
        treeData TD = temp.GetComponentInChildren<treeData>();
        TD.index = index;
        TD.name = SaveSystem.getFolderNameAtIndex(index);
        temp.GetComponentInChildren<Text>().text = TD.name;

        trees.Add(TD);
    }
}
