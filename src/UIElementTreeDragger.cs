/*
 * Tracks a press on a task's handle. On pointer down it regroups the enclosing Task's subtree
 * under that task's transform, and on pointer up it returns each descendant to its own parent.
 * moving mirrors the press each frame, and nothing here moves the element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIElementTreeDragger : EventTrigger
{
    private bool dragging;
    public bool moving;
    public Task t;
    // Start is called before the first frame update
    void Start()
    {
        t = gameObject.GetComponentInParent<Task>();
    }

    // Update is called once per frame
    public void Update()
    {
        if (dragging)
        {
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
        t.SetParentInChildren(t.transform);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        dragging = false;
        t.RemoveParentInChildren();
    }

    public bool getDragging()
    {
        return dragging;
    }


}
