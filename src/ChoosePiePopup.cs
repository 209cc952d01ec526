/*
 * Popup whose three handlers each set the bowl's pie type, have the bowl highlight that recipe's
 * ingredients, play a button sound, hide the popup and play voice lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoosePiePopup : KitchenPopup
{
    public KitchenBowl Bowl;

	public void SetApple()
	{
		// PieType must be set before PlayIngredientAnimation, which picks the recipe list from it.
		Bowl.PieType = PieType.Apple;

		Bowl.PlayIngredientAnimation();

		KitchenManager.Instance.PlaySound("Button");

		Disappear();
		KitchenManager.Instance.PlayVoice("GetIngredients", 1.2f);
	}

	public void SetCheese()
	{
		Bowl.PieType = PieType.Cheese;

		Bowl.PlayIngredientAnimation();

		KitchenManager.Instance.PlaySound("Button");

		Disappear();
		KitchenManager.Instance.PlayVoice("Cheesecake", 0f);
		KitchenManager.Instance.PlayVoice("GetIngredients", 2.7f);
	}

	public void SetChoco()
	{
        Bowl.PieType = PieType.Choco;

		Bowl.PlayIngredientAnimation();

		KitchenManager.Instance.PlaySound("Button");

		Disappear();
		KitchenManager.Instance.PlayVoice("GetIngredients", 1.2f);
	}
}
