/*
 * Graphic raycaster whose priority among raycasters is set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldRaycaster : GraphicRaycaster
{
    [SerializeField]
    private int SortOrder;

    public override int sortOrderPriority => SortOrder;
}
