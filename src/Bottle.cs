/*
 * Makes a UI bottle that the player drags onto a target collider. While active, starting a drag
 * opens the bottle and brings it to the front, the bottle then follows the pointer, and each drag
 * step over the target raises OnReady. On release the bottle goes back to the position and
 * rotation recorded in Start, closes, and returns to its original sibling slot. A listener that
 * answers OnReady is expected to call Pour, which deactivates the bottle, parents it to the
 * target, plays its animation and sound, and raises OnDone when the two-second timer ends. Nothing
 * responds to drags until Activate is called, because _Active starts false.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Bottle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Sprite ClosedImage;
    public Sprite OpenedImage;
    public Collider2D Target;
    public Enums.WearTypes Type;
    public Image BottleImage;

    public Action<Bottle> OnDone;
    public Action<Bottle> OnReady;
    public Action<Bottle> OnPickup;

    /// <summary>
    /// These fields hold the home pose captured in Start and used by Return. _Index is the sibling
    /// slot restored after every move so that draw order returns to normal.
    /// </summary>
    private Vector3 _InitPos;
    private Vector3 _InitRot;
    private Transform parent;
    private int _Index;
    private bool _Active;

    // Use this for initialization
    void Start()
    {
        _InitPos = transform.position;
        _InitRot = transform.rotation.eulerAngles;
        CloseBottle();

        _Index = transform.GetSiblingIndex();
    }

    void OpenBottle()
    {
        BottleImage.sprite = OpenedImage;
    }

    void CloseBottle()
    {
        BottleImage.sprite = ClosedImage;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_Active)
        {
            return;
        }
        OpenBottle();
        // Drawing last puts the dragged bottle above its siblings in the UI; _MoveTo later puts
        // back the slot saved in Start.
        transform.SetAsLastSibling();
        if (OnPickup != null)
        {
            OnPickup(this);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_Active)
        {
            return;
        }
        Return();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_Active)
        {
            return;
        }

        var pos = eventData.pressEventCamera.ScreenToWorldPoint(eventData.position);
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);

        // OnReady fires on every drag frame while the bottle's position lies inside Target, so
        // listeners may receive it many times.
        if (Target.OverlapPoint(transform.position))
        {
            if (OnReady != null)
            {
                OnReady(this);
            }
        }
    }

    public void Pour()
    {
        Deactivate();
        transform.position = Target.transform.position;
        // The old parent is kept so that PourTimer can hand the bottle back once the pour ends.
        parent = transform.parent;
        transform.SetParent(Target.transform);
        GetComponent<Animation>().Play();
        StartCoroutine(PourTimer(2));
    }

    private IEnumerator PourTimer(float time)
    {
        var presoundDelay = .5f;
        var pourtime = 1f;
        // With time 2 the stages are 0.5 s of silence, then 1 s of sound, then 2 - 0.5 - 1 = 0.5 s
        // before the bottle is reparented and OnDone fires.
        var last = time - presoundDelay - pourtime;

        yield return new WaitForSeconds(presoundDelay);
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(pourtime);
        GetComponent<AudioSource>().Stop();
        yield return new WaitForSeconds(last);
        transform.SetParent(parent);
        if (OnDone != null)
        {
            OnDone(this);
        }
    }

    public void Activate()
    {
        _Active = true;
    }

    public void Deactivate()
    {
        _Active = false;
    }

    public void MoveTo(Vector3 pos)
    {
        MoveTo(pos, transform.eulerAngles);
    }

    public void MoveTo(Vector3 pos, Vector3 rot)
    {
        StartCoroutine(_MoveTo(pos, rot, GameManager.Instance.BottleMovementSpeed));
    }

    public void Return()
    {
        MoveTo(_InitPos, _InitRot);
    }

    private void Done()
    {
        if (OnDone != null)
        {
            OnDone(this);
        }
    }

    private IEnumerator _MoveTo(Vector3 pos, Vector3 rot, float speed)
    {
        // The bottle moves at speed units per second until it is within 0.1 of pos, then snaps to
        // the exact pose. The same step size is used as radians when rotating the Euler angles as
        // a vector.
        while (Vector3.Distance(transform.position, pos) > .1f)
        {
            yield return new WaitForEndOfFrame();
            transform.position = Vector3.MoveTowards(transform.position, pos, speed*Time.deltaTime);
            transform.eulerAngles = Vector3.RotateTowards(transform.eulerAngles, rot, speed*Time.deltaTime, 0);
        }

        transform.position = pos;
        transform.eulerAngles = rot;
        CloseBottle();
        transform.SetSiblingIndex(_Index);
    }
}
