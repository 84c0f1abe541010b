/*
 * Serializable data for the dark portal draw: inspector item entries, and the saved state that
 * decides whether the daily free draw is available.
 */
using System;
using System.Text;
using UnityEngine;

[System.Serializable]
public class GotchaItemSetupData
{
    public string ItemIdList;
    public int MinCount;
    public int MaxCount;
    public float Weight;
}

[System.Serializable]
public class SD_DarkPortalState
{
    public DateTime lastFreeRecallDate;
    StringBuilder sb = new StringBuilder();
    public bool CanFreeRecall()
    {
        // True when the last free draw was at or before today's server midnight. For example,
        // yesterday at 23:00 passes, but today at 00:05 does not.
        return lastFreeRecallDate <= new DateTime(
            Singleton<ServerTimeUtils>.Instance.GetTime().Year,
            Singleton<ServerTimeUtils>.Instance.GetTime().Month,
            Singleton<ServerTimeUtils>.Instance.GetTime().Day, 0, 0, 0);
    }
}
