/*
 * Runs a washing-machine step for one load at a time. LoadDirtyWear records the wear, chooses the
 * matching bottle, shows its hint hand, closes the door, opens the detergent container and marks
 * the machine busy. The bottle events then play a right or wrong sound on pickup, pour on ready
 * and flag a failure if the type differs. On done they close the container and start blinking the
 * power button. Wash runs a timed cycle. At the end it either reports failure or releases the
 * clean pile of that type and raises that type's completion. OnComplete fires once both types are
 * washed in a session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Washer : MonoBehaviour
{
    public Button PowerButton;
    public GameObject DoorOpened;
    public GameObject DoorClosed;
    public GameObject ContOpened;
    public GameObject ContClosed;
    public Wear WhiteCleanPile;
    public Wear ColoredCleanPile;
    public GameObject DirtyColored;
    public GameObject DirtyWhite;
    public AnimationClip Activate;
    public AnimationClip Washing;
    public Bottle White;
    public Pointer _whiteHand;
    public Bottle Colored;
    public Pointer _colouredHand;
    public System.Action OnComplete;
    public System.Action OnCompleteWhite;
    public System.Action OnCompleteColored;
    public System.Action OnFailure;
    public AudioClip WorkSound;
    public bool busy;
    /// <summary>
    /// While true, Update steps the power button through btnColor.
    /// </summary>
    private bool animatePowerButton;
    /// <summary>
    /// This is set only by LoadDirtyWear. LoadCont dereferences it, so a load must happen first.
    /// </summary>
    private Bottle needed;
    private Wear prepared;
    private bool whiteWashed;
    private bool coloredWashed;
    /// <summary>
    /// Set by a wrong bottle and cleared when the washer is activated for a new session.
    /// </summary>
    private bool failure;
    /// <summary>
    /// Seconds between colour steps while the power button blinks.
    /// </summary>
    public float chColor;
    public Color[] btnColor;
    private float curTime;
    /// <summary>
    /// Starts at 0, so the first step shows btnColor[1].
    /// </summary>
    private int curColor;

    void CloseDoor()
    {
        DoorOpened.SetActive(false);
        DoorClosed.SetActive(true);
    }

    void OpenDoor()
    {
        DoorOpened.SetActive(true);
        DoorClosed.SetActive(false);
    }

    void OpenCont()
    {
        ContOpened.SetActive(true);
        ContClosed.SetActive(false);
    }

    void CloseCont()
    {
        ContOpened.SetActive(false);
        ContClosed.SetActive(true);
    }

    public bool isOpened
    {
        get { return DoorOpened.activeSelf; }
        set { if (value) OpenDoor(); else CloseDoor(); }
    }

    public bool isContOpened
    {
        get { return ContOpened.activeSelf; }
        set { if (value) OpenCont(); else CloseCont(); }
    }

    public void Wash(float time)
    {
        // Clears busy so Wear drags are accepted again while the machine runs.
        busy = false;
        // Making the button non-interactable stops a second press from starting another timer
        // while this cycle runs.
        PowerButton.interactable = false;
        animatePowerButton = false;
        StartCoroutine(WasherTimer(time));
    }

    IEnumerator WasherTimer(float time)
    {
        Animation anim = GetComponent<Animation>();
        AudioSource source = GetComponent<AudioSource>();

        anim.clip = Washing;
        anim.Play();
        source.clip = WorkSound;
        source.loop = true;
        source.Play();

        yield return new WaitForSeconds(time);

        // failure was set by OnBottleReady when the poured bottle's type differed from the loaded
        // wear.
        if (failure)
        {
            if (OnFailure != null)
                OnFailure();
        }
        else
        {
            // Types other than White and Colored fall through, so no pile is released and no
            // per-type callback fires.
            switch (prepared.Type)
            {
                case Enums.WearTypes.White:
                    whiteWashed = true;
                    OpenDoor();
                    DirtyWhite.SetActive(false);
                    // The pile appears at the washer and slides back to its own start position. It
                    // cannot be dragged during that slide, and the door closes when it arrives.
                    WhiteCleanPile.transform.position = transform.position;
                    WhiteCleanPile.gameObject.SetActive(true);
                    WhiteCleanPile.Deactivate();
                    // Removed first, so repeated washes of the same pile keep a single handler.
                    WhiteCleanPile.OnTransfered -= CloseDoor;
                    WhiteCleanPile.OnTransfered += CloseDoor;
                    WhiteCleanPile.ReturnToOrigin();

                    if (OnCompleteWhite != null)
                        OnCompleteWhite();
                    break;

                case Enums.WearTypes.Colored:
                    coloredWashed = true;
                    OpenDoor();
                    DirtyColored.SetActive(false);
                    ColoredCleanPile.transform.position = transform.position;
                    ColoredCleanPile.gameObject.SetActive(true);
                    ColoredCleanPile.Deactivate();
                    ColoredCleanPile.OnTransfered -= CloseDoor;
                    ColoredCleanPile.OnTransfered += CloseDoor;
                    ColoredCleanPile.ReturnToOrigin();

                    if (OnCompleteColored != null)
                        OnCompleteColored();
                    break;
            }
        }

        // Animation and sound stop after either branch, so a failed cycle also goes quiet.
        anim.Stop();
        source.loop = false;
        source.Stop();

        // Both flags are cleared only by ActivateWasher, so the two types can be washed in either
        // order within one session.
        if (whiteWashed && coloredWashed && OnComplete != null)
            OnComplete();
    }

    void Awake()
    {
        isOpened = false;
        isContOpened = false;
        PowerButton.interactable = false;
        animatePowerButton = false;

        // Both bottles stay inert until a load activates them.
        White.Deactivate();
        Colored.Deactivate();

        // Handlers are added once here and shared by both bottles. The bottle passed in tells them
        // which one fired.
        White.OnDone += OnBottleDone;
        White.OnReady += OnBottleReady;
        White.OnPickup += OnBottlePickedup;
        Colored.OnDone += OnBottleDone;
        Colored.OnReady += OnBottleReady;
        Colored.OnPickup += OnBottlePickedup;

        busy = false;
        // Loading the countdown with chColor makes the first colour step wait a full interval.
        curTime = chColor;
    }

    public void LoadDirtyWear(Wear wear)
    {
        Play(11);
        prepared = wear;
        // Both bottles are enabled so the player can choose the wrong one. The mistake is caught
        // in OnBottleReady.
        White.Activate();
        Colored.Activate();

        switch (wear.Type)
        {
            case Enums.WearTypes.White:
                needed = White;
                _whiteHand.ShowHand();
                break;
            case Enums.WearTypes.Colored:
                needed = Colored;
                _colouredHand.ShowHand();
                break;
        }

        CloseDoor();
        OpenCont();
        // While busy, Wear ignores presses and drags, because it reads the washer's busy flag
        // through GameManager.
        busy = true;
    }

    public void LoadCont(Bottle bottle)
    {
        // The power button becomes available only for the bottle chosen in LoadDirtyWear.
        if (needed.Equals(bottle))
        {
            PowerButton.interactable = true;
            animatePowerButton = true;
        }
    }

    public void ActivateWasher()
    {
        // busy is cleared twice; the second assignment changes nothing.
        busy = false;
        GetComponent<Animation>().clip = Activate;
        GetComponent<Animation>().Play();
        gameObject.SetActive(true);
        whiteWashed = false;
        coloredWashed = false;
        failure = false;
        busy = false;
    }

    void OnBottleDone(Bottle bottle)
    {
        CloseCont();
        // The button is enabled whatever bottle was poured. The outcome is settled later from the
        // failure flag.
        PowerButton.interactable = true;
        White.Deactivate();
        Colored.Deactivate();
        _whiteHand.HideHand();
        _colouredHand.HideHand();
        bottle.Return();
        animatePowerButton = true;
    }

    void OnBottleReady(Bottle bottle)
    {
        // Unsubscribing before pouring means later ready events from this bottle do not reach this
        // handler.
        bottle.OnReady -= OnBottleReady;
        bottle.Pour();

        if (bottle.Type != prepared.Type)
            failure = true;
    }

    void OnBottlePickedup(Bottle bottle)
    {
        // Before any load, pickups make no sound.
        if (prepared == null)
            return;

        if (bottle.Type == prepared.Type)
            Play(12);
        else
            Play(13);
    }

    void Play(int id)
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
        {
            // The current clip is stopped and replaced, so this also cuts off any sound that is
            // already playing.
            source.Stop();
            AudioClip clip = GameManager.Instance.GetClip(id);
            source.clip = clip;
            source.Play();
        }
    }

    void Update()
    {
        if (animatePowerButton)
        {
            // Example: with chColor 0.5 and three colours, the button shows index 1 after 0.5 s, 2
            // after 1.0 s and 0 after 1.5 s.
            curTime -= Time.deltaTime;
            if (curTime < 0f)
            {
                curTime = chColor;
                curColor++;
                // The index wraps to 0 at the end, so btnColor must hold at least one colour while
                // blinking.
                if (curColor == btnColor.Length)
                    curColor = 0;

                PowerButton.image.color = btnColor[curColor];
            }
        }
    }
}
