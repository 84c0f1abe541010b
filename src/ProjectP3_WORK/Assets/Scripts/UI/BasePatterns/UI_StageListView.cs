/*
 * Builds the list of stage items for one episode sub-area and decides which of them are playable.
 * Setup only stores the episode and sub-area ids that BuildList later uses to query the stage
 * database. BuildList then adds one item per stage through AddItem, each one enabled or disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_StageListView : BaseListView<UI_StageSelectItem>
{
    //리스트 수정을 위한 Data
    public List<StageItemData> stageList = new List<StageItemData>();
    /// <summary>
    /// Stays -1 until Setup is called.
    /// </summary>
    private int currentEpisodeId = -1;
    private int currentEpisodeSubId = -1;

    public void Setup(int episode_id, int sub_id)
    {
        currentEpisodeSubId = sub_id;
        currentEpisodeId = episode_id;
    }
    
    public override void AddItem(string item_id)
    {
    }

    public override void AddItem(string item_id, int count)
    {
        var item = MakeItem(item_id);
        // A count of 1 enables the item; any other value leaves it disabled.
        item.IsEnable = (count == 1) ? true : false;
        item.UpdateUI();
        item.SetNormalButton();
        ItemList.Add(item);
    }

    /// <summary>
    /// 클리어 한 상태로 O
    /// _ O
    /// _ _
    /// O _
    /// </summary>
    public override void BuildList()
    {
        this.stageList.Clear();
        this.stageList = GameDatabase<StageData, StageDataManager>.Instance.GetStageListByEpisodeID(currentEpisodeId, currentEpisodeSubId);
        var isUnlockStage = false;
        // The first stage is unlocked in three cases: it belongs to episode 1 sub-area 1, it opens
        // the first sub-area of a later episode whose previous episode is cleared, or it opens a
        // later sub-area whose previous sub-area is cleared.
        for (var i = 0; i < this.stageList.Count; i++)
        {
            if (i == 0)
            {
                if (this.stageList[i].EpisodeID == 1 && this.stageList[i].EpisodeSubID == 1)
                {
                    isUnlockStage = true;
                }
                else
                {
                    if (currentEpisodeId > 1 && currentEpisodeSubId == 1)
                    {
                        if (GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.IsEpisodeCleared(
                            currentEpisodeId - 1))
                        {
                            isUnlockStage = true;
                        }
                    }
                    else if(currentEpisodeSubId > 1)
                    {
                        if (GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.IsEpisodeSubStageCleared(
                            currentEpisodeId,
                            currentEpisodeSubId - 1))
                        {
                            isUnlockStage = true;
                        }
                    
                    }
                }
            }
            // Each later stage takes its lock state from the previous stage's clear record. For
            // example, with stages A, B and C, where A is unlocked and cleared and B is not
            // cleared, A and B are enabled and C is disabled.
            var prevStageClearData = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetStageClearData(this.stageList[i].StageID);
            
            AddItem(this.stageList[i].StageID.ToString(),isUnlockStage?1:0);

            {
                //다음 스테이지는 언락
                if (prevStageClearData != null)
                {
                    isUnlockStage = prevStageClearData.IsCleared;
                }
                else
                {
                    isUnlockStage = false;
                }
            }
        }
    }

    public override void AddItem(UI_StageSelectItem item)
    {
    }

    public override void AddItem(UI_StageSelectItem item, int count)
    {
    }
}
