/// <summary>
/// Holds WearTypes, which tells white laundry from coloured.
/// </summary>
public static class Enums
{
    public enum WearTypes
    {
        White,
        Colored
    }
}
