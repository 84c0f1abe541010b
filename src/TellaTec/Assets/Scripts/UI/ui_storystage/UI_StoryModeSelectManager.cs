/*
 * Drives the story-mode world map: which episode the camera shows, which sub areas are lit, and
 * what clicking a map point does. The canvas pair's add and close events switch the map on and
 * off. On add it hides the main menus, moves the camera to the current episode and runs
 * UpdateSubArea to light the reached areas; on close it restores the menus. Every episode move
 * goes through the CurrentEpisodeIndex setter, which calls OnChangeEpisodePosition to move the
 * camera target, toggle the up and down buttons, raise OnEpisodeBackgroundChanged and set the
 * title. The code maps an episode id to the array index id - 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// 스토리모드 지구 선택창
/// </summary>
public class UI_StoryModeSelectManager : MonoBehaviour {
    /// <summary>
    /// UI
    /// </summary>
    public UI_CanvasCameraPair pair;

    public Button UpButton;
    public Button DownButton;
    public Transform CameraTarget;
    public WorldMap worldMap;
    /// <summary>
    /// 에피소드 정보 배열
    /// </summary>
    public EpisodeData[] EpisodeDataArray;

    public TextMeshProUGUI EpisodeTitleText;

    [Header("스테이지 선택 화면UI")]
    public UI_CanvasCameraPair StageSelectorPair;
    public UI_StageSelectPanel StageSelector;

    /// <summary>
    /// Set by OnAdded and cleared by OnClose, so a close without a prior add leaves the menus and
    /// the click handler untouched.
    /// </summary>
    private bool added;

    /// <summary>
    /// 에피소드 위치가 바뀔 때 호출되는 이벤트
    /// </summary>
    public Action OnEpisodeBackgroundChanged;

    /// <summary>
    /// Subscribing in Awake puts the handlers in place before the pair is first added.
    /// </summary>
    private void Awake() {
        pair.OnAdded += OnAdded;
        pair.OnCloseEvent += OnClose;
    }

    private void OnAdded() {
        worldMap.OnEpisodePointClick += OnEpisodePointClick;
        UIController.Instance.HideMenuBar();
        UIController.Instance.HideMainUI();
        SetEpisodePosition(CurrentEpisodeIndex);
        StartCoroutine(UpdateSubArea());
        added = true;
    }

    private void OnClose() {
        if (added) {
            UIController.Instance.ShowMenuBar();
            UIController.Instance.ShowMainUI();
            worldMap.OnEpisodePointClick -= OnEpisodePointClick;
            added = false;
        }
    }

    /// <summary>
    /// 위쪽으로 이동
    /// </summary>
    public void OnUpButtonClick() {
        // CurrentEpisodeIndex + 1 is the id of the episode shown now, so moving up from index 0
        // needs episode 1 cleared.
        if (!PlayerDataManager.Instance.IsEpisodeCleared(CurrentEpisodeIndex + 1)) {
            ToastPopupManager.Instance.Show("현재 에피소드의 모든 스테이지를 클리어해야 넘어 갈 수 있습니다.");
            return;
        }
        ChangeEpisodePosition(1);
    }

    /// <summary>
    /// 아래쪽으로 이동
    /// </summary>
    public void OnDownButtonClick() {
        // Moving down has no clear check; ChangeEpisodePosition ignores it at index 0.
        ChangeEpisodePosition(-1);
    }

    private int episodePosition = 0;

    /// <summary>
    /// Assigning always refreshes the view, even when the value is unchanged.
    /// </summary>
    public int CurrentEpisodeIndex {
        get => episodePosition;
        set {
            episodePosition = value;
            OnChangeEpisodePosition();
        }
    }

    /// <summary>
    /// Returns the matching sub area from the first episode with the given id, or null when either
    /// the episode or the sub area is missing.
    /// </summary>
    private EpisodeSubAreaData GetSubArea(int episode_id, int sub_id) {
        for (int i = 0; i < EpisodeDataArray.Length; i++) {
            if (EpisodeDataArray[i].EpisodeId == episode_id) {
                for (int j = 0; j < EpisodeDataArray[i].SubAreas.Length; j++) {
                    if (EpisodeDataArray[i].SubAreas[j].EpisodeSubId == sub_id) {
                        return EpisodeDataArray[i].SubAreas[j];
                    }
                } 
            }
        }

        return null;
    }

    /// <summary>
    /// Lights sub areas in map order up to the first one that holds an uncleared stage, then stops
    /// after that sub area, so later areas stay dark. A sub area with an empty stage list is never
    /// lit.
    /// </summary>
    private IEnumerator UpdateSubArea() {
        bool found = false;
        foreach (var episode in EpisodeDataArray) {
            // Every area is switched off first, so areas beyond the stopping point cannot keep an
            // earlier lit state.
            foreach (var sub in episode.SubAreas) {
                var area = worldMap.GetWorldAreaItem(episode.EpisodeId, sub.EpisodeSubId);
                area.SetState(false);
            }
        }

        foreach (var episode in EpisodeDataArray) {
            foreach (var sub in episode.SubAreas) {
                var list = StageDataManager.Instance.GetStageListByEpisodeID(episode.EpisodeId, sub.EpisodeSubId);
                for (int i = 0; i < list.Count; i++) {
                    if (!PlayerDataManager.Instance.IsStageCleared(list[i].StageID)) {
                        var area = worldMap.GetWorldAreaItem(episode.EpisodeId, sub.EpisodeSubId);
                        found = true;

                        // An EpisodeId below zero in the playable-sub-stage record means this sub
                        // area has not been unlocked yet. It then gets the unlock animation and is
                        // recorded as playable; otherwise it is simply lit.
                        if (PlayerDataManager.Instance.GetPlayableSubStageData(episode.EpisodeId, sub.EpisodeSubId).EpisodeId < 0) {
                            // Back navigation is blocked while the animation runs, and the earlier
                            // flag is restored afterwards, so a pair that was already blocked
                            // stays blocked.
                            var prevCannotBackState = pair.IsCannotBack;
                            if (!prevCannotBackState) {
                                pair.IsCannotBack = true;
                            }
                            // The camera moves to this episode, at index id - 1, before the effect
                            // plays.
                            SetEpisodePosition(episode.EpisodeId-1);
                            yield return new WaitForSeconds(0.5f);
                            area.SetState(true);
                            area.ShowUnlockEffect();
                            yield return new WaitForSeconds(0.5f);
                            PlayerDataManager.Instance.AddPlayableSubStageData(episode.EpisodeId, sub.EpisodeSubId);
                            pair.IsCannotBack = prevCannotBackState;
                        } else {
                            area.SetState(true);
                        }
                    } else {
                        var area = worldMap.GetWorldAreaItem(episode.EpisodeId, sub.EpisodeSubId);
                        area.SetState(true);
                    }
                }

                // The stage loop does not stop at the first uncleared stage; the whole sub area is
                // processed before both outer loops break.
                if (found) {
                    break;
                }
            }

            if (found) {
                break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// 에피소드 버튼 클릭시
    /// </summary>
    private void OnEpisodePointClick(WorldAreaItem point) {
        // Three release limits are checked first: the episode itself; the sub area, for sub ids
        // other than 0 and 4; and, for sub id 4, the following episode.
        if (GameProgressManager.Instance.PlayableEpisodeLimit < point.EpisodeId) {
            ToastPopupManager.Instance.Show("아직 플레이 할 수 없는 지역입니다... 업데이트를 기다려주세요!");
            return;
        }

        if (point.EpisodeSubId != 0 && point.EpisodeSubId != 4
            && GameProgressManager.Instance.PlayableSubStageLimit < point.EpisodeSubId) {
            ToastPopupManager.Instance.Show("아직 플레이 할 수 없는 지역입니다... 업데이트를 기다려주세요!");
            return;
        } 
        if(point.EpisodeSubId == 4 && GameProgressManager.Instance.PlayableEpisodeLimit < point.EpisodeId+1) {
            ToastPopupManager.Instance.Show("아직 플레이 할 수 없는 지역입니다... 업데이트를 기다려주세요!");
            return;
        }

        switch (point.AreaType) {
            case WorldAreaType.STARTING_POINT: // 시작 지점
                // From episode 2 upward the start point steps back to the previous episode and
                // places the character at that episode's sub area 4; episode 1 offers the tutorial
                // instead.
                if (point.EpisodeId > 1) {
                    var prev = worldMap.GetWorldAreaItem(point.EpisodeId - 1, 4);
                    if (prev == null) {
                        ToastPopupManager.Instance.Show("이전 에피소드로 넘어갈수없습니다.");
                        return;
                    }
                    
                    worldMap.SetCharacterPositionAtAreaItem(prev);
                    ChangeEpisodePosition(-1);
                } else {
                    UI_ModalDialog.Instance
                        .SetupDialog("튜토리얼 스테이지", "튜토리얼 스테이지를 다시 플레이하시겠습니까?",
                            UI_ModalDialog.ModalDialogType.YES_NO).OnPositiveClick(() => {
                                GameProgressManager.Instance.RunCommand("LOAD_SCENE_TUTORIAL");
                            })
                        .ShowDialog();
                }
                break;
            case WorldAreaType.STAGE:
                // Stage points open the stage selector with the matching sub area data.
                var subArea = GetSubArea(point.EpisodeId, point.EpisodeSubId);
                if (subArea != null) {
                    StageSelector.SetEpisode(point.EpisodeId, subArea);
                    UIController.Instance.AddUI(StageSelectorPair);
                } else {
                    Debug.LogError("Episode Sub Area 정보가 없습니다.");
                }
                break;
            case WorldAreaType.END_POINT:// 끝나는 지점
                // Moving on needs the next episode's sub area 0 to exist on the map and every
                // stage of this episode to be cleared.
                var next = worldMap.GetWorldAreaItem(point.EpisodeId + 1, 0);
                if (next == null) {
                    ToastPopupManager.Instance.Show("아직은 다음 에피소드로 넘어갈수없습니다. 업데이트를 기다려주세요!");
                    return;
                } 
                    
                if (!PlayerDataManager.Instance.IsEpisodeCleared(point.EpisodeId)) {
                    ToastPopupManager.Instance.Show("현재 에피소드의 모든 스테이지를 클리어해야 넘어 갈 수 있습니다.");
                    return;
                }
                    
                worldMap.SetCharacterPositionAtAreaItem(next);
                ChangeEpisodePosition(1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 맵 시작 위치 설정
    /// </summary>
    /// <param name="episode_index"></param>
    private void SetEpisodePosition(int episode_index) {
        // Out-of-range indexes are logged and ignored, so this path never indexes outside
        // EpisodeDataArray.
        if (episode_index < 0) {
            Debug.Log("애피소드 ID는 0 이상의 수여야 합니다.");
            return;
        }

        if (episode_index >= EpisodeDataArray.Length) {
            Debug.LogError("Out of Index error, 맵의 에피소드 장소 갯수보다 큰 값이 입력됨");
            return;
        }

        CurrentEpisodeIndex = episode_index;
    }

    /// <summary>
    /// 에피소드 위치 변경
    /// </summary>
    private void ChangeEpisodePosition(int _val) {
        // Going down from index 0 is dropped silently.
        if (CurrentEpisodeIndex <= 0 && _val < 0) {
            return;
        }
        
        // CurrentEpisodeIndex + 1 + _val is the target episode id. For example, moving up from
        // index 1 targets id 3, which is refused when PlayableEpisodeLimit is 2.
        if (GameProgressManager.Instance.PlayableEpisodeLimit < CurrentEpisodeIndex + 1 + _val) {
            ToastPopupManager.Instance.Show("아직 플레이 할 수 없는 지역입니다... 업데이트를 기다려주세요!");
            return;
        }

        if (CurrentEpisodeIndex + _val >= EpisodeDataArray.Length) {
            Debug.LogError("Out of Index error, 맵의 에피소드 장소 갯수보다 큰 값이 입력됨");
            return;
        }

        CurrentEpisodeIndex += _val;
    }

    /// <summary>
    /// 에피소드 위치 변경에 따른 처리
    /// </summary>
    private void OnChangeEpisodePosition() {
        CameraTarget.position = EpisodeDataArray[CurrentEpisodeIndex].EpisodePositionOnWorldMap.position;

        // The down button is disabled at the first episode, and the up button at the last.
        if (CurrentEpisodeIndex == 0) {
            DownButton.interactable = false;
        } else {
            DownButton.interactable = true;
        }

        if (CurrentEpisodeIndex == EpisodeDataArray.Length - 1) {
            UpButton.interactable = false;
        } else {
            UpButton.interactable = true;
        }

        // Listeners run after the camera target has moved but before the title text changes.
        if (OnEpisodeBackgroundChanged != null) {
            OnEpisodeBackgroundChanged();
        }

        EpisodeTitleText.text = TranslateTextDataManager.Instance.GetNonParamText(EpisodeDataArray[CurrentEpisodeIndex].EpisodeTitleTextId);
    }

    /// <summary>
    /// 스토리 모드 종료
    /// </summary>
    public void ExitStoryMode() {
        UIController.Instance.CloseUI();
    }

    public void ShowEpisodeStageList() {
      
    }
    

    /// <summary>
    /// 다음 지점으로 이동
    /// </summary>
    public void MoveToLastPlayableStage() {
        // move to next.
        bool found = false;
        // Walks episodes and sub areas in the same order as UpdateSubArea and stops at the first
        // uncleared stage, moving to its episode and selecting its area; if every stage is cleared
        // nothing moves.
        foreach (var episode in EpisodeDataArray) {
            foreach (var sub in episode.SubAreas) {
                var list = StageDataManager.Instance.GetStageListByEpisodeID(episode.EpisodeId, sub.EpisodeSubId);
                for (int i = 0; i < list.Count; i++) {
                    if (!PlayerDataManager.Instance.IsStageCleared(list[i].StageID)) {
                        var area = worldMap.GetWorldAreaItem(episode.EpisodeId, sub.EpisodeSubId);
                        SetEpisodePosition(episode.EpisodeId - 1);
                        area.Select();
                        found = true;
                        break;
                    }
                }

                if (found) {
                    break;
                }
            }

            if (found) {
                break;
            }
        }
    }
}
