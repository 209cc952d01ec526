/// <summary>
/// The eight ingredients; Build places each one by its position in this order.
/// </summary>
public enum KitchenIngredientType
{
    Apple,
    Flour,
    Butter,
    Sugar,
    Cheese,
    Biscuits,
    Chocolate,
    Egg
}
