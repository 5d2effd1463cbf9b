/*
 * Loads the scene with the given build index, replacing the current scene.
 */
using UnityEngine;

public class TreeSwitcher : MonoBehaviour
{
    public void sceneSwitcher(int scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }
}
