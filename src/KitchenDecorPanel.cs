/*
 * A drag-drop control whose Start turns dragging off, so the drag handlers ignore it.
 */
using UnityEngine;

public class KitchenDecorPanel : KitchenDragDropControl
{
    private void Start()
    {
        CanBeDragged = false;
    }

}
