/*
 * Clears one block at the given level. When the block reports the clear is done, the block is
 * handed to the merge-end action and the queued step completes.
 */
using UnityEngine;
using DG.Tweening;


public class HXCMD_BlockClear : HXCommand
{
    public HexagonBlock block;
    public int blockLevel;

    System.Action<HexagonBlock> OnMergeEnd; // 합쳐질 때 실행되는 행동

    public HXCMD_BlockClear(HexagonBlock _block, int level, System.Action<HexagonBlock> _OnMergeEnd)
    {
        block = _block;
        blockLevel = level;
        OnMergeEnd = _OnMergeEnd;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        block.ClearBlock(blockLevel, Finished);
    }

    /// <summary>
    /// The merge-end action runs before the base callback, so it completes before the queue
    /// advances.
    /// </summary>
    public override void Finished()
    {
        if (OnMergeEnd != null)
            OnMergeEnd(block);

        base.Finished();
    }
}
