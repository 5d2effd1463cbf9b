using UnityEngine;
using UnityEngine.Android;

/// <summary>
/// Component with no behaviour; Start and Update have empty bodies.
/// </summary>
public class PermissionsHandler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
