using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicks are routed to onClick once, in Start; onClick empties the open tree's save folder.
/// </summary>
public class ClearSaveHandler : MonoBehaviour
{
    private Button button;
    private TreeController tc;


    // Start is called before the first frame update
    void Start()
    {
        if (!GameObject.FindGameObjectWithTag("TreeController").TryGetComponent<TreeController>(out tc))
        {
            Debug.LogError("Tree Controller Not Found");
        }
        // Expects a Button on this object; Start subscribes the listener once.
        button = GetComponent<Button>();
        button.onClick.AddListener(onClick);
    }

    void onClick()
    {
        // The tasks on screen stay; a later Load finds no save.
        SaveSystem.deleteSave(tc.treeName);
        SaveSystem.genFolder(tc.treeName);
    }

}
