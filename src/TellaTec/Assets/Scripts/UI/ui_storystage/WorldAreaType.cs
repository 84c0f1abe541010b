/// <summary>
/// Area kinds 0 to 2; WorldAreaItem keeps one as its AreaType.
/// </summary>
public enum WorldAreaType
{
    STARTING_POINT,
    STAGE,
    END_POINT
}
