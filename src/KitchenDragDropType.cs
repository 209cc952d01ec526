/// <summary>
/// What a drag-drop control is; drops pass over Ingredient and Decoration, so the panels that hold
/// those pieces take the same types.
/// </summary>
public enum KitchenDragDropType
{
    Bowl,
    Oven,
    Pie,
    Ingredient,
    Decoration,
    Mixer
}
