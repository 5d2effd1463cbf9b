/*
 * Writes the TreeController's task list to disk under the tree's name when the attached button is
 * clicked. Start finds the controller by tag and hooks the click.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SaveHandler : MonoBehaviour
{
    public int folderNum;
    private Button button;
    private TreeController tc;


    // Start is called before the first frame update
    void Start()
    {
        if (!GameObject.FindGameObjectWithTag("TreeController").TryGetComponent<TreeController>(out tc))
        {
            Debug.LogError("Tree Controller Not Found");
        }
        button = GetComponent<Button>();
        button.onClick.AddListener(onClick);
        folderNum = PlayerPrefs.GetInt("Tree Number");
    }

    void onClick()
    {
        saveTree();
    }

    public void saveTree()
    {
        SaveSystem.saveTree(ref tc.tasks, tc.treeName);
    }

}
