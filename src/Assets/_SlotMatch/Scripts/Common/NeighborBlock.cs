/*
 * Serializable link from a cell to one adjacent HexagonBlock, with its direction.
 */
using UnityEngine;

[System.Serializable]
public class NeighborBlock
{
    public HexagonBlock block;
    public BlockDirection direction = BlockDirection.None;

    public NeighborBlock(BlockDirection dir, HexagonBlock _block)
    {
        this.direction = dir;
        this.block = _block;
    }
}
