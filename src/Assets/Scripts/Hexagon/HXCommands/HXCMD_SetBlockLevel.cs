/*
 * Sets a block's monster level and plays the put sound, optionally with the putting animation. The
 * step finishes when SetLevel calls back.
 */
using UnityEngine;


public class HXCMD_SetBlockLevel : HXCommand
{
    public HexagonBlock block;
    public int levelTo;

    bool puttingAni;
    public HXCMD_SetBlockLevel(HexagonBlock _block, int _levelTo, bool puttingAniRun)
    {
        block = _block;
        levelTo = _levelTo;
        puttingAni = puttingAniRun;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        Singleton<AudioManager>.Instance.PlaySFX(SFX.PUT_BLOCK, 1f);
        block.transform.SetAsLastSibling();
        block.monsterBlock.SetLevel(levelTo, puttingAni, Finished);
    }
}
