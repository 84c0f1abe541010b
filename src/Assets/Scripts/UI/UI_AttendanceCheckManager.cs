/*
 * Runs the daily attendance reward. Awake loads the saved AttendanceCheckData from ES3 under
 * AttendanceKey, or starts at day 0 with the last check set to yesterday. It also hooks
 * StartAttendance to the canvas pair's OnAdded event. On a new server-time date, StartAttendance
 * advances the day counter, marks earlier day cells as checked, adds today's item to the
 * inventory, records the current time and saves. CloseClick later shows that granted item once in
 * the get-item panel.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class UI_AttendanceCheckManager : Singleton<UI_AttendanceCheckManager>
{
    public static string AttendanceKey = "HX_ATDCK";

    UI_CanvasCameraPair pair;

    public Transform ItemsParent;

    AttendanceCheckData checkData;

    UI_AttendanceItem[] Items;

    private InventoryItemData todayRewardItem;

    private bool rewardGrantedToday;

    private void Awake()
    {
        pair = gameObject.GetComponent<UI_CanvasCameraPair>();

        if (ES3.KeyExists(AttendanceKey))
        {
            checkData = ES3.Load<AttendanceCheckData>(AttendanceKey);
        }
        else
        {
            // Dating the last check to yesterday makes CheckAttendance report a new day the first
            // time the panel opens.
            checkData.bLastcheck = ServerTimeUtils.Instance.GetTime().AddDays(-1).ToBinary();
            checkData.AttendanceProccessDay = 0;
        }
        Items = ItemsParent.GetComponentsInChildren<UI_AttendanceItem>();

        pair.OnAdded += OnAdded;
    }

    private void OnAdded()
    {
        StartAttendance();
    }

    /// <summary>
    /// Returns true when the current server date equals the stored last-check date, meaning today
    /// is already counted. Only the Date parts are compared.
    /// </summary>
    private bool CheckAttendance()
    {
        var now = ServerTimeUtils.Instance.GetTime();
        var binaryDT = now.ToBinary();
        var converted = DateTime.FromBinary(binaryDT);

        if (converted.Date != DateTime.FromBinary(checkData.bLastcheck).Date)
        {
            return false;
        }
        return true;
    }

    public void StartAttendance(Action CheckEndCallback = null)
    {
        if (CheckEndCallback != null)
        {
            // The callback is subscribed to OnCloseEvent. When today is already checked, it is
            // also invoked immediately.
            pair.OnCloseEvent += CheckEndCallback;
        }

        if (CheckAttendance())
        {
            if (CheckEndCallback != null)
            {
                CheckEndCallback();
                return;
            }
            return;
        }

        long last_check = ServerTimeUtils.Instance.GetTime().ToBinary(); ;
        // The day counter runs from 1 to 28. After day 28 the increment gives 29, which wraps back
        // to 1.
        checkData.AttendanceProccessDay++;
        if (checkData.AttendanceProccessDay == 29)
        {
            checkData.AttendanceProccessDay = 1;
        }
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].Initialize(i);
            // For example, on day 3 cells 0 and 1 are shown as checked, cell 2 is today's reward,
            // and later cells stay unchecked.
            if (i < checkData.AttendanceProccessDay - 1)
            {
                Items[i].SetCheck();
            }
            else if (i == checkData.AttendanceProccessDay - 1)
            {
                todayRewardItem = new InventoryItemData(Items[i].ItemId, Items[i].amount);
                rewardGrantedToday = true;
                Items[i].SetReceiveToday(ShowReceivedItem);
                // The reward goes into the inventory here; CloseClick only displays it.
                ItemInventory.Instance.AddItem(Items[i].ItemId, Items[i].amount);
            }
        }
        // The new check time is stored only after every cell is set up, and Save then writes both
        // fields together.
        checkData.bLastcheck = last_check;

        Save();
    }

    private void Save()
    {
        ES3.Save<AttendanceCheckData>(AttendanceKey, checkData);
    }

    public void ShowReceivedItem(BaseItemData item, int count)
    {
    }

    public void CloseClick()
    {
        // The flag is cleared before showing, so each grant shows the item panel at most once.
        if (rewardGrantedToday)
        {
            rewardGrantedToday = false;
            var panel = UI_GetItemEventPanel.Instance;
            panel.SetItemData(new InventoryItemData[] { todayRewardItem });
            panel.Show(null);
        }
    }
}
