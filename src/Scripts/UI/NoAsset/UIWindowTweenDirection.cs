/// <summary>
/// Four sides, Top, Bottom, Left and Right, valued 0 to 3.
/// </summary>
public enum UIWindowTweenDirection
{
    Top,
    Bottom,
    Left,
    Right
}
