/*
 * Makes the mixer a drag-and-drop tool that accepts only a bowl that is filled but not yet mixed.
 * A valid drop, whether on release or during the drag, stops the mixer's idle animation, turns off
 * dragging, and runs two parallel two-second coroutines: the bowl's Mix and this sprite cycle. Any
 * other target plays negative feedback, and the drop returns false to the base handling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KitchenMixer : KitchenDragDropControl
{
    public Sprite[] animationSprites;

    private Image image;

    protected override bool PerformDrop(KitchenDragDropControl whereToDrop)
    {
        if (whereToDrop == null || whereToDrop.DragDropType != KitchenDragDropType.Bowl)
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
            return false;
        }


        KitchenBowl bowl = (KitchenBowl)whereToDrop;

        if (CheckMix(bowl))
        {
            GetComponent<Animation>().Stop();

            // Turning dragging off here keeps later drag steps from starting a second mix while
            // this one runs.
            CanBeDragged = false;
            KitchenManager.Instance.PlaySound("Mixer");
            StartCoroutine(bowl.Mix(2));
            StartCoroutine(AnimateMix(2));

            return true;
        }
        else
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
            return false;
        }
    }

    public override void OnDrag(PointerEventData dragData)
    {
        if (!CanBeDragged)
        {
            return;
        }

        base.OnDrag(dragData);

        // A ready bowl is tested on every drag step, so the mix starts as soon as the mixer
        // overlaps it, without waiting for release; any other drop is judged once, on release.
        KitchenBowl bowl = GetIntersectDropObject() as KitchenBowl;
        if (CheckMix(bowl))
        {
            PerformDrop(bowl);
        }
    }

    public IEnumerator AnimateMix(float seconds)
    {
        // The mixer is reparented to the manager's Bowl, not to the bowl passed to the drop, and
        // placed at its center.
        gameObject.transform.SetParent(KitchenManager.Instance.Bowl.gameObject.transform);
        gameObject.transform.position = KitchenManager.Instance.Bowl.gameObject.transform.position;

        if (image == null)
        {
            image = gameObject.GetComponent<Image>();
        }

        int i = 0;
        // Shows one sprite per frame and wraps to 0 past the end. seconds counts down by frame
        // time, so 2 seconds at 60 fps gives about 120 frames.
        while (seconds > 0)
        {
            if (i >= animationSprites.Length)
            {
                i = 0;
            }

            image.sprite = animationSprites[i];
            image.overrideSprite = animationSprites[i];

            i++;
            seconds -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The cycle ends on the first sprite, then Return sends the mixer back.
        image.sprite = animationSprites[0];
        image.overrideSprite = animationSprites[0];

        Return();
    }

    private bool CheckMix(KitchenBowl bowl)
    {
        if (bowl == null || !bowl.IsFilled || bowl.IsMixed)
        {
            return false;
        }

        return true;
    }
}
