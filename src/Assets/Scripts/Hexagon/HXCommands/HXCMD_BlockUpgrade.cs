/*
 * Plays a block's upgrade animation and starts the linked summoning command when the animation
 * reports its flip.
 */
using UnityEngine;
using DG.Tweening;

public class HXCMD_BlockUpgrade : HXCommand
{
    HXCMD_Summoning summoningCmd;
    HexagonBlock block;
    int levelTo;
    BlockMergeData data;

    public HXCMD_BlockUpgrade(int _levelTo, HexagonBlock _block, BlockMergeData _data, HXCMD_Summoning summoningCommand)
    {
        block = _block;
        levelTo = _levelTo;
        summoningCmd = summoningCommand;
        data = _data;
    }

    public override void Execute(System.Action finishCallback)
    {
        base.Execute(finishCallback);
        block.transform.SetAsLastSibling();
        // The queue's callback goes straight to the animation, so the queue advances when the
        // upgrade ends. The summoning runs outside the queue with no callback.
        block.monsterBlock.StartUpgradeAnimation(levelTo, finishCallback, OnFlipped);
    }

    void OnFlipped()
    {
        summoningCmd.Execute(null);
    }
}
