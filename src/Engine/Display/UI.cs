/// <summary>
/// Holds two static fields shared across the program: a Point view size and a wide flag.
/// </summary>
public static class UI
{
    public static Point viewSize;
    public static bool wide;
}
