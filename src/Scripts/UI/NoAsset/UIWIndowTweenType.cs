/// <summary>
/// Window tween kinds: one by position, one by scale.
/// </summary>
public enum UIWIndowTweenType
{
    MOVE_FROM,
    SCALE_FROM
}
