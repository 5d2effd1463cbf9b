/*
 * Turns a typed name into a new tree: a non-empty name not already saved is stored in PlayerPrefs
 * with the next tree number, given a save folder, and then scene 1 loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class nameNewTree : MonoBehaviour
{
    public InputField input;
    public Button continueButton;
    [SerializeField]
    private int treeNumber;
    void Start()
    {
        // This is read only once at Start, so the save count at that moment becomes the new tree's
        // number.
        treeNumber = SaveSystem.getNumOfSaves();
        input.onEndEdit.AddListener(openNewTree);
    }
    public void openNewTree(string str){
        // An empty name or a saved tree's name opens nothing, so no save is cleared.
        if (str == "" || SaveSystem.getIsSaved(str))
        {
            return;
        }
        Debug.Log(treeNumber);
        PlayerPrefs.SetInt("Tree Number", treeNumber);
        PlayerPrefs.SetString("Tree Name", str);
        SaveSystem.genFolder(str);
        openScene();
    }

    public void openNewTree(Text strText){
        openScene();
    }

    private void openScene(){
        SceneManager.LoadScene(1);
    }
}
