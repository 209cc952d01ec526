/*
 * Acts as the fixed drop target for decorations, keeping a list of those accepted and taking them
 * as children. Both methods return false for null, and removal also returns false when the
 * decoration is not in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class KitchenPie : KitchenDragDropControl
{
    List<KitchenPieDecoration> Decorations = new List<KitchenPieDecoration>();

    void Start()
    {
        CanBeDragged = false;
    }

    public bool AddDecoration(KitchenPieDecoration decoration)
    {
        if (decoration == null)
        {
            return false;
        }


        Decorations.Add(decoration);
        // Reparenting is what RemoveDecoration's caller relies on to find this pie via
        // transform.parent.
        decoration.transform.SetParent(transform);

        return true;
    }

    public bool RemoveDecoration(KitchenPieDecoration decoration)
    {
        if (decoration == null)
        {
            return false;
        }

        return Decorations.Remove(decoration);
    }
}
