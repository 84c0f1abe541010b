/*
 * Passes merge data to the broadcast action as one queue step and finishes at once, so listeners
 * run at that point in the queue between animation steps.
 */
using UnityEngine;
using DG.Tweening;


public class HXCMD_BlockMergeInfoBroadcaster : HXCommand
{
    BlockMergeData data;
    System.Action<BlockMergeData> OnBroadcast;
    public HXCMD_BlockMergeInfoBroadcaster(BlockMergeData _data, System.Action<BlockMergeData> _OnBroadcast)
    {
        data = _data;
        OnBroadcast = _OnBroadcast;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        if (OnBroadcast != null)
            OnBroadcast(data);

        Finished();
    }
}
