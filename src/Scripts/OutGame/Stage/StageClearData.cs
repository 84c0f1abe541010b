/*
 * Serializable per-stage save result: cleared flag, high score and currency earned.
 */
using Boomlagoon.JSON;
using System;
using UnityEngine;

[System.Serializable]
public class StageClearData
{
    public string StageID;
    public bool IsCleared;          // 스테이지 클리어 여부
    public int HighScore;           // 최고 점수
    public int EarnedDarkStarCount; // 스테이지에서 받은 재화량

    public StageClearData()
    {

    }

    public void StageClear()
    {
        IsCleared = true;
    }

    public void SetEarnDarkStarCount(int count)
    {
        EarnedDarkStarCount = count;
    }

    /// <summary>
    /// Looks up this stage's static data in the StageDataManager database by StageID.
    /// </summary>
    public StageData GetStageData()
    {
        return GameDatabase<StageData, StageDataManager>.Instance.GetObject(StageID.ToString());
    }
}
