using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicks are routed to onClick once, in Start; onClick runs nothing.
/// </summary>
public class ClearSaveHandler : MonoBehaviour
{
    private Button button;
    private TreeController tc;


    // Start is called before the first frame update
    void Start()
    {
        // Expects a Button on this object; Start subscribes the listener once.
        button = GetComponent<Button>();
        button.onClick.AddListener(onClick);
    }

    void onClick()
    {

    }

}
