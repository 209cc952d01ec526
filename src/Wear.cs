/*
 * Makes a clothing item draggable in the UI. A press raises OnPickup and brings the item to the
 * front, and a drag moves it with the pointer. A release over TargetPile calls Done, which slides
 * the item to TargetObject, shows that target, hides the item, resets its position and raises
 * OnDone. A release anywhere else raises OnRelease and slides the item home. Every slide runs in
 * one coroutine that raises OnTransfered on arrival. That event is shared by the internal
 * completion step and any outside subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;  
using UnityEngine.UI;
    
[RequireComponent(typeof(Image))]  
public class Wear : MonoBehaviour, IEndDragHandler,IDragHandler, IPointerDownHandler, IPointerUpHandler
{  
    /// <summary>
    /// Captured in Start as the home position for ReturnToOrigin.
    /// </summary>
    private Vector2 _InitPos;
    /// <summary>
    /// The sibling index from Start. It is restored after a release or a slide, so draw order goes
    /// back to normal.
    /// </summary>
    private int _InitIndex;
    /// <summary>
    /// Set false by Done or Deactivate, and true again only by Activate.
    /// </summary>
    private bool _Interactive;
   
    public System.Action OnTransfered;
    public Pointer _hand;
    public Animator _pulse;

    public Enums.WearTypes Type;
   
  
    public Collider2D TargetPile;
    public RectTransform TargetObject;
    public Action<Wear> OnPickup;
    public Action<Wear> OnRelease;
    public Action<Wear> OnDone;
    public int Index
    {
        set { transform.SetSiblingIndex(value); }
        get { return transform.GetSiblingIndex(); }
    }
    void Start()
    {  
        _InitPos = transform.position;
        _InitIndex = Index;
        _Interactive = true;
        
        // The target stays hidden until a transfer finishes.
        if(TargetObject)
        TargetObject.gameObject.SetActive(false);
    
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_Interactive)
            return;

        if (TargetPile == null)
            return;

        // The item's own position is tested against the 2D pile collider, so the drop counts only
        // when that point lies inside it.
        if (TargetPile.OverlapPoint(transform.position))
        {
            Done();
        }
        else
        {
            if (OnRelease != null)
                OnRelease(this);
            
            ReturnToOrigin();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_Interactive || GameManager.Instance.mWasher.busy) 
            return;

        if (_hand != null)
            _hand.HideHand();

        if (_pulse != null)
            _pulse.SetBool("Pulse", true);


        if (GetComponent<Animation>())
            GetComponent<Animation>().Play();

        // Moving the item to the last sibling draws it above its siblings while it is held.
        transform.SetAsLastSibling();

        if (OnPickup != null)
            OnPickup.Invoke(this);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_pulse != null)
            _pulse.SetBool("Pulse", false);

        if (!_Interactive || GameManager.Instance.mWasher.busy)
            return;

        Index = _InitIndex;

        // A drag reports its release from OnEndDrag, and only when it misses the pile.
        if (OnRelease != null && !eventData.dragging)
            OnRelease(this);
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (!_Interactive || GameManager.Instance.mWasher.busy)
            return;

        Vector3 newPos = eventData.pressEventCamera.ScreenToWorldPoint(eventData.position);
        // Only x and y follow the pointer. The item keeps its own depth.
        transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
    }
    public void ReturnToOrigin()
    {
         MoveTo(_InitPos);
    }
    void TransferToTarget()
    {
        if (TargetObject == null)
        {
            Debug.Log(name + " TargetObject not set");
            return;
        }

        // MovementComplete is added to the same event outside subscribers use. It removes itself
        // on its first call, so it runs once per transfer.
        OnTransfered += MovementComplete;
        MoveTo(TargetObject.position);
    }
    void MovementComplete()
    {
        OnTransfered -= MovementComplete;
        TargetObject.gameObject.SetActive(true);
        gameObject.SetActive(false);
        // The position is reset while the item is hidden, so it reappears at its origin when
        // re-enabled.
        transform.position = _InitPos;

        if (OnDone != null)
            OnDone(this);
    }
    public void Done()
    {
        // This guard makes repeat calls do nothing until Activate runs.
        if (!_Interactive)
            return;

        _Interactive = false;
        TransferToTarget();
    }
    public void MoveTo(Vector3 pos)
    {
        transform.SetAsLastSibling();
        // Copying the current z means the distance test and the movement work only in x and y.
        pos.z = transform.position.z;  
        // A new move replaces one still running, so only the latest move ends and reports.
        StopAllCoroutines();
        StartCoroutine(_MoveTo(pos, GameManager.Instance.WearMovementSpeed));
    }
    public void Activate()
    {
        _Interactive = true;
    }
    public void Deactivate()
    {
        _Interactive = false;
    }
    IEnumerator _MoveTo(Vector3 pos, float speed)
    {
        // Example: with speed 10 and 0.02 s frames, the item moves 0.2 units a frame. A 2-unit
        // slide takes about 10 frames before it snaps the last 0.1.
        while (Vector3.Distance(transform.position, pos) > 0.1f)
        {
            yield return new WaitForEndOfFrame();
            transform.position = Vector3.MoveTowards(transform.position, pos, speed * Time.deltaTime); 
        }

        transform.position = pos;
        Index = _InitIndex;

        // The event fires on every completed slide, including returns to origin. A subscriber such
        // as the washer's CloseDoor runs on each one.
        if (OnTransfered != null)
            OnTransfered();
    }
}
