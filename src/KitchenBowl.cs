/*
 * The bowl accepts dragged ingredients for the recipe of its PieType, which ChoosePiePopup sets
 * first. The fourth accepted ingredient fills it. Mix then loops sprite frames, marks the bowl
 * mixed and opens the oven. Once mixed, the bowl can be dragged onto the oven, which takes it
 * while it hides. Cook marks it cooked, brings it back and shows the finished pie. The flags
 * advance in the order IsFilled, IsMixed, IsCooked, and SetVisual draws the furthest of them
 * reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using DG.Tweening;

public class KitchenBowl : KitchenDragDropControl
{
    public KitchenOven Oven;

    /// <summary>
    /// Frame sets that AnimateMix cycles through, one frame per rendered frame, wrapping to the
    /// first after the last.
    /// </summary>
    public Sprite[] appleAnimationSprites;
    public Sprite[] chocoAnimationSprites;
    public Sprite[] cheeseAnimationSprites;

    public PieType PieType;
    public KitchenIngredientPanel IngredientPanel;

	public Sprite ApplePieSprite;
	public Sprite CheesePieSprite;
	public Sprite ChocoPieSprite;
	public Sprite MixedAppleSprite;
	public Sprite MixedCheeseSprite;
	public Sprite MixedChocoSprite;
    
    public Image BowlImage;
    public Image FrontImage;
    public Image BackImage;
    public Image MixImage;

    /// <summary>
    /// Four-type recipes built in Awake and read by AddIngredient and PlayIngredientAnimation, so
    /// they are null before Awake runs.
    /// </summary>
    public List<KitchenIngredientType> AppleIngredients { get; private set; }
    public List<KitchenIngredientType> CheeseIngredients { get; private set; }
    public List<KitchenIngredientType> ChocoIngredients { get; private set; }

    /// <summary>
    /// Set when the fourth ingredient is accepted; it blocks further adds and is required by Mix.
    /// </summary>
    public bool IsFilled { get; private set; }

    /// <summary>
    /// IsMixed is set at the end of AnimateMix and is required for the oven drop and for Cook;
    /// IsCooked makes SetVisual show the finished pie.
    /// </summary>
    public bool IsMixed { get; private set; }
	public bool IsCooked { get; private set; }

    /// <summary>
    /// Ingredients accepted so far; their count reaching 4 marks the bowl filled.
    /// </summary>
    private List<KitchenPieIngredient> Ingredients = new List<KitchenPieIngredient>();

    private void Awake()
    {
        AppleIngredients = new List<KitchenIngredientType> {
            KitchenIngredientType.Apple,
            KitchenIngredientType.Flour,
            KitchenIngredientType.Butter,
            KitchenIngredientType.Sugar
        };

        CheeseIngredients = new List<KitchenIngredientType> {
            KitchenIngredientType.Cheese,
            KitchenIngredientType.Biscuits,
            KitchenIngredientType.Butter,
            KitchenIngredientType.Sugar
        };

        ChocoIngredients = new List<KitchenIngredientType> {
            KitchenIngredientType.Chocolate,
            KitchenIngredientType.Flour,
            KitchenIngredientType.Butter,
            KitchenIngredientType.Egg
        };
    }

    /// <summary>
    /// The panel animates only the listed ingredients that are not yet used and stops the rest.
    /// </summary>
    public void PlayIngredientAnimation()
    {
        switch (PieType)
        {
            case PieType.Apple:
                IngredientPanel.PlayAnimation(AppleIngredients);
                break;

            case PieType.Cheese:
                IngredientPanel.PlayAnimation(CheeseIngredients);
                break;

            case PieType.Choco:
                IngredientPanel.PlayAnimation(ChocoIngredients);
                break;
        }
    }

    protected override bool PerformDrop(KitchenDragDropControl whereToDrop)
    {
        // Rejects drops onto nothing, onto anything not typed Oven, or before mixing ends, with a
        // negative sound; returning false makes OnEndDrag send the bowl back.
        if (whereToDrop == null || !IsMixed || whereToDrop.DragDropType != KitchenDragDropType.Oven)
        {
            KitchenManager.Instance.PlaySound("NegativeFeedback");
            return false;
        }

        var oven = (KitchenOven)whereToDrop;

        if (oven == null)
        {
            return false;
        }

        // The oven keeps the bowl, which then stops dragging and hides until Cook calls Return,
        // which reactivates it.
        oven.SetBowl(this);

        // Stops the animation that Mix started after mixing.
        GetComponent<Animation>().Stop();

        CanBeDragged = false;
        Hide();
        return true;
    }

    /// <summary>
    /// Coroutine that hides the loose ingredients, makes MixImage opaque and loops the frames for
    /// the pie type for about the given seconds. Example: with 4 frames over 10 rendered frames it
    /// shows frames 0,1,2,3,0,1,2,3,0,1, then marks the bowl mixed.
    /// </summary>
    public IEnumerator AnimateMix(float seconds)
    {
        Ingredients.ForEach(i => i.gameObject.SetActive(false));
        MixImage.color = new Color(1f, 1f, 1f, 1f);

        // Single-frame fallback holding the current sprite, kept when PieType matches no case
        // below.
        Sprite[] animationSprites = new[] { MixImage.sprite };

        switch (PieType)
        {
            case PieType.Apple:
                animationSprites = appleAnimationSprites;
                break;

            case PieType.Cheese:
                animationSprites = cheeseAnimationSprites;
                break;

            case PieType.Choco:
                animationSprites = chocoAnimationSprites;
                break;
        }


        int index = 0;

        while (seconds > 0f)
        {
            if (index >= animationSprites.Length)
            {
                index = 0;
            }

            MixImage.sprite = animationSprites[index];
            MixImage.overrideSprite = animationSprites[index];

            index++;

            // Counts down by real frame time, so the length follows seconds rather than frame
            // count; with seconds at 0 or less the loop never runs and the bowl is marked mixed at
            // once.
            seconds -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        IsMixed = true;

        SetVisual();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
	}

	/// <summary>
	/// Cooked puts the pie sprite on BowlImage and hides the front, back and mix layers; mixed puts
	/// the mixed sprite on an opaque MixImage; with neither flag set nothing changes.
	/// </summary>
	public void SetVisual()
	{
		if (IsCooked) {
			
			switch (PieType) {
				case PieType.Apple:
					BowlImage.gameObject.SetActive(true);
					BowlImage.sprite = ApplePieSprite;
					BowlImage.overrideSprite = ApplePieSprite;

					FrontImage.enabled = false;
					BackImage.enabled = false;

					MixImage.sprite = null;
					MixImage.overrideSprite = null;
					MixImage.color = new Color (1f, 1f, 1f, 0f);
					break;

				case PieType.Cheese:
					BowlImage.gameObject.SetActive (true);
					BowlImage.sprite = CheesePieSprite;
					BowlImage.overrideSprite = CheesePieSprite;

					FrontImage.enabled = false;
					BackImage.enabled = false;


					MixImage.sprite = null;
					MixImage.overrideSprite = null;
					MixImage.color = new Color (1f, 1f, 1f, 0f);
					break;

				case PieType.Choco:
					BowlImage.gameObject.SetActive (true);
					BowlImage.sprite = ChocoPieSprite;
					BowlImage.overrideSprite = ChocoPieSprite;

					FrontImage.enabled = false;
					BackImage.enabled = false;


					MixImage.sprite = null;
					MixImage.overrideSprite = null;
					MixImage.color = new Color (1f, 1f, 1f, 0f);
					break;
			}
		} else if (IsMixed) {
			Ingredients.ForEach (i => i.gameObject.SetActive (false));


			switch (PieType) {
				case PieType.Apple:
					MixImage.sprite = MixedAppleSprite;
					MixImage.overrideSprite = MixedAppleSprite;
					MixImage.color = new Color (1f, 1f, 1f, 1f);
					break;

				case PieType.Cheese:
					MixImage.sprite = MixedCheeseSprite;
					MixImage.overrideSprite = MixedCheeseSprite;
					MixImage.color = new Color (1f, 1f, 1f, 1f);
					break;

				case PieType.Choco:
					MixImage.sprite = MixedChocoSprite;
					MixImage.overrideSprite = MixedChocoSprite;
					MixImage.color = new Color (1f, 1f, 1f, 1f);
					break;
			}
		}
    }

    /// <summary>
    /// Accepts an ingredient only while the bowl is not full and only if its type is in the current
    /// recipe, then reparents it under the bowl; a PieType matching no case skips the type check.
    /// </summary>
    public bool AddIngredient(KitchenPieIngredient ingredient)
    {
        if (IsFilled)
        {
            return false;
        }

        switch (PieType)
        {
            case PieType.Apple:
                if (!AppleIngredients.Contains(ingredient.IngredientType))
                {
                    return false;
                }
                break;

            case PieType.Cheese:
                if (!CheeseIngredients.Contains(ingredient.IngredientType))
                {
                    return false;
                }
                break;

            case PieType.Choco:
                if (!ChocoIngredients.Contains(ingredient.IngredientType))
                {
                    return false;
                }
                break;
        }

        Ingredients.Add(ingredient);
        ingredient.gameObject.transform.SetParent(gameObject.transform);

        // The fourth accepted ingredient fills the bowl, plays a voice line and starts the mixer's
        // animation.
        if (Ingredients.Count == 4)
        {
            KitchenManager.Instance.PlayVoice("BeatUpBlender", 1.2f);
            KitchenManager.Instance.Mixer.GetComponent<Animation>().Play();
            IsFilled = true;
        }

        return true;
    }

	/// <summary>
	/// Does nothing until mixed; Return restores the start parent and position and reactivates the
	/// bowl hidden by the oven drop.
	/// </summary>
	public void Cook(){
		if (!IsMixed) {
			return;
		}

		IsCooked = true;

        Return();

		SetVisual ();

		KitchenManager.Instance.CookedPopup.Appear ();
	}

	/// <summary>
	/// Coroutine that runs only when filled: it waits for the mix animation, reorders the bowl's
	/// layers, opens the oven and plays the bowl's animation.
	/// </summary>
	public IEnumerator Mix(float seconds)
    {
        if (!IsFilled)
        {
            yield break;
        }

        yield return StartCoroutine(AnimateMix(seconds));

        // The order matters: MixImage is moved to the end of its siblings before the front image
        // is reparented under the bowl.
        BackImage.gameObject.transform.SetParent(gameObject.transform);
        MixImage.transform.SetAsLastSibling();
        FrontImage.gameObject.transform.SetParent(gameObject.transform);

        Oven.OpenDoor();

        GetComponent<Animation>().Play();
    }
}
