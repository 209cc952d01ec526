/*
 * Moves a bucket with the mouse and swaps each tagged tower's visual children when the bucket
 * touches it. When every listed tower object is active, it ends the current phase through the
 * manager and hides itself. Dragging needs a mouse release before it starts. After that, a held
 * button keeps the bucket under the cursor.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class BucketPlacementController : MonoBehaviour
{
    [SerializeField]
    private bool _draggable = false;
    [SerializeField]
    private UnityEvent _onStart;
    [SerializeField]
    private GameObject _pointer;
    [SerializeField]
    private GameObject _pointerC;

    private SandCastlesManager _manager;

    [SerializeField]
    private List<GameObject> _towers = new List<GameObject>();

    public bool Draggable
    {
        get { return _draggable; }
        set { _draggable = value; }
    }

    private void Start()
    {
        _manager = SandCastlesManager.Instance;
    }

    private void Update()
    {
        // Any release turns dragging on, so a press that comes before the first release does not
        // move the bucket.
        if (Input.GetMouseButtonUp(0))
            _draggable = true;
        

        if (Input.GetMouseButton(0) && _draggable)
        {
            Vector3 mousePos = Input.mousePosition;
            // With z set to 10, ScreenToWorldPoint puts the bucket 10 units in front of the main
            // camera, under the cursor.
            mousePos.z = 10;
            transform.position = Camera.main.ScreenToWorldPoint(mousePos);
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(true);
            // This is true only on the frame of the press, so _onStart fires once per press and
            // not on every held frame.
            if (Input.GetMouseButtonDown(0))
                _onStart.Invoke();
            _pointer.SetActive(false);

        }

        // This check runs every frame. An empty tower list passes at once, which ends the phase on
        // the first Update.
        if (CheckIfEnabled())
        {
            _manager.phaseHandler.EndPhase();
            // Deactivating the object stops Update, so EndPhase is reached once for each time the
            // object is enabled.
            gameObject.SetActive(false);
            _pointerC.SetActive(true);
        }
    }

    private bool CheckIfEnabled()
    {

        for (int i = 0; i < _towers.Count; i++)
        {
            // This reads each tower object's own activeSelf, not the children that OnTriggerEnter
            // swaps.
            if (!_towers[i].activeSelf)
                return false;
        }
        return true;
    }

    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Tower"))
        {
            other.transform.GetChild(0).gameObject.SetActive(true);
            other.transform.GetChild(1).gameObject.SetActive(false);
        }

    }
}
