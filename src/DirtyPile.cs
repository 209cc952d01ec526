/*
 * Tracks the laundry still to be sorted. One instance-style component keeps separate working lists
 * for white and colored Wear, copied from the inspector arrays in Awake. Each Wear's OnDone goes
 * to TransferWear, which plays a random clip, removes the item from its list, calls its Done, and
 * raises the matching empty event, then OnEmpty once both lists are empty. OnRelease only plays
 * the miss clip. Clips are fetched from GameManager in Start, so sounds depend on that manager
 * being ready by then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class DirtyPile : MonoBehaviour, IMoveHandler
{
    public Wear[] White;
    public Wear[] Colored;

    private static DirtyPile _instance;

    private List<Wear> _White;
    private List<Wear> _Colored;

    public static DirtyPile Instance
    {
        get { return _instance; }
    }

    private AudioClip[] clips;
    private AudioClip[] missclips;

    public Action OnColoredEmpty;
    public Action OnWhiteEmpty;
    public Action OnEmpty;

    void Awake()
    {
        // Only the first instance becomes Instance; a later one still builds its own lists and
        // subscriptions.
        if (_instance == null)
        {
            _instance = this;
        }

        _White = new List<Wear>(White);
        _Colored = new List<Wear>(Colored);

        foreach (var wear in _White)
        {
            wear.OnDone += TransferWear;
            wear.OnRelease += OnWearMiss;
        }

        foreach (var wear in _Colored)
        {
            wear.OnDone += TransferWear;
            wear.OnRelease += OnWearMiss;
        }
    }

    void Start()
    {
        clips = GameManager.Instance.GetClips(3, 4, 5, 6, 7, 8, 20);
        missclips = GameManager.Instance.GetClips(23);
    }

    public void OnMove(AxisEventData eventData)
    {
        Debug.Log(eventData.moveVector);
    }

    public void OnWearMiss(Wear wear)
    {
        PlayRandom(missclips);
    }

    public void TransferWear(Wear wear)
    {
        PlayRandom(clips);
        // Unsubscribing first means a second OnDone from the same item is no longer routed here,
        // while its OnRelease stays subscribed.
        wear.OnDone -= TransferWear;
        switch (wear.Type)
        {
            case Enums.WearTypes.Colored:
                if (_Colored.Contains(wear))
                {
                    _Colored.Remove(wear);
                    wear.Done();
                }
                // This test runs even when the item was not in the list, so OnColoredEmpty is
                // raised on any colored transfer while that list is empty. The white branch tests
                // only after a real removal.
                if (_Colored.Count == 0 && OnColoredEmpty != null)
                {
                    OnColoredEmpty();
                }
                break;
            case Enums.WearTypes.White:
                if (_White.Contains(wear))
                {
                    _White.Remove(wear);
                    wear.Done();
                    if (_White.Count == 0 && OnWhiteEmpty != null)
                    {
                        OnWhiteEmpty();
                    }
                }
                break;
        }

        if (_White.Count == 0 && _Colored.Count == 0 && OnEmpty != null)
        {
            OnEmpty();
        }
    }

    private void PlayRandom(AudioClip[] c)
    {
        if (GetComponent<AudioSource>() != null)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
            // may be picked.
            GetComponent<AudioSource>().clip = c[Random.Range(0, c.Length)];
            GetComponent<AudioSource>().Play();
        }
    }

    private void Stop()
    {
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().Stop();
        }
    }
}
