/*
 * Holds one saved workshop job and works out its state and timings against server time.
 * GetWorkerState drives the other two methods: NONE once the job has ended or before startTime,
 * FINISHED from finishTime on, and WORKING in between.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public class SD_WorkerState {
    public string worker_id;
    public string item_id;
    public int TotalRunningTimeMin;
    public DateTime startTime;
    public DateTime finishTime;
    public bool IsEnd;
    
    /// <summary>
    /// Reused buffer for GetRemainWorkTime; its Length is reset on each call.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    public SD_WorkerState() {
        worker_id = string.Empty;
    }

    public WorkerState GetWorkerState() {
        if (IsEnd) {
            return WorkerState.NONE;
        }
        
        if (finishTime <= ServerTimeUtils.Instance.GetTime()) {
            return WorkerState.FINISHED;
        }
        
        if (ServerTimeUtils.Instance.GetTime() >= startTime &&
            ServerTimeUtils.Instance.GetTime() < finishTime) {
            return WorkerState.WORKING;
        }

        return WorkerState.NONE;
    }

    public int GetInstantOpeningCost() {
        // The cost is one per started five minutes left: 12 minutes gives 2.4, which rounds up to
        // 3.
        var min = (finishTime - ServerTimeUtils.Instance.GetTime()).TotalMinutes;
        var cost = (float)(min / 5);
        return Mathf.CeilToInt(Mathf.CeilToInt(cost));
    }

    public string GetRemainWorkTime() {
        if (GetWorkerState() == WorkerState.WORKING) {
            var remainTime = finishTime - ServerTimeUtils.Instance.GetTime();
            sb.Length = 0;
            // Each part is a two-digit TimeSpan component; for example, 3725 seconds left gives
            // 01:02:05.
            sb.Append(TimeSpan.FromSeconds(remainTime.TotalSeconds).Hours.ToString("D2"));
            sb.Append(":");
            sb.Append(TimeSpan.FromSeconds(remainTime.TotalSeconds).Minutes.ToString("D2"));
            sb.Append(":");
            sb.Append(TimeSpan.FromSeconds(remainTime.TotalSeconds).Seconds.ToString("D2"));
            return sb.ToString();
        }

        return string.Empty;
    }
}
