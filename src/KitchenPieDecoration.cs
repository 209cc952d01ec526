/*
 * Makes a decoration that is cloned from a palette item and placed on the pie. When a drag starts
 * on an unused item, a fresh copy is left at StartPos while the original is dragged. A drop on the
 * pie adds the item and marks it used; a drop elsewhere destroys it, first taking it off its pie
 * if it was already placed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KitchenPieDecoration : KitchenDragDropControl
{
    private bool IsUsed;

    protected override bool PerformDrop(KitchenDragDropControl whereToDrop)
    {
        if (!IsUsed && (whereToDrop == null || whereToDrop.DragDropType != KitchenDragDropType.Pie))
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
            Destroy(gameObject);
            return false;
        }

        KitchenPie pie = whereToDrop as KitchenPie;

        if (pie == null)
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
            if (IsUsed)
            {
                gameObject.transform.parent.gameObject.GetComponent<KitchenPie>().RemoveDecoration(this);
            }
            Destroy(gameObject);
            // Returns true only for a decoration that was already placed, which is destroyed after
            // leaving its pie.
            return IsUsed;
        }

        // An already used decoration dropped on a pie again is accepted without being added a
        // second time.
        if (IsUsed || pie.AddDecoration(this))
        {
            KitchenManager.Instance.PlayRandomSound(0, "Wow", "Nice", "Allright", "Welldone");
            IsUsed = true;
            return true;
        }
        else
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
            return false;
        }
    }

    public override void OnBeginDrag(PointerEventData dragData)
    {
        if (!CanBeDragged || IsUsed)
        {
            return;
        }

        GameObject go = Instantiate<GameObject>(gameObject, StartPos, Quaternion.identity);
        go.transform.SetParent(transform.parent);
        go.GetComponent<RectTransform>().localScale = Vector3.one;
        go.transform.position = StartPos;
    }
}
