/*
 * Pans and zooms the main camera from mouse or touch input each frame, unless a UIElementDragger
 * reports it is moving. Update refreshes the list of draggers, runs mouse input when pcInput is
 * set and touch input in either case, then sets movable from the draggers. A drag that starts this
 * frame therefore stops camera motion only from the next frame. One-finger and mouse-button drags
 * move the camera by the world-space gap between the press point and the current pointer; pinch
 * and scroll wheel change the orthographic size through Zoom.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{

    public float zoomSpeed = 10f;
    private float prevLength;
    public float zoomCreep = 10f;
    public float minZoom = 1f;
    public float maxZoom = 2000f;

    public float panSpeed = 10f;
    private bool movable = true;

    public bool pcInput = false;

    /// <summary>
    /// World point under the pointer at press time; moving the camera by start minus current keeps
    /// that same world point under the pointer while the drag lasts.
    /// </summary>
    Vector3 t1StartPos;
    float t2StartPos;

    UIElementDragger[] dragables;
    UIElementTreeDragger[] treeDragables;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        dragables = GameObject.FindObjectsOfType<UIElementDragger>();


        if (movable)
        {
            if (pcInput)
            {
                mouseInput();
            }
            TouchInput();
        }

        // Ends with movable false if any dragger is moving and true otherwise; with no draggers in
        // the scene, movable keeps its last value.
        foreach (UIElementDragger item in dragables)
        {
            if (item.moving)
            {
                movable = false;
                return;
            }
            else
            {
                movable = true;
            }
             
        }

        return;
    }

    void TouchInput()
    {
        if (Input.touchCount == 1)
        {
            // Reads the one-finger drag through the mouse API, which Unity fills from the first
            // touch by default.
            if (Input.GetMouseButtonDown(0))
            {

                t1StartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }

            if (Input.GetMouseButton(0))
            {
                Vector3 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 difference = t1StartPos - targetPos;

                Camera.main.transform.position += difference;


            }
        }

        if (Input.touchCount == 2)
        {
            
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            
            // deltaPosition is the move since last frame, so subtracting it gives where each
            // finger was one frame ago.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;


            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;


            // Positive when the fingers spread: 200 px apart last frame and 220 now gives 20, and
            // with zoomSpeed 10 Zoom takes 200 off the size, so a size of 250 becomes 50.
            float difference = (currentMagnitude - prevMagnitude);

            Zoom(difference * zoomSpeed);
        }
    }

    void mouseInput()
    {
        Zoom(Input.GetAxis("Mouse ScrollWheel") * zoomSpeed);

        if (Input.GetMouseButtonDown(0))
        {

            t1StartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetMouseButton(0))
        {
            Vector3 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 difference = t1StartPos - targetPos;

            Camera.main.transform.position += difference;


        }
    }

    void Zoom(float increment)
    {
        // A smaller orthographic size shows less of the world, so positive increments zoom in; the
        // result is held within minZoom to maxZoom, so 150 minus 200 becomes 1.
        Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize - increment, minZoom, maxZoom);

    }


}
