using UnityEngine;

/// <summary>
/// Component with no behaviour; Start and Update have empty bodies.
/// </summary>
public class Movement : MonoBehaviour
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
