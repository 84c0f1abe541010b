/*
 * Holds the saved state of one treasure box: its UID, its box ID, when it finishes unlocking and
 * the stage-clear count recorded when it was made. The unlock timer is measured only against
 * ServerTimeUtils time. Initialize stores the raw box definition and starts the timer from its
 * UnlockTimeMin. GetBoxState, GetRemainTime and GetInstantOpeningCost all compare UnlockTime with
 * the current server time. LoadData looks the definition up again by BoxId.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public class TreasureBoxData
{
    TreasureBoxRawData rawData;

    public int UID;

    public string BoxId;
    public DateTime UnlockTime;

    public int StageProgressData;

    /// <summary>
    /// This one builder is reused by GetRemainTime, which clears it on each call.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    public void Initialize(TreasureBoxRawData data, int stage_progress)
    {
        // When data is null, the method logs and returns. BoxId, the raw data and the timer are
        // then left unset.
        if (data == null)
        {
            Debug.LogWarning("보물상자 정보가 없습니다.");
            return;
        }
        BoxId = data.DataID;
        rawData = data;
        StageProgressData = stage_progress;

        StartUnlock();
    }

    public void LoadData()
    {
        rawData = GameDatabase<TreasureBoxRawData, TreasureBoxDatabase>.Instance.GetObject(BoxId);
        if (rawData == null)
        {
            Debug.LogError("보물상자 정보가 없습니다! : " + BoxId);
        }
    }
    public void StartUnlock()
    {
        // The unlock time is the current server time plus UnlockTimeMin from the definition.
        UnlockTime = Singleton<ServerTimeUtils>.Instance.GetTime().AddMinutes(rawData.UnlockTimeMin);

        Debug.Log("보물상자 " + GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(rawData.ToBaseItem().NameTextId) + "는 " + UnlockTime.ToString() + "에 열기 완료 예정입니다.");
    }

    public int GetInstantOpeningCost()
    {
        // One cost unit is charged per started five minutes that remain. For 12 minutes left, 12/5
        // = 2.4, which rounds up to 3.
        return Mathf.CeilToInt((float)(UnlockTime - Singleton<ServerTimeUtils>.Instance.GetTime()).TotalMinutes / 5f);
    }

    public BoxState GetBoxState()
    {
        // A box counts as finished from the exact moment UnlockTime is reached.
        if(Singleton<ServerTimeUtils>.Instance.GetTime() >= UnlockTime)
        {
            return BoxState.UNLOCK_FINISHED;
        }

        return BoxState.UNLOCKING;
    }

    public void ForceUnlock()
    {
        // Sets UnlockTime to now, so GetBoxState reports UNLOCK_FINISHED from this point.
        UnlockTime = Singleton<ServerTimeUtils>.Instance.GetTime();
    }

    public string GetRemainTime()
    {
        var time = UnlockTime - Singleton<ServerTimeUtils>.Instance.GetTime();
        sb.Length = 0;
        // The remaining time is formatted as HH:mm:ss from the TimeSpan's Hours, Minutes and
        // Seconds. For example, 1h 5m 3s gives "01:05:03". Whole days are not part of the Hours
        // component.
        sb.Append(TimeSpan.FromSeconds(time.TotalSeconds).Hours.ToString("D2"));
        sb.Append(":");
        sb.Append(TimeSpan.FromSeconds(time.TotalSeconds).Minutes.ToString("D2"));
        sb.Append(":");
        sb.Append(TimeSpan.FromSeconds(time.TotalSeconds).Seconds.ToString("D2"));
        return sb.ToString();
    }

    public BaseItemData ToBaseItemData()
    {
        return rawData.ToBaseItem();
             
    }

    public TreasureBoxRawData GetTreasureData()
    {
        return rawData;
    }
    public enum BoxState
    {
        UNLOCKING=0,
        UNLOCK_FINISHED,
        MAX
    }
}
