/*
 * Makes a button open an existing tree: a click stores its tree number and the name from the
 * nearest treeData in PlayerPrefs, then loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class treeOnClick : MonoBehaviour
{
    public int treeNumber;
    public bool newTree;
    private Button button;
    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        // Buttons marked as new trees get no click listener here.
        if(!newTree){
            button.onClick.AddListener(openTree);
        }
    }

    void openTree(){
        PlayerPrefs.SetInt("Tree Number", treeNumber);
        PlayerPrefs.SetString("Tree Name", GetComponentInParent<treeData>().name);
        openScene();
    }

    private void openScene(){
        SceneManager.LoadScene(1);
    }
}
