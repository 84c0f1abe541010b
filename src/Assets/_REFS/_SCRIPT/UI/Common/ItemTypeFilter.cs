/*
 * Bit flags with one bit per ItemType, so filters combine with |. For example, SCROLLS is 1 << 2 =
 * 4.
 */
using System;

[Flags]
public enum ItemTypeFilter
{
    FOODS = 1 << (int)ItemType.FOODS,
    MISC = 1 << (int)ItemType.MISC,
    SCROLLS = 1 << (int)ItemType.SCROLLS,
    TREASURE_BOX = 1 << (int)ItemType.TREASURE_BOX,
    ASSETS = 1 << (int)ItemType.ASSETS,
    WEAPON = 1 << (int)ItemType.WEAPON,
    BLOCK = 1 << (int)ItemType.BLOCK
}
