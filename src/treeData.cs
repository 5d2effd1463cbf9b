/*
 * Holds a tree's name and index; treeOnClick reads the name from this object or a parent.
 */
using UnityEngine;
[System.Serializable]
public class treeData: MonoBehaviour
{
    public string name;
    public int index;
}
