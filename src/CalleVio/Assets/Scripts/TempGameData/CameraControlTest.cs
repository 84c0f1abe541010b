/*
 * Each public method switches the CameraController singleton into one fixed camera mode: battle
 * wait, move or player ready.
 */
using UnityEngine;

public class CameraControlTest : MonoBehaviour
{
    public void CtrlWaitMode()
    {
        Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_BATTLE_WAIT);
    }

    public void CtrlMovingMode()
    {
        Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_MOVE);
    }

    public void CtrlAttackReady()
    {
        Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_PLAYER_READY);
    }
}
