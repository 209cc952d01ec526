/*
 * Makes an ingredient that is dragged into the bowl, where the bowl's AddIngredient decides
 * whether it is the right one. A correct drop marks it used, stops dragging and its pulse, and
 * plays praise; a wrong drop only plays negative feedback. After Animate is called, Update pulses
 * its scale between MinScale and MaxScale once per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KitchenPieIngredient : KitchenDragDropControl
{
    public KitchenIngredientType IngredientType;
    float time;
    bool isAnimating;
    public float MaxScale = 0.2f;
    public float MinScale = 0.1f;

    public bool IsUsed { get; private set; }

    protected override bool PerformDrop(KitchenDragDropControl whereToDrop)
    {
        if (whereToDrop == null || whereToDrop.DragDropType != KitchenDragDropType.Bowl)
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
            return false;
        }

        KitchenBowl bowl = (KitchenBowl)whereToDrop;

        if (bowl == null)
        {
            return false;
        }

        bool isCorrect = bowl.AddIngredient(this);

        if (isCorrect)
        {
            KitchenManager.Instance.PlayRandomSound(0, "Wow", "Nice", "Allright", "Welldone");
            IsUsed = true;
            CanBeDragged = false;
            StopAnimation();
        }
        else
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
        }
        return isCorrect;
    }

    void Update()
    {
        if (isAnimating)
        {
            PlayAnimation();
        }
    }

    public void StopAnimation()
    {
        gameObject.transform.localScale = new  Vector3(MaxScale, MaxScale, MaxScale);
        isAnimating = false;
        time = 0;
    }

    public void Animate()
    {
        isAnimating = true;
    }

    /// <summary>
    /// time climbs from 0 to 1 and wraps. Below 0.5 the scale grows from MinScale to MaxScale, and
    /// after that it shrinks back. With the defaults, at time 0.25 the scale is 0.1 + 0.1 * 0.5 =
    /// 0.15. Z stays 1, while StopAnimation sets all three axes to MaxScale.
    /// </summary>
    void PlayAnimation()
    {
        if (time >= 1)
        {
            time = 0;
        }

        if(time < 0.5f)
        {
            time += Time.deltaTime;
            time = Mathf.Clamp(time, 0, 1);
            var scale = Mathf.Lerp(MinScale, MaxScale, time * 2);
            gameObject.transform.localScale = new Vector3(scale, scale, 1);
        }
        else
        {
            time += Time.deltaTime;
            time = Mathf.Clamp(time, 0, 1);
            var scale = Mathf.Lerp(MaxScale, MinScale,(time-0.5f)*2); 
            gameObject.transform.localScale = new Vector3(scale, scale, 1);
        }
    }
}
