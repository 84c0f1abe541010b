/// <summary>
/// Resources a skill cost can be paid in; GOLD is the default value.
/// </summary>
public enum CostType
{
    GOLD,
    GEM,
    SOUL_CRYSTAL,
    AP,
    HP,
    SP,
    MANA
}
