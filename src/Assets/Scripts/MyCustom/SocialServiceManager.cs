/*
 * Wraps the platform social service. On Start, when UseGPGS is set, it makes Play Games the active
 * social platform and starts sign-in. The UI methods sign in first when needed, and the report
 * methods return early without an instance or a signed-in user. The cloud save and load methods go
 * through SaveRestore, which gives false to the callback when nobody is signed in.
 */
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;

// 애플, 구글 게임 서비스

public class SocialServiceManager : Singleton<SocialServiceManager>
{
    public const string SaveDataKey = "SaveDataStrKey";
    public bool UseGPGS;
    private DateTime startTime;

    private List<byte> DataList = new List<byte>();



    /// <summary>
    /// Activation has to come before SignIn so that Social.localUser refers to the Play Games user.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        
        startTime = DateTime.Now;

        InitializeGPGS();
        SignIn();
    }

    private void InitializeGPGS()
    {
        if (!UseGPGS)
        {
            return;
        }

        Debug.Log("Start Initialize GPGS");
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        print("GPGS Activate");
    }
    private void OnEnable()
    {

    }

    private void OnDisable()
    {

    }
    public void SignIn()
    {
        if (!UseGPGS)
        {
            return;
        }

        Debug.Log("Start Login");
        // Authentication is asynchronous; its result only goes to the log and nothing is retried.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("로그인 성공");
            }
            else
            {
                Debug.Log("로그인 실패...");
            }
        });
    }

    

    private void CloudInited(bool result)
    {
        Debug.Log("클라우드 서비스 초기화 : " + result);
    }


    // 업적 UI 표시
    public void ShowAchievementUI()
    {
        // Without a signed-in user, authentication is started and the achievements UI opens from
        // its success callback.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }

        Social.ShowAchievementsUI();
    }

    // 리더보드 UI 표시
    public void ShowLeaderboardUI()
    {
        // Same pattern as the achievements UI, opening the leaderboard on successful sign-in.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }

        Social.ShowLeaderboardUI();
    }

    public static readonly string[] iOSAchievementsIds = { "hdungeon_ach_1", "hdungeon_ach_2", "hdungeon_ach_3", "hdungeon_ach_4", "hdungeon_ach_5", "hdungeon_ach_6", "hdungeon_ach_7", "hdungeon_ach_8", "hdungeon_ach_9", "hdungeon_ach_10", "hdungeon_ach_11" };
    public static readonly string[] iOSLeaderboardIds = { "hdungeon_lb_1", "hdungeon_lb_2" };

    /// <summary>
    /// 리더보드 점수를 기입합니다.
    /// </summary>
    /// <param name="score"></param>
    public static void ReportScore(LeaderBoardType _type, int score)
    {
        // Returns early with a log line when the singleton is missing or the user is not signed
        // in.
        if(Instance == null)
        {
            Debug.Log("소셜 서비스 매니저가 Null!");
            return;
        }

        if(!Social.localUser.authenticated)
        {
            Debug.Log("로그인 되지 않았습니다.");
            return;
        }
    }

    /// <summary>
    /// 업적을 달성합니다.
    /// </summary>
    /// <param name="_type"></param>
    public static void ReportAchievement(Achievements _type)
    {
        if(Instance == null)
        {
            Debug.Log("소셜 서비스 매니저가 Null!");
            return;
        }

        if(!Social.localUser.authenticated)
        {
            Debug.Log("로그인 되지 않았습니다.");
            return;
        }
    }

    /// <summary>
    /// 클라우드로 내부 데이터를 저장합니다.
    /// 로그인 되어 있지 않으면 콜백에 false를 전달합니다.
    /// </summary>
    /// <param name="OnSaveCompleted"></param>
    public void CloudSave(Action<bool> OnSaveCompleted)
    {
        // With UseGPGS off, this returns without invoking OnSaveCompleted, so a caller waiting on
        // it gets no answer.
        if (!UseGPGS)
        {
            return;
        }


        SaveRestore(false, OnSaveCompleted);
    }


    /// <summary>
    /// 클라우드에 기록되어있는 내용을 받아옵니다.
    /// 로그인 되어 있지 않으면 콜백에 false를 전달합니다.
    /// </summary>
    /// <param name="OnLoadCompleted"></param>
    public void CloudLoad(Action<bool> OnLoadCompleted)
    {
        // As in CloudSave, OnLoadCompleted is never called when UseGPGS is off.
        if (!UseGPGS)
        {
            return;
        }


        SaveRestore(true, OnLoadCompleted);
    }

    /// <summary>
    /// restore chooses loading over saving; the callback gets false at once when no user is signed
    /// in.
    /// </summary>
    private void SaveRestore(bool restore, Action<bool> resultCallback)
    {
        if (!Social.localUser.authenticated)
        {
            resultCallback(false);
            return;
        }

        string fileName = "LastSavingData";

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
    }

    private bool OnRestoreData(byte[] data)
    {
        return false;
    } 
}
