/*
 * Stretches and turns this UI image each frame into a bar 5 units thick between the two
 * RectTransforms given to SetObjects. It only does this while both objects exist and are active.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineBetweenObjects : MonoBehaviour
{
    public GameObject line;

    private Image image;
    private RectTransform rectTransform;

    private RectTransform object1;
    private RectTransform object2;


    // Start is called before the first frame update
    void Start()
    {
        image = this.GetComponent<Image>();
        rectTransform = this.GetComponent<RectTransform>();
    }

    public void SetObjects(GameObject one, GameObject two)
    {
        object1 = one.GetComponent<RectTransform>();
        object2 = two.GetComponent<RectTransform>();
        // Orders the pair so object1 is the leftmost at setup, making the x difference in Update
        // nonnegative at that moment.
        if (object1.localPosition.x > object2.localPosition.x)
        {
            RectTransform temp = object1;
            object1 = object2;
            object2 = temp;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (object1 != null && object2 != null && object1.gameObject.activeSelf && object2.gameObject.activeSelf)
        {
            rectTransform.position = (object1.position + object2.position) / 2;
            Vector3 difference = object2.position - object1.position;
            rectTransform.sizeDelta = new Vector3(difference.magnitude, 5);
            // Atan of dy/dx gives radians in the range -90 to 90 degrees once converted, which
            // covers every direction of a line with no arrow; with dx 0 and dy nonzero the
            // division gives infinity and the angle is 90.
            rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 180 * Mathf.Atan(difference.y / difference.x) / Mathf.PI));
        }


    }
}
