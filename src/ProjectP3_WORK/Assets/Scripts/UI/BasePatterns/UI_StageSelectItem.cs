/*
 * List entry for one stage. SetData loads the stage record by id and converts it to StageItemData.
 * UpdateUI shows the number, title, lock state and earned dark stars from the player's clear data.
 * A click on an enabled entry marks it selected and hands it to the parent UI_StageSelectPanel.
 * SetData must run before UpdateUI, which reads stageItemData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// 스테이지 선택 리스트 아이템. 잠금, 획득한 다크스타, 선택 상태를 보여주고 누르면 스테이지 선택 창에 알린다.
/// </summary>
public class UI_StageSelectItem : ListItemObject
{
    public TextMeshProUGUI StageNumberText;
    public TextMeshProUGUI StageTitleText;
    public GameObject LockObject;           // 잠긴 스테이지 표시
    public GameObject SelectedObject;       // 선택된 스테이지 표시
    public GameObject[] DarkStars = new GameObject[0];  // 획득한 다크스타

    private StageItemData stageItemData;

    public override void SetData(string id, int count)
    {
        ItemId = id;
        Count = count;
        stageItemData = GameDatabase<StageData, StageDataManager>.Instance.GetObject(id).ToStageItemData();
        Initialized = true;
    }

    public StageItemData GetStageItemData()
    {
        return stageItemData;
    }

    public override void UpdateUI()
    {
        StageNumberText.text = "STAGE " + stageItemData.StageNumber;
        StageTitleText.text = stageItemData.StageTitleText;
        LockObject.SetActive(!IsEnable);

        StageClearData clearData = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetStageClearData(stageItemData.StageID);
        // A stage with no clear record counts as 0 stars. With 2 earned and 3 star objects, the
        // first two show and the third hides.
        int earned = clearData != null ? clearData.EarnedDarkStarCount : 0;
        for (int i = 0; i < DarkStars.Length; i++)
        {
            DarkStars[i].SetActive(i < earned);
        }
    }

    /// <summary>
    /// 선택되지 않은 보통 버튼 모양으로
    /// </summary>
    public void SetNormalButton()
    {
        SelectedObject.SetActive(false);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // Locked entries ignore clicks and are not marked selected.
        if (!IsEnable)
            return;

        SelectedObject.SetActive(true);
        GetComponentInParent<UI_StageSelectPanel>().OnStageSelected(this);
    }
}
