/// <summary>
/// Fixed definition of a dungeon structure read from the database: text ids, type, number of
/// upgrade steps, gold cost per level (indexed by current Level) and the inventory item that makes
/// it unsealable.
/// </summary>
public class DungeonStructureData : DatabaseObject
{
    public string StructureNameTextId;
    public string StructureDescTextId;
    public string StructureIntroduceTextId;
    public StructureType type;
    public int UpgradeSteps;
    public int[] GoldCostArr;
    public string UnlockItemId;


    public DungeonStructureData(string data_id)
    {
        DataID = data_id;
    }
}
