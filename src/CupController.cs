/*
 * Lets a cup be dragged with the mouse, filled by touching sand and emptied onto palisades. Two
 * events show the hint pointers on each press and hide them on each release. Touching sand swaps
 * the cup to its filled child. Touching a palisade while filled swaps the cup back and swaps that
 * palisade's children. When every listed palisade object is active, the phase ends, the cup and
 * hand are hidden and the pointers are cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class CupController : MonoBehaviour
{
    [SerializeField]
    private bool _draggable = false;
    [SerializeField]
    private GameObject _pointer;
    [SerializeField]
    private GameObject _hand;
    [SerializeField]
    private UnityEvent _onStartDrag;
    [SerializeField]
    private UnityEvent _onEndDrag;

    private SandCastlesManager _manager;

    [SerializeField]
    private List<GameObject> _palisades = new List<GameObject>();
    [SerializeField]
    private List<GameObject> _pointers = new List<GameObject>();

    /// <summary>
    /// While true, each dragged frame activates _hand.
    /// </summary>
    private bool _once = true;

    public bool Draggable
    {
        get { return _draggable; }
        set { _draggable = value; }
    }

    private void Start()
    {
        _manager = SandCastlesManager.Instance;

        // The listeners are added in Start, so they run after any listeners set in the inspector.
        _onStartDrag.AddListener(() =>
        {
            for (int i = 0; i < _pointers.Count; i++)
            {
                _pointers[i].SetActive(true);
            }
        });

        _onEndDrag.AddListener(() =>
        {
            for (int i = 0; i < _pointers.Count; i++)
            {
                _pointers[i].SetActive(false);
            }
        });
    }

    private void Update()
    {

        // Every release turns dragging on and hides the pointers, even when no drag was in
        // progress.
        if (Input.GetMouseButtonUp(0))
        {
            _draggable = true;
            _onEndDrag.Invoke();
        }
        if (Input.GetMouseButton(0) && _draggable)
        {
            Vector3 mousePos = Input.mousePosition;
            // A depth of 10 places the cup 10 units in front of the main camera, under the cursor.
            mousePos.z = 10;
            transform.position = Camera.main.ScreenToWorldPoint(mousePos);
            if (Input.GetMouseButtonDown(0))
                _onStartDrag.Invoke();
            _pointer.SetActive(false);
            if (_once)
                _hand.SetActive(true);

        }

        // This runs every frame. An empty palisade list passes at once and ends the phase on the
        // first Update.
        if (CheckIfEnabled())
        {
            _manager.phaseHandler.EndPhase();
            gameObject.SetActive(false);
            _hand.SetActive(false);
            // The hiding listener runs here so the pointers do not stay visible after the cup is
            // deactivated.
            _onEndDrag.Invoke();
        }
    }

    private bool CheckIfEnabled()
    {
       
        for (int i = 0; i < _palisades.Count; i++)
        {
            // This checks each palisade object's own activeSelf, not the children that
            // OnTriggerEnter swaps.
            if (!_palisades[i].activeSelf)
                return false;
        }
        return true;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Sand"))
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(true);
        }

        // The filled-child test means one touch of sand serves one palisade. For example, two
        // palisades need two trips to the sand.
        if (other.CompareTag("Palisade") && transform.GetChild(1).gameObject.activeSelf)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(false);
            other.transform.GetChild(0).gameObject.SetActive(true);
            other.transform.GetChild(1).gameObject.SetActive(false);
        }
    }
}
