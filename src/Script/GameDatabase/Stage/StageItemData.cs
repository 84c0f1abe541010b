/*
 * Serializable description of one stage. It covers episode placement, texts, the reward pack, dark
 * star requirements, costs, victory and position rules, and the enemy waves as
 * StageWaveMonsterData entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StageItemData
{
    public int EpisodeID;
    public int EpisodeSubID;
    public string StageID;
    public int StageNumber;
    public int StageOrder;
    public string StageTitleText;
    public string StageDescText;
    public string StageBackgroundID;
    public string ClearRewardItemDropPackId;
    public List<int> DarkStarRequirementsList;
    public int ClearValue;
    public int RecommandBattleAbility;
    public int ArcanaEnergyCost;
    public VictoryCondition victoryCondition;
    public PlayPosition playPosition;
    public bool IsExp;
    public bool IsLastStage;
    public List<StageWaveMonsterData> EnemyList;
}
