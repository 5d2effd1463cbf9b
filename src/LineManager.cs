/*
 * Creates line bars from linePrefab under this object, placed first so they draw behind sibling
 * UI.
 */
using UnityEngine;

public class LineManager : MonoBehaviour
{

    public GameObject linePrefab;
    private LineBetweenObjects newLine;

    public LineBetweenObjects addLine(GameObject ob1, GameObject ob2)
    {
        GameObject temp = Instantiate(linePrefab, transform);
        newLine = temp.GetComponent<LineBetweenObjects>();
        newLine.transform.SetAsFirstSibling();
        newLine.SetObjects(ob1, ob2);
        return newLine;
    }

}
