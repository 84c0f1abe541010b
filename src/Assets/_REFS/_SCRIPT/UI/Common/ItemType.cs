/// <summary>
/// Item categories; each value's ordinal sets one bit of ItemTypeFilter.
/// </summary>
public enum ItemType
{
    FOODS,
    MISC,
    SCROLLS,
    TREASURE_BOX,
    ASSETS,
    WEAPON,
    BLOCK
}
