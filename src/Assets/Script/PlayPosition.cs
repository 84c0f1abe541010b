/// <summary>
/// Has a single value, PLAY_LEFT, which is zero and so the default.
/// </summary>
public enum PlayPosition
{
    PLAY_LEFT
}
