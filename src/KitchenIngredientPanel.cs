/*
 * Fixed panel holding the ingredient pieces found among its children in Awake; PlayAnimation
 * animates those whose type is listed and not yet used, and stops the rest.
 */
using System.Collections.Generic;

using UnityEngine;

public class KitchenIngredientPanel : KitchenDragDropControl
{
    private List<KitchenPieIngredient> Ingredients = new List<KitchenPieIngredient>();

    private void Awake()
    {
        Ingredients.AddRange(gameObject.GetComponentsInChildren<KitchenPieIngredient>());
    }

    private void Start()
    {
        CanBeDragged = false;
    }

    public void PlayAnimation(List<KitchenIngredientType> types)
    {
        // A null list leaves every piece as it is.
        if (types == null)
        {
            return;
        }

        Ingredients.ForEach(i =>
        {
            if (types.Contains(i.IngredientType) && !i.IsUsed)
            {
                i.Animate();
            }

            else
            {
                i.StopAnimation();
            }
        });
    }
}
