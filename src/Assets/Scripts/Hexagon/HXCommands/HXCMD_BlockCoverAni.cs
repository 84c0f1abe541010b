/*
 * Shows or hides a block's colored cover and finishes when the block's cover animation calls back.
 */
using UnityEngine;

public class HXCMD_BlockCoverAni : HXCommand
{
    HexagonBlock block;
    bool isStart;
    Color color;
    float playTime;

    public HXCMD_BlockCoverAni(HexagonBlock target, bool _isStart, float _playTime, Color _color)
    {
        block = target;
        isStart = _isStart;
        color = _color;
        this.playTime = _playTime;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);
        // Moving the block to the last sibling position draws it above the other blocks.
        block.transform.SetAsLastSibling();

        if (isStart)
        {
            // An immediate start uses zero duration and finishes at once instead of waiting for
            // the animation callback. Hiding always animates over playTime.
            if (IsActiveImmediatly)
            {
                block.SetCoverImage(true, color, 0f, null);
                Finished();
            }
            else
            {
                block.SetCoverImage(true, color, playTime, Finished);
            }
        }
        else
        {
            block.SetCoverImage(false, color, playTime, Finished);
        }
    }
}
