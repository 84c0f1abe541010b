/*
 * Loads stage records and derives two fields from load order: StageOrder, counted per episode, and
 * IsLastStage, set on the stage just before a sub id change. The running counters live in this
 * manager and carry over from one MakeDataObject call to the next, so rows must arrive grouped by
 * episode and sub id in play order. Two lookups scan all loaded stages by episode with sub id, or
 * by episode with order.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageDataManager : GameDatabase<StageData, StageDataManager> 
{
    /// <summary>
    /// Position within the current episode, starting at 1.
    /// </summary>
    private int     currentStageOrder;
    /// <summary>
    /// -1 means no row has been seen yet, so the first row always starts a new episode and sub id.
    /// </summary>
    private int     currentEpisodeId = -1;
    private int     currentEpisodeSubId = -1;
    /// <summary>
    /// The record built in the previous call, kept so it can be marked last when the sub id
    /// changes.
    /// </summary>
    private StageData PrevStageData;

	protected override StageData MakeDataObject(JSONObject jsonObj) 
	{
		StageData new_data = new StageData(jsonObj.GetString("STAGE_ID"));
		new_data.EpisodeID = (int)jsonObj.GetNumber("EPISODE_ID");
        new_data.EpisodeSubID = (int)jsonObj.GetNumber("SUB_ID");

        new_data.StageID = jsonObj.GetString("STAGE_ID");
		new_data.StageNumber = (int)jsonObj.GetNumber("NO");
        // Starts false; only a later row with another sub id can set it.
        new_data.IsLastStage = false;

        // Episode id가 바뀌었다면 새로운 id를 넣어주고 스테이지 순서 초기화
        if (currentEpisodeId != new_data.EpisodeID)
        {
            // The order restarts only when the episode changes, not when the sub id changes, so
            // rows of episodes 1, 1, 2 get orders 1, 2, 1.
            currentEpisodeId = new_data.EpisodeID;
            currentStageOrder = 1;
        }
        else
        {
            currentStageOrder++;
        }

        // Tracked apart from the episode, so a change here marks the previous row last even when
        // the episode stays the same.
        if (currentEpisodeSubId != new_data.EpisodeSubID)
        {
            currentEpisodeSubId = new_data.EpisodeSubID;
            if (PrevStageData != null)
            {
                PrevStageData.IsLastStage = true;
            }
        }

        new_data.StageOrder = currentStageOrder;

        new_data.StageTitleTextID = jsonObj.GetString("STAGE_TITLE_TEXT_ID");
        new_data.StageDescTextID = jsonObj.GetString("STAGE_DESC_TEXT_ID");
        new_data.StageBackgroundID = jsonObj.GetString("STAGE_BACKGROUND_ID");
        
		JSONArray stage_buff_id_array = jsonObj.GetArray("STAGE_BUFF"); 
		new_data.stageBuffList = new System.Collections.ArrayList();
		if(stage_buff_id_array != null)
		{
			foreach(var data in stage_buff_id_array)
			{
				new_data.stageBuffList.Add(data.Number);
			}
		}

        new_data.playPosition = (PlayPosition)Enum.Parse(typeof(PlayPosition), jsonObj.GetString("POSITION")); 
        new_data.victoryCondition = (VictoryCondition)Enum.Parse(typeof(VictoryCondition), jsonObj.GetString("VICTORY_CONDITION"));

        //0번째 인덱스를 비워두고 1번째 인덱스에 1스타의 값을 넣어줌. 2번째가 2스타 3번째가 3스타, 나의 조건이 0일 때 테스트를 많이 하게 되는데 그 때 DarkStarRequirementsList[0] index가 필요(테스트용도로 만들어진 레벨은 0스타가 가장 높다)
        new_data.DarkStarRequirementsList = new List<int>();
        new_data.DarkStarRequirementsList.Add(9999);	

		new_data.DarkStarRequirementsList.Add((int)jsonObj.GetNumber("DARK_STAR_1"));	//1스타인 경우 조건
		new_data.DarkStarRequirementsList.Add((int)jsonObj.GetNumber("DARK_STAR_2"));	//2스타인 경우 조건
        new_data.ClearValue = (int)jsonObj.GetNumber("CLEAR_VALUE");
        new_data.RecommandBattleAbility = (int)jsonObj.GetNumber("RECOMMAND_BATTLE_ABILITY");
        new_data.ArcanaEnergyCost = (int)jsonObj.GetNumber("ARCANA_ENERGY_COST");
        new_data.ClearRewardItemDropPackId = jsonObj.GetString("CLEAR_REWARD_DROP_PACK_ID");
        new_data.IsExp = jsonObj.GetBoolean("IS_EXP");

        // Must be the final step so the next call sees this row as the previous stage.
        PrevStageData = new_data;

        return new_data;
	}

	/// <summary>
	/// Any negative sub_id returns every sub id of the episode, not only -1.
	/// </summary>
	public List<StageItemData> GetStageListByEpisodeID(int episode_id, int sub_id = -1)
	{
		var list = new List<StageItemData>();
		foreach(KeyValuePair<string, StageData> entry in database)
		{
			if (entry.Value.EpisodeID != episode_id)
				continue;

			// sub_id 가 -1 인 경우는 모든 부분에 대한 스테이지 데이터를 보겠다는 의미
            if (sub_id < 0)
            {
                list.Add(entry.Value.ToStageItemData());
            }
            else if (entry.Value.EpisodeSubID == sub_id)
            {
                list.Add(entry.Value.ToStageItemData());
            }
		}
		return list;
	}
    /// <summary>
    /// Returns the first stage whose episode and order both match, or null. Because order counts
    /// over the whole episode, order 3 means the third stage loaded for that episode whatever its
    /// sub id.
    /// </summary>
    public StageData GetStageData(int episode_id, int stage_order)
    {
        foreach (KeyValuePair<string, StageData> entry in database)
        {
            if(entry.Value.EpisodeID == episode_id && entry.Value.StageOrder == stage_order)
            {
                return entry.Value;
            }
        }
        return null;
    }
}
