/*
 * Runs the dark portal screen, a weighted random item draw with one free draw per server day and a
 * paid draw that costs skull coins. Opening the canvas-camera pair points and zooms the lobby
 * camera at the portal and shows either the free or the coin button; closing restores the lobby. A
 * draw adds the chosen item to the inventory and raises OnRecall. It then plays a portal effect
 * coroutine that blocks closing until the obtained-item panel appears. The free-draw timestamp is
 * saved with ES3 and loaded lazily on the first check.
 */
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Stores;
using System.Linq;
using TMPro;

[RequireComponent(typeof(UI_CanvasCameraPair))]
/// <summary>
/// 오른쪽 첫번째 스트럭처 (다크 포탈)
/// </summary>
public class UI_DarkPortalManager : Singleton<UI_DarkPortalManager>
{
    /// <summary>
    /// ES3 key for the saved state. State stored under any other key is not found, so Load starts
    /// fresh and the free draw reads as available.
    /// </summary>
    public static string FreeRecallSaveKey = "HXD2_FREERECALL";
    SD_DarkPortalState StateData;

    public float OnAddZoomLevel = -3f;
    public UI_CanvasCameraPair pair;
    public UI_DialogCloser closer;

    public Transform DarkPotalWorldTransform;
    public PortalContoller portal;
    public ParticleEventHandler effectHandler;

    public Button FreeRecallButton;
    public Button CoinRecallButton;
    public Button SkipButton;
    
    public int SkullCoinCost = 5;
    
    public GameObject[] HidableObjects;

    [Header("획득 가능한 아이템ID 리스트")]
    public GotchaItemSetupData[] GotchaItemArray;
    /// <summary>
    /// Flattened draw pool built in Awake. It holds one entry per item ID, and each entry carries
    /// its setup entry's counts and weight.
    /// </summary>
    List<GotchaItemData> ItemList = new List<GotchaItemData>();

    /// <summary>
    /// Invoked with true for a free draw and false for a coin draw, after the item is added and
    /// before the animation starts.
    /// </summary>
    public Action<bool> OnRecall;

    bool Skip;
    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnAdded += OnPairAdded;
        pair.OnCloseEvent += OnPairClose;

        SetupGotchaItemList();
    }

    void OnPairAdded()
    {
        Singleton<UI_MainMenuController>.Instance.Hide();
        Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(false);
        Singleton<LobbyManager>.Instance.SetMainCameraPosition(DarkPotalWorldTransform);
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel, .5f);
        Singleton<DungeonNPCManager>.Instance.HideAllPets();
        UpdateUI();
    }
    void OnPairClose()
    {
        Singleton<UI_MainMenuController>.Instance.Show();
        Singleton<LobbyManager>.Instance.ResetCameraTarget();
        Singleton<LobbyManager>.Instance.ResetZoom(null);
        Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(true);
        Singleton<DungeonNPCManager>.Instance.ShowAllPets();
    }

    void Load()
    {
        // A missing key yields a new state whose date is DateTime's default minimum, so the first
        // free draw is allowed.
        if (ES3.KeyExists(FreeRecallSaveKey))
        {
            StateData = ES3.Load<SD_DarkPortalState>(FreeRecallSaveKey);
        }
        else
        {
            StateData = new SD_DarkPortalState();
        }
    }
    void Save()
    {
        ES3.Save<SD_DarkPortalState>(FreeRecallSaveKey, StateData);
    }

    /// <summary>
    /// 무료 뽑기 가능 여부 체크
    /// </summary>
    /// <returns></returns>
    public bool CheckFreeRecall()
    {
        if (StateData == null)
        {
            Load();
        }
        bool result = StateData.CanFreeRecall();

        return result;
    }

    InventoryItemData GetRecallItem()
    {
        InventoryItemData item = null;

        item = new InventoryItemData();

        return item;
    }

    public void OnRecallButtonClick()
    {
        if (ItemList == null || ItemList.Count == 0)
        {
            Debug.LogError("뽑기 아이템 정보가 없습니다!!");
            return;
        }

        if (CheckFreeRecall())
        {
            var item = GetGotchaItem();

            Singleton<ItemInventory>.Instance.AddItem(new InventoryItemData(item.ItemId, item.GetCount()));

            // Stamps the server time so that CanFreeRecall turns false until the next server
            // midnight, and saves at once so the stamp survives a restart.
            StateData.lastFreeRecallDate = Singleton<ServerTimeUtils>.Instance.GetTime();
            Save();

            if (OnRecall != null)
            {
                OnRecall(true);
            }

            StartCoroutine(ieStartRecallEvent(item.ItemId, item.LastItemCount));
        }
    }

    public void OnCoinRecallButtonClick()
    {
        if (ItemList == null || ItemList.Count == 0)
        {
            Debug.LogError("뽑기 아이템 정보가 없습니다!!");
            return;
        }

        // Coins are checked and then consumed before the draw; with too few coins the click does
        // nothing. The free-draw date is not changed here.
        if (Singleton<DataController>.Instance.assets.IsEnough(AssetType.SKULL_COIN, SkullCoinCost))
        {
            Singleton<DataController>.Instance.assets.Consume(AssetType.SKULL_COIN, SkullCoinCost);
            var item = GetGotchaItem();

            Singleton<ItemInventory>.Instance.AddItem(new InventoryItemData(item.ItemId, item.GetCount()));

            if (OnRecall != null)
            {
                OnRecall(false);
            }

            StartCoroutine(ieStartRecallEvent(item.ItemId, item.LastItemCount));
        }
    }

    public void OnSkipButtonClick()
    {
        Skip = true;
        SkipButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// Pauses the portal, hides objects, and disables tap-to-close and back navigation. It then
    /// waits for the particle effect or a skip, restores everything, and shows the obtained item.
    /// </summary>
    IEnumerator ieStartRecallEvent(string item_id, int count)
    {
        Skip = false;

        portal.PauseAuto();
        portal.Disappear();

        foreach (var x in HidableObjects)
        {
            x.SetActive(false);
        }

        closer.Enable = false;
        SkipButton.gameObject.SetActive(true);
        pair.IsCannotBack = true;

        yield return new WaitForSeconds(.5f);
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel - 0.2f, 3f);

        bool eventPlaying = true;
        effectHandler.Play(() =>
        {
            eventPlaying = false;
        });

        // Polls each frame until the effect's completion callback fires. Once Skip is set,
        // effectHandler.Skip is called every frame until that happens.
        while (eventPlaying)
        {
            if (Skip)
            {
                effectHandler.Skip();
            }
            yield return null;
        }
        portal.ResumeAuto();
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel, .5f);

        foreach (var x in HidableObjects)
        {
            x.SetActive(true);
        }
        SkipButton.gameObject.SetActive(false);


        Singleton<UI_GetItemEventPanel>.Instance.ClearItemList();
        Singleton<UI_GetItemEventPanel>.Instance.AddItemData(item_id, count).Show();

        yield return null;

        closer.Enable = true;
        pair.IsCannotBack = false;

        UpdateUI();
    }

    void UpdateUI()
    {
        bool free = CheckFreeRecall();
        FreeRecallButton.gameObject.SetActive(free);
        CoinRecallButton.gameObject.SetActive(!free);
    }

    void SetupGotchaItemList()
    {
        ItemList.Clear();
        for (int i = 0; i < GotchaItemArray.Length; ++i)
        {
            // IDs are comma-separated and trimmed. For example, "a, b" with weight 2 adds two
            // entries of weight 2 each, adding 4 to the total weight.
            var list = GotchaItemArray[i].ItemIdList.Split(',');
            for (int j = 0; j < list.Length; ++j)
            {
                ItemList.Add(new GotchaItemData(list[j].Trim(), GotchaItemArray[i].MinCount, GotchaItemArray[i].MaxCount, GotchaItemArray[i].Weight));
            }
        }
    }

    GotchaItemData GetGotchaItem()
    {
        // Copies the pool to an array and draws over all of it, since limit keeps its default of
        // 0.
        return ItemList[Choose(ItemList.ToArray())];
    }

    /// <summary>
    /// Chooses a random index from the argument
    /// values, based on the probability weights of
    /// the corresponding elements in the "probs" array
    /// </summary>
    /// <param name="probs"></param>
    /// <param name="limit"></param>
    /// <returns></returns>
    int Choose(GotchaItemData[] probs, int limit = 0)
    {
        float total = 0;

        // A limit of 0, or one above the length, means the whole array; a limit from 1 to the
        // length restricts the draw to the first limit entries.
        if (limit > probs.Length)
        {
            limit = probs.Length;
        }
        else if (limit == 0)
        {
            limit = probs.Length;
        }

        for (int i = 0; i < Mathf.Clamp(probs.Length, 0, limit); i++)
        {
            total += probs[i].Weight;
        }

        float randomPoint = UnityEngine.Random.value * total;

        // Subtracts each weight in turn. With weights 1 and 3 (total 4) and a point of 2.5: 2.5 <
        // 1 fails, the point becomes 1.5, then 1.5 < 3 picks index 1.
        for (int i = 0; i < Mathf.Clamp(probs.Length, 0, limit); i++)
        {
            if (randomPoint < probs[i].Weight)
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i].Weight;
            }
        }
        // Reached when the point is not below any remaining weight, as when Random.value is 1 and
        // the point equals the total; the array's last index is returned.
        return probs.Length - 1;
    }
}
