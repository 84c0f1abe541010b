/*
 * Finishes after WaitTime seconds through the queue's WaitCommand timer rather than its own stored
 * callback.
 */
using UnityEngine;

public class HXCMD_Wait : HXCommand
{
    public float WaitTime;

    public HXCMD_Wait(float time)
    {
        WaitTime = time;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        Singleton<HXCommandQueue>.Instance.WaitCommand(WaitTime);
    }
}
