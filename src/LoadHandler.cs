using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LoadHandler : MonoBehaviour
{
    public int folderNum;
    private Button button;
    private TreeController tc;


    // Start is called before the first frame update
    void Start()
    {
        // Needs exactly one object tagged TreeController in the scene.
        if (!GameObject.FindGameObjectWithTag("TreeController").TryGetComponent<TreeController>(out tc))
        {
            Debug.LogError("Tree Controller Not Found");
        }
        button = GetComponent<Button>();
        button.onClick.AddListener(onClick);
        // Read from PlayerPrefs at start, overriding any inspector value.
        folderNum = PlayerPrefs.GetInt("Tree Number");
    }

    void onClick()
    {
        // Reloads the tree named by the controller's treeName.
        tc.loadTasks();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
