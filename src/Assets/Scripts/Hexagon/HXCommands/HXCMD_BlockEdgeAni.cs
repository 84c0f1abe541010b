/*
 * Turns a block's merge-base highlight on or off in the given color. It brings the block to the
 * top of the draw order and finishes when the block calls back.
 */
using UnityEngine;

public class HXCMD_BlockEdgeAni : HXCommand
{
    HexagonBlock block;
    bool isStart;
    Color color;

    public HXCMD_BlockEdgeAni(HexagonBlock target, bool _isStart, Color _color)
    {
        block = target;
        isStart = _isStart;
        color = _color;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        block.transform.SetAsLastSibling();

        if (isStart)
        {
            block.SetMergeBase(true, color, Finished);
        }
        else
        {
            block.SetMergeBase(false, color, Finished);
        }
    }
}
