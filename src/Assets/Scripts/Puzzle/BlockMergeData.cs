/// <summary>
/// Record of one merge: the target block, its prior level, the combo and the merged count.
/// </summary>
public class BlockMergeData
{
    public HexagonBlock MergeTargetBlock;
    public int BeforeLevel;
    public int Combo;
    public int MergeBlockCount;
}
