/*
 * Singleton that drives a ProCamera2D game camera by mode. Each mode takes a zoom level and
 * duration from zoomItem and sets which transforms the camera follows: the player, a focused
 * enemy, the enemy list, or this controller's own transform. Zoom targets are offsets from the
 * orthographic size captured in Start, so zooming relies on Start having run. It also converts
 * positions between the main UI camera and the game camera through screen space.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// One row of the per-mode zoom table; rows are looked up by the mode's integer value, and Mode
/// itself is not read here.
/// </summary>
[System.Serializable]
public class CameraModeZoomLevelItem
{
    public CameraControlMode Mode;
    public float ZoomLevel;
    public float Duration = 0.5f;
}

//카메라 컨트롤러
//게임뷰의 카메라를 제어합니다
public class CameraController : Singleton<CameraController>
{
    public ProCamera2D GameViewCamera;
    public Camera MainUICamera;
    public Vector3 CenterOffset;

    [Header("[필드에 등장하는 캐릭터 요소들]")]
    public Transform PlayerCharacter;
    public Transform FocusTargetEnemey;
    public List<Transform> EnemyCharacterList = new List<Transform>();


    [Header("[줌 영역]")]
    public ProCamera2DTriggerZoom ZoomTrigger;
    public Vector2 PlayerCharacterOffset;
    private float InitCameraSize;

    [SerializeField]
    private float currentZoomValue;

    [Header("모드 별 줌 레벨 설정(음수면 확대, 양수면 축소)")]
    public CameraModeZoomLevelItem[] zoomItem = new CameraModeZoomLevelItem[6];
    private CameraControlMode mode = CameraControlMode.NONE;
    private CameraControlMode prevMode = CameraControlMode.NONE;
    /// <summary>
    /// Setting this property runs the full mode change with no completion callback.
    /// </summary>
    private CameraControlMode CameraMode
    {
        get
        {
            return mode;
        }
        set
        {
            mode = value;
            this.CameraModeChange(mode);
        }
    }

    protected override void Start()
    {
        base.Start();
        // Base size for every zoom; e.g. an initial size of 5 and a ZoomLevel of -1 give size 4.
        InitCameraSize = GameViewCamera.GetComponent<Camera>().orthographicSize;

        // The trigger zoom is turned on again only by MODE_PLAYER_READY when a first enemy exists.
        ZoomTrigger.enabled = false;
    }


    /// <summary>
    /// 엔피시 카메라 타겟들에 대해서 초기화를 진행합니다.
    /// </summary>
    void InitCameraTargetsInfluences()
    {
        for (int i = 0; i < GameViewCamera.CameraTargets.Count; i++)
        {
            GameViewCamera.CameraTargets[i].TargetInfluence = 1.0f;
            GameViewCamera.CameraTargets[i].TargetOffset.Set(0.0f, 0.0f);
        }
    }

    /// <summary>
    /// 카메라 중앙 위치 X값 설정
    /// </summary>
    /// <param name="x"></param>
    public void SetCenterX(float x)
    {
        this.transform.position = new Vector3(x, this.transform.position.y, this.transform.position.z);
    }

    public void CameraModeChange(CameraControlMode _mode, Action OnChangeComplete = null)
    {

        // Writes the field directly because the CameraMode property setter would call this method
        // again.
        mode = _mode;

        // On leaving NONE, this transform jumps to the camera, so a mode that targets it, such as
        // MODE_BATTLE_WAIT, starts where the camera already is.
        if(prevMode == CameraControlMode.NONE && _mode != CameraControlMode.NONE)
        {
            transform.position = GameViewCamera.transform.position;
        }


        Debug.Log("카메라 모드 변경 -> " + _mode.ToString());
        switch (_mode)
        {

            case CameraControlMode.MODE_MOVE:

                ZoomTrigger.enabled = false;
                Zoom(OnChangeComplete, zoomItem[(int)mode].ZoomLevel, zoomItem[(int)mode].Duration);
                GameViewCamera.RemoveAllCameraTargets();
                GameViewCamera.AddCameraTarget(PlayerCharacter);
                // Target 0 is the player just added, so the offset applies to the player.
                GameViewCamera.CameraTargets[0].TargetOffset.Set(PlayerCharacterOffset.x, PlayerCharacterOffset.y);

                break;

            case CameraControlMode.MODE_BATTLE_WAIT:
                ZoomTrigger.enabled = false;

                Zoom(OnChangeComplete, zoomItem[(int)mode].ZoomLevel, zoomItem[(int)mode].Duration);

                GameViewCamera.RemoveAllCameraTargets();
                // Follows this controller's own transform, which SetCenterX moves along x.
                GameViewCamera.AddCameraTarget(transform);

                break;


            case CameraControlMode.MODE_LOOK_PLAYER:

                // A missing reference logs an error and breaks before Zoom, so OnChangeComplete
                // never fires in that case.
                if (PlayerCharacter == null)
                {
                    Debug.LogError("플레이어 캐릭터 정보가 카메라 컨트롤러 등록되지 않았습니다.");
                    break;
                }

                Zoom(OnChangeComplete, zoomItem[(int)mode].ZoomLevel, zoomItem[(int)mode].Duration);
                GameViewCamera.RemoveAllCameraTargets();
                GameViewCamera.AddCameraTarget(PlayerCharacter);
                break;

            case CameraControlMode.MODE_LOOK_ENEMY:

                if (FocusTargetEnemey == null)
                {
                    Debug.LogError("적 캐릭터 정보가 카메라 컨트롤러 등록되지 않았습니다.");
                    break;
                }

                Zoom(OnChangeComplete, zoomItem[(int)mode].ZoomLevel, zoomItem[(int)mode].Duration);
                GameViewCamera.RemoveAllCameraTargets();
                GameViewCamera.AddCameraTarget(FocusTargetEnemey);

                break;


            case CameraControlMode.MODE_PLAYER_READY:
                if (PlayerCharacter == null)
                {
                    Debug.LogError("플레이어 캐릭터 정보가 카메라 컨트롤러 등록되지 않았습니다.");
                    break;
                }

                if (EnemyCharacterList.Count == 0)
                {
                    Debug.LogError("적 캐릭터 정보가 없습니다.");
                    break;
                }

                Zoom(OnChangeComplete, zoomItem[(int)mode].ZoomLevel, zoomItem[(int)mode].Duration);

                GameViewCamera.RemoveAllCameraTargets();
                GameViewCamera.AddCameraTarget(PlayerCharacter.transform);
                // Enemies are added at half influence, so the framing leans toward the player.
                GameViewCamera.AddCameraTargets(EnemyCharacterList, 0.5f);

                // The trigger zoom is placed on the first enemy only when that entry is not null.
                if (EnemyCharacterList[0] != null)
                {
                    ZoomTrigger.enabled = true;
                    ZoomTrigger.transform.position = this.EnemyCharacterList[0].position;
                }

                break;

            case CameraControlMode.MODE_ENEMY_READY:
                if (PlayerCharacter == null)
                {
                    Debug.LogError("플레이어 캐릭터 정보가 카메라 컨트롤러 등록되지 않았습니다.");
                    break;
                }

                if (EnemyCharacterList.Count == 0)
                {
                    Debug.LogError("적 캐릭터 정보가 없습니다.");
                    break;
                }


                Zoom(OnChangeComplete, zoomItem[(int)mode].ZoomLevel, zoomItem[(int)mode].Duration);
                GameViewCamera.RemoveAllCameraTargets();
                // Here the player gets 0.9 and enemies the default influence, the reverse of the
                // weighting in MODE_PLAYER_READY.
                GameViewCamera.AddCameraTarget(PlayerCharacter.transform, 0.9f);
                GameViewCamera.AddCameraTargets(EnemyCharacterList);
                break;
        }

        // Recorded even when a case stopped early on a missing reference.
        prevMode = _mode;
    }

    /// <summary>
    /// 조작 줌 값
    /// </summary>
    public float ZoomLevel
    {
        // This is an offset from the start size, not the absolute orthographic size.
        get => currentZoomValue;
    }

    /// <summary>
    /// 화면 확대/축소 줌 연출 함수
    /// </summary>
    /// <param name="zoomAmount">배율값</param>
    /// <param name="duration">시간</param>
    /// <param name="IsRelative">이전 줌상태 누적 여부</param>
    public void Zoom(Action OnZoomEndCallback, float zoomAmount = -0.05f, float duration = 0.5f, bool IsRelative = false)
    {

        // Absolute mode targets base plus zoomAmount. Relative mode accumulates into
        // currentZoomValue: with base 5, current -0.5 and amount -0.05, the offset becomes -0.55
        // and the target size 4.45.
        var targetZoomAmount = zoomAmount;

        if (!IsRelative)
        {
            targetZoomAmount = InitCameraSize + zoomAmount;
            currentZoomValue = zoomAmount;
        }
        else
        {
            currentZoomValue += zoomAmount;
            targetZoomAmount = InitCameraSize + currentZoomValue;
        }

        GameViewCamera.UpdateScreenSize(targetZoomAmount, duration);

        // The handler is replaced on every call, so only the latest zoom's callback runs. The size
        // actually reached overwrites currentZoomValue.
        GameViewCamera.OnUpdateScreenSizeFinished = new Action<float>((float size) =>
        {
            currentZoomValue = size - InitCameraSize;

            if (OnZoomEndCallback != null)
                OnZoomEndCallback();
        });
    }


    private IEnumerator ieZoom(Action OnZoomEndCallback, float zoomAmount, float duration, bool IsRelative)
    {
        yield return null;
    }

    //원래 Size로 돌아오는 기능
    public void ResetZoom(Action callback = null)
    {
        // An absolute zoom of 0 restores the Start size over the default 0.5 seconds.
        this.Zoom(callback, 0.0f);
    }

    public void SetPlayerCharacter(Transform player)
    {
        this.PlayerCharacter = player;
    }

    /// <summary>
    /// Replaces the whole list that the two READY modes follow.
    /// </summary>
    public void SetEnemyCharacter(List<HXCharacterBehaviour> enemyList)
    {
        EnemyCharacterList.Clear();
        foreach (var item in enemyList)
        {
            EnemyCharacterList.Add(item.transform);
        }
    }

    /// <summary>
    /// Despite sharing the name, this overload sets only the single enemy used by MODE_LOOK_ENEMY.
    /// </summary>
    public void SetEnemyCharacter(Transform enemy)
    {
        this.FocusTargetEnemey = enemy;
    }

    /// <summary>
    /// Runs the callback at once, with no transition.
    /// </summary>
    public void TransitionEnter(System.Action callback)
    {
        callback();
    }

    public void TransitionExit(System.Action callback)
    {
        callback();
    }

    public void SetCameraCenter()
    {

    }


    ///<summary>
    ///mainUI 좌표계를 실제 게임 오브젝트 좌표계로 변환 
    /// </summary>
    public Vector3 MainUIPositionToWorldPosition(Vector3 mainUIPosition)
    {
        // The UI camera maps the point to screen space and the game camera maps it back to world
        // space. The screen z from the UI camera is reused as distance in front of the game
        // camera.
        return GameViewCamera.GameCamera.ScreenToWorldPoint(MainUICamera.WorldToScreenPoint(mainUIPosition));
    }

    public Vector3 WorldPositionToMainUIPosition(Vector3 worldPosition)
    {
        // Same round trip in the opposite direction, from game camera through screen space to the
        // UI camera.
        return MainUICamera.ScreenToWorldPoint(GameViewCamera.GameCamera.WorldToScreenPoint(worldPosition));
    }


}
