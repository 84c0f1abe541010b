/// <summary>
/// Attack kinds: MELEE, the default, or RANGE.
/// </summary>
public enum AttackType
{
    MELEE,
    RANGE
}
