/// <summary>
/// The three pies a player can choose and bake.
/// </summary>
public enum PieType
{
    Apple,
    Cheese,
    Choco
}
