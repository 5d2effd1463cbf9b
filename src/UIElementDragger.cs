/*
 * Makes a UI element follow the pointer between pointer down and pointer up, placing it 10 units
 * in front of the main camera. It exposes moving, which CameraMovement reads every frame to stop
 * panning while any element is dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIElementDragger : EventTrigger
{
    private UIElementTreeDragger[] treeDrag;

    private bool dragging;
    public bool moving;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        if (dragging)
        {
            transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
            moving = true;
        }
        else
        {
            moving = false;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        dragging = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        dragging = false;
    }

}
