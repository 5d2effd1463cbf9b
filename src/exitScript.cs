/*
 * Quits the running application when Exit is called; the editor ignores this.
 */
using UnityEngine;

public class exitScript : MonoBehaviour
{

    public void Exit()
    {
        Application.Quit();
    }

}
