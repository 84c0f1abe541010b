/*
 * Moves a block into a target block and clears it. OnMoveCleared learns about the target before
 * any motion starts.
 */
using UnityEngine;
using DG.Tweening;


public class HXCMD_BlockMoveClear : HXCommand
{
    public HexagonBlock block;
    public HexagonBlock Target;
    public bool TargetPunch;
    public System.Action<HexagonBlock> OnMoveCleared;

    public HXCMD_BlockMoveClear(HexagonBlock _block, HexagonBlock target, System.Action<HexagonBlock> _onMoveCleared)
    {
        block = _block;
        Target = target;
        OnMoveCleared = _onMoveCleared;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        if (OnMoveCleared != null)
            OnMoveCleared(Target);

        block.transform.SetAsLastSibling();

        // The immediate path skips the punch and the completion callback and finishes right away.
        // Otherwise the step waits for MoveClearBlock to call Finished.
        if(IsActiveImmediatly)
        {
            block.MoveClearBlock(block.BlockLevel, Target, false, null);
            Finished();
        }
        else
        {
            block.MoveClearBlock(block.BlockLevel, Target, TargetPunch, Finished);
        }
    }

    public override void Finished()
    {
        base.Finished();
    }
}
