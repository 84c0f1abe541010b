/// <summary>
/// Asset kinds, with MAX after the last so loops can run from 0 up to it.
/// </summary>
public enum AssetType
{
    GOLD,
    GEM,
    SOUL_CRYSTAL,
    LUMBER,
    IRONORE,
    SOUL_FRAGMENTS,
    SKULL_COIN,
    KITCHEN_TOOL,
    ARCANA_ENERGY,
    MAX
}
