/// <summary>
/// Six block directions listed clockwise from UpRight, plus None for no direction.
/// </summary>
public enum BlockDirection
{
    UpRight,
    Right,
    DownRight,
    DownLeft,
    Left,
    UpLeft,
    None
}
