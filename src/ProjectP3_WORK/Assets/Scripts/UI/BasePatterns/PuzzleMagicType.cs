/// <summary>
/// Three kinds numbered 0 to 2: DESTROY, DESTINY and ALTERATION.
/// </summary>
public enum PuzzleMagicType
{
    DESTROY,
    DESTINY,
    ALTERATION
}
