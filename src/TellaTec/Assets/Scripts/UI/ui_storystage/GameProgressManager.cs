using System;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 게임 진행도(튜토리얼, 스토리 이벤트) 관리.
/// 진행도 번호마다 그 씬에서 실행할 이벤트(튜토리얼, 명령)와 플레이 가능한 에피소드 범위가 있다.
/// 진행도는 DataController.TutorialProgress에 저장된다.
/// </summary>
public class GameProgressManager : GameDatabase<GameProgressData, GameProgressManager> {
    public const string CommandLoadSceneTutorial = "LOAD_SCENE_TUTORIAL";

    /// <summary>
    /// 실행 중인 진행도 이벤트 (없으면 null)
    /// </summary>
    public GameProgressData currentProgressData;

    // 튜토리얼 다시 하기로 다음 씬에서 실행할 진행도 (씬이 바뀌어도 유지)
    private static string replayProgressId;

    protected override GameProgressData MakeDataObject(JSONObject jsonObj) {
        GameProgressData data = new GameProgressData(((int)jsonObj.GetNumber("PROGRESS_ID")).ToString());
        data.SceneName = jsonObj.GetString("SCENE_NAME");
        data.TutorialId = jsonObj.GetString("TUTORIAL_ID");
        data.Command = jsonObj.GetString("COMMAND");
        data.PlayableEpisodeLimit = (int)jsonObj.GetNumber("PLAYABLE_EPISODE_LIMIT");
        data.PlayableSubStageLimit = (int)jsonObj.GetNumber("PLAYABLE_SUB_STAGE_LIMIT");
        return data;
    }

    /// <summary>
    /// 플레이 가능한 에피소드 수
    /// </summary>
    public int PlayableEpisodeLimit => GetReachedProgressData().PlayableEpisodeLimit;

    /// <summary>
    /// 에피소드마다 플레이 가능한 지역 수
    /// </summary>
    public int PlayableSubStageLimit => GetReachedProgressData().PlayableSubStageLimit;

    /// <summary>
    /// 지금까지 도달한 진행도 중 마지막 데이터
    /// </summary>
    private GameProgressData GetReachedProgressData() {
        int progress = DataController.Instance.TutorialProgress;
        GameProgressData result = null;
        foreach (var data in database.Values) {
            int id = int.Parse(data.DataID);
            if (id <= progress && (result == null || id > int.Parse(result.DataID))) {
                result = data;
            }
        }
        return result;
    }

    /// <summary>
    /// 현재 진행도에 이 씬의 이벤트가 있으면 실행하고, 끝나면(없으면 바로) OnEnd를 부른다.
    /// </summary>
    public void CheckAndStartEventProgress(Action OnEnd) {
        var data = GetObject(replayProgressId ?? DataController.Instance.TutorialProgress.ToString());
        replayProgressId = null;

        if (data == null || data.SceneName != SceneManager.GetActiveScene().name) {
            currentProgressData = null;
            OnEnd?.Invoke();
            return;
        }

        Debug.Log("진행도 이벤트 시작 : " + data.DataID);
        currentProgressData = data;
        PlayTutorial(data, () => FinishEventProgress(data, OnEnd));
    }

    private void PlayTutorial(GameProgressData data, Action next) {
        if (!string.IsNullOrEmpty(data.TutorialId) && GameParameter.Instance.BattleTutorial
            && TutorialManager.Instance != null && TutorialManager.Instance.TutorialExists(data.TutorialId)) {
            TutorialManager.Instance.PlayTutorial(data.TutorialId, next);
        } else {
            next();
        }
    }

    private void FinishEventProgress(GameProgressData data, Action OnEnd) {
        // 다시 보기가 아니라 현재 진행도를 끝낸 경우에만 다음 진행도로
        if (data.DataID == DataController.Instance.TutorialProgress.ToString()) {
            SetTutorialProgress(DataController.Instance.TutorialProgress + 1);
        }
        currentProgressData = null;
        Debug.Log("진행도 이벤트 종료 : " + data.DataID);

        OnEnd?.Invoke();

        if (!string.IsNullOrEmpty(data.Command)) {
            RunCommand(data.Command);
        }
    }

    /// <summary>
    /// 진행도 설정 후 저장
    /// </summary>
    public void SetTutorialProgress(int progress) {
        DataController.Instance.TutorialProgress = progress;
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// 진행도 명령 실행
    /// </summary>
    public void RunCommand(string command) {
        switch (command) {
            case CommandLoadSceneTutorial:
                // 전투 튜토리얼(게임 씬 첫 진행도)을 첫 스테이지에서 실행
                replayProgressId = null;
                foreach (var data in database.Values) {
                    if (data.SceneName == "GameScene" && (replayProgressId == null || int.Parse(data.DataID) < int.Parse(replayProgressId))) {
                        replayProgressId = data.DataID;
                    }
                }
                GameParameter.Instance.BattleTutorial = true;
                GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
                GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 1).ToStageItemData();
                LoadingSceneManager.LoadScene("GameScene");
                break;
            default:
                Debug.LogWarning("알 수 없는 진행도 명령 : " + command);
                break;
        }
    }
}
