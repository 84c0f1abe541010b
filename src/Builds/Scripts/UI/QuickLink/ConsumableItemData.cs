/*
 * Holds a consumable item's ID and count as a slot item whose UpdateUI does nothing.
 */
using Boomlagoon.JSON;
using UnityEngine;
using UnityEngine.UI;

public class ConsumableItem:ISlotItem
{
    public int ItemID;
    public int Count;

    public override void UpdateUI()
    {
    }
}
