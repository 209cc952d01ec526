/*
 * Base for draggable kitchen pieces and drop targets. While CanBeDragged, OnDrag moves the object
 * to the pointer, and OnEndDrag finds a target and asks the subclass's PerformDrop to accept it. A
 * rejected drop sends the object back to its start. Decorations and ingredients find targets by a
 * UI raycast under the mouse. Other types test collider overlap, which handles only the mixer over
 * the bowl and the bowl over the oven. Start records the position and parent that Return restores.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using DG.Tweening;
using UnityEngine.SceneManagement;


public class KitchenDragDropControl : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public KitchenDragDropType DragDropType;

    private Vector3 point;

    /// <summary>
    /// Subclasses set this to false to stay in place; each drag handler returns early while it is
    /// false.
    /// </summary>
    public bool CanBeDragged { get; protected set; }
    public Transform InitialParent { get; private set; }
    public Vector3 StartPos { get; private set; }

    public virtual void OnBeginDrag(PointerEventData dragData)
    {
        if (!CanBeDragged)
        {
            return;
        }
    }

    public virtual void OnDrag(PointerEventData dragData)
    {
        if (!CanBeDragged)
        {
            return;
        }

        // Converts the pointer to world space but keeps the object's own depth, so dragging never
        // changes its z.
        point = Camera.main.ScreenToWorldPoint(dragData.position);
        point.z = gameObject.transform.position.z;

        gameObject.transform.position = point;
    }

    public virtual void OnEndDrag(PointerEventData dropData)
    {
        if (!CanBeDragged)
        {
            return;
        }

        if (dropData.pointerDrag == null)
        {
            Return();
        }

        // Decorations and ingredients are matched by what the UI raycast finds under the mouse;
        // every other type uses collider overlap.
        if (DragDropType == KitchenDragDropType.Decoration || DragDropType == KitchenDragDropType.Ingredient)
        {
            if (!PerformDrop(GetPointGraphicsDropObject()))
            {
                Return();
            }

            return;
        }

        if (!PerformDrop(GetIntersectDropObject()))
        {
            Return();
        }

    }

    private void Start()
    {
        CanBeDragged = true;
        StartPos = gameObject.transform.position;
        InitialParent = gameObject.transform.parent;
    }

    /// <summary>
    /// The default rejects every drop, so a control that does not override it always snaps back.
    /// </summary>
    protected virtual bool PerformDrop(KitchenDragDropControl whereToDrop)
    {
        return false;
    }

    /// <summary>
    /// Walks UI hits under the mouse in event-system order, skipping itself, objects without this
    /// component, decorations, ingredients and controls of its own type; it returns the first one
    /// left, or null.
    /// </summary>
    private KitchenDragDropControl GetPointGraphicsDropObject()
    {
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = Input.mousePosition;

        List<RaycastResult> objectsHit = new List<RaycastResult>();
        EventSystem.current.RaycastAll(ped, objectsHit);

        foreach (RaycastResult result in objectsHit)
        {
            if (result.gameObject == gameObject)
            {
                continue;
            }

            var dropObject = result.gameObject.GetComponent<KitchenDragDropControl>();

            if (dropObject == null || dropObject.DragDropType == KitchenDragDropType.Decoration || dropObject.DragDropType == KitchenDragDropType.Ingredient || dropObject.DragDropType == DragDropType)
            {
                continue;
            }

            return dropObject;
        }

        return null;
    }

    private KitchenDragDropControl GetPointPhysicsDropObject()
    {
        KitchenDragDropControl dropObject = null;
        RaycastHit hit;
        
        if (Physics.Raycast(Input.mousePosition, gameObject.transform.forward, out hit, 100f))
        {
            if (hit.collider != null)
            {
                dropObject = hit.collider.gameObject.GetComponent<KitchenDragDropControl>();
            }
        }

        return dropObject;
    }

	/// <summary>
	/// Checks overlap for only two pairs, the mixer's 2D collider with the bowl's 3D collider and
	/// the bowl's 3D collider with the oven's 2D collider; any other control gets null.
	/// </summary>
	protected KitchenDragDropControl GetIntersectDropObject()
	{
		if (this == KitchenManager.Instance.Mixer) {
			if (gameObject.GetComponent<Collider2D> ().bounds.Intersects (KitchenManager.Instance.Bowl.GetComponent<Collider> ().bounds)) {
				return KitchenManager.Instance.Bowl;
			}
		}

		if (this == KitchenManager.Instance.Bowl) {
			if (gameObject.GetComponent<Collider> ().bounds.Intersects (KitchenManager.Instance.Oven.GetComponent<Collider2D> ().bounds)) {
				return KitchenManager.Instance.Oven;
			}
		}

		return null;
	}

    /// <summary>
    /// Reactivates the object and restores the parent and position recorded in Start, undoing a
    /// drag or a hide.
    /// </summary>
    protected void Return()
    {
        gameObject.SetActive(true);
        gameObject.transform.SetParent(InitialParent);
        gameObject.transform.position = StartPos;
    }
}
