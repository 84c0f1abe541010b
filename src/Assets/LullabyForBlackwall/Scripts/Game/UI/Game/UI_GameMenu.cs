/*
 * Switches between lobby views through LobbyManager's transition. Each public method first checks
 * whether the requested view is already on screen, and if so it only logs and stops. Otherwise it
 * gives LobbyManager a callback that closes every open UI. For the dungeon and sanctum moves, that
 * callback also retargets the camera and swaps in the matching lobby UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_GameMenu : Singleton<UI_GameMenu>
{
    public void MoveMenuByTransition(UI_CanvasCameraPair target)
    {
        // Compares by reference against the pair on top of UIController, so the transition is
        // skipped only when that exact pair is already showing.
        if(UIController.Instance.Peek() == target)
        {
            Debug.Log("현재 UI 입니다.");
            return;
        }
        LobbyManager.Instance.TransitionUI(target, () =>{ 
            UIController.Instance.CloseAllUI(false); 
        });
    }

    public void ToDungeon(Transform position)
    {
        // Being in the dungeon still counts as a new move if the top pair's key is not
        // "main_sanctum".
        if(UIController.Instance.Peek().PairKey == "main_sanctum" && LobbyManager.Instance.CurrentLobbyPlace == LobbyManager.LobbyPlace.DUNGEON)
        {
            Debug.Log("현재 UI 입니다.");
            return;
        }
        LobbyManager.Instance.TransitionUI(null, () =>{ 
            UIController.Instance.CloseAllUI(false); 
            LobbyManager.Instance.MoveCameraTarget(position);
            LobbyManager.Instance.ChangeUI(LobbyManager.Instance.cnToDungeon);
        });
    }

    public void ToSanctum(Transform position)
    {
        ToSanctum(position, null);
    }

    public void ToSanctum(Transform position, System.Action OnTransitionsEnd)
    {
        if(UIController.Instance.Peek().PairKey == "main_sanctum" && LobbyManager.Instance.CurrentLobbyPlace == LobbyManager.LobbyPlace.SANCTUM)
        {
            Debug.Log("현재 UI 입니다.");
            // The callback also runs on this early return, so a caller waiting on it still gets
            // notified when the sanctum is already shown.
            if(OnTransitionsEnd != null) OnTransitionsEnd();
            return;
        }
        LobbyManager.Instance.TransitionUI(null, () =>{ 
            UIController.Instance.CloseAllUI(false); 
            LobbyManager.Instance.MoveCameraTarget(position);
            LobbyManager.Instance.ChangeUI(LobbyManager.Instance.cnFromDungeon);
            if(OnTransitionsEnd != null) OnTransitionsEnd();
        });
    }
}
