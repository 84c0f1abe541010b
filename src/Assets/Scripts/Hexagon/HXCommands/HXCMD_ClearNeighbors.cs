/*
 * Clears every neighbor of one block, plays the break sound and finishes without waiting for the
 * neighbors' clear animations.
 */
using UnityEngine;
using DG.Tweening;


public class HXCMD_ClearNeighbors : HXCommand
{
    HexagonBlock block;

    public HXCMD_ClearNeighbors(HexagonBlock _block)
    {
        block = _block;
    }

    /// <summary>
    /// The actor must be a HexagonBlock; any other type leaves block null.
    /// </summary>
    public override void SetActor(HXCommandActor actor)
    {
        block = (actor as HexagonBlock);
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        for (int i = 0; i < block.neighbors.Count; i++)
        {
            block.neighbors[i].block.ClearBlock(block.neighbors[i].block.BlockLevel, null);
        }
        Singleton<AudioManager>.Instance.PlaySFX(SFX.FUSION_BREAK, 1f);
        Finished();
    }

    /// <summary>
    /// Instant counterpart of Execute: it clears each neighbor with ClearImmediate, with no sound
    /// and no callback.
    /// </summary>
    public override void Preparation()
    {
        for (int i = 0; i < block.neighbors.Count; i++)
        {
            block.neighbors[i].block.ClearImmediate();
        }
    }
}
