/*
 * Deletes the save folder named by the enclosing treeData, then destroys that object.
 */
using UnityEngine;

public class RemoveTree : MonoBehaviour
{

    public void removeTree()
    {
        SaveSystem.deleteSave(this.GetComponentInParent<treeData>().name);
        Destroy(this.GetComponentInParent<treeData>().gameObject);

    }

}
