/*
 * Stage record filled by StageDataManager and converted on demand into a StageItemData with
 * translated texts and the stage's enemy list.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class StageData : DatabaseObject 
{
	public int         EpisodeID;
    public int         EpisodeSubID                 = 0;     
	public string      StageID;
	public int         StageNumber;
    public int         StageOrder;
    public string      StageTitleTextID;
	public string      StageDescTextID;
    public string      StageBackgroundID;
    public System.Collections.ArrayList stageBuffList;
    public PlayPosition    playPosition;
	public VictoryCondition victoryCondition; //승리조건
    public List<int>   DarkStarRequirementsList;
    public int         ClearValue;
    public int         RecommandBattleAbility;
    public int         ArcanaEnergyCost;
    public string      ClearRewardItemDropPackId;

    public bool        IsExp;
    public bool        IsLastStage = false; // Do not save this
	
	public StageData(string data_id) { this.DataID = data_id; }
	
	public void DebugPrint()
	{
	}

    /// <summary>
    /// Texts are translated at call time, so the translation manager must exist. The enemy list is
    /// rebuilt from StageWaveDataManager by StageID on every call, and a stage with no wave rows
    /// gets an empty list. DarkStarRequirementsList is assigned by reference, so the item and this
    /// record share one list.
    /// </summary>
    public StageItemData ToStageItemData()
    {
        return new StageItemData
        {
            EpisodeID = EpisodeID,
            EpisodeSubID = EpisodeSubID,
            StageID = StageID,
            StageNumber = StageNumber,
            StageOrder = StageOrder,

            StageTitleText = TranslateTextDataManager.Instance.GetNonParamText(StageTitleTextID),
            StageDescText = TranslateTextDataManager.Instance.GetNonParamText(StageDescTextID),
            StageBackgroundID = StageBackgroundID,
            ClearRewardItemDropPackId = ClearRewardItemDropPackId,
            DarkStarRequirementsList = DarkStarRequirementsList,

            ClearValue = ClearValue,
            ArcanaEnergyCost = ArcanaEnergyCost,
            victoryCondition = victoryCondition,
            playPosition = playPosition,
            IsExp = IsExp,
            IsLastStage = IsLastStage,

            EnemyList = GameDatabase<StageWaveData, StageWaveDataManager>.Instance.GetMonsterListByStage(StageID)
        };
    }
}
