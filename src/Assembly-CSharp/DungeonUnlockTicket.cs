public class DungeonUnlockTicket : InventoryItemData
{
}
