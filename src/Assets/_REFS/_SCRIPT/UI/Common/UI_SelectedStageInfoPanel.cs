/*
 * Fills the stage detail panel shown beside the map when a stage is selected. SetStageData draws
 * the background image and name, the stage number, and the player's battle ability against the
 * recommended value. It also draws one dark star per entry in DarkStars, then stores the stage in
 * GameParameter. Clear, which also runs in Awake, empties the reward slots and hides the
 * background.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Sirenix.OdinInspector;

[System.Serializable]
public class DarkStarUIData
{
    /// <summary>
    /// 별 하나에 필요한 조건
    /// </summary>
    public int RequirTurns;
    /// <summary>
    /// 클리어 여부에 따라 나타나는 다크별
    /// </summary>
    public Image DarkStarImage;
    /// <summary>
    /// 클리어 조건에 대한 텍스트
    /// </summary>
    public TextMeshProUGUI ConditionText;

    /// <summary>
    /// The star image is shown only when cleared, and the condition text is looked up using the
    /// turn count itself as the text id.
    /// </summary>
    public void Setup(bool cleared,int turns)
    {
        DarkStarImage.gameObject.SetActive(cleared);
        if (ConditionText != null)
            ConditionText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(turns.ToString());
    }
}

/// <summary>
/// 맵 선택시 오른쪽 창에 나타나는 스테이지 상세 정보
/// </summary>
public class UI_SelectedStageInfoPanel : MonoBehaviour
{
    /// <summary>
    /// 선택된 스테이지의 배경
    /// </summary>
    public Image StageBGImage;
    public TextMeshProUGUI StageBGNameText;
    public TextMeshProUGUI StageNumberText;
    public TextMeshProUGUI StageMissionText;
    public TextMeshProUGUI RequireBattleAbilityText;
    /// <summary>
    /// 남은 별의 수에 따라 보여지는 다크별
    /// </summary>
    public DarkStarUIData[] DarkStars;

    public UI_ItemInfoItem[] UIRewardItemList;

    private void Awake()
    {
        Clear();
    }

    public void SetStageData(StageItemData data)
    {
        int battle_ability = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetPlayerBattleAbility();
        StageBGImage.enabled = true;
        // The sprite key is "BGINFO_" followed by the background id.
        StageBGImage.sprite = Singleton<SpriteData>.Instance.GetData("BGINFO_" + data.StageBackgroundID);
        // The translated background name is followed by episode and sub-episode, e.g. "1-3" for
        // episode 1, sub-episode 3.
        StageBGNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_BG_NAME_" + data.StageBackgroundID) + " " + data.EpisodeID + "-" + data.EpisodeSubID;
        StageNumberText.text = "STAGE " + data.StageNumber;

        // Green when ability meets or exceeds the recommendation: 1200 against 1000 gives a green
        // "1200 / 1000", while 900 gives red.
        RequireBattleAbilityText.text = (battle_ability >= data.RecommandBattleAbility ? "<color=green>" : "<color=red>") + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetPlayerBattleAbility() + " / " + data.RecommandBattleAbility + "</color>"; 
        
        StageClearData _clearData = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetStageClearData(data.StageID);

        // With no clear record, every star stays dark.
        if (_clearData != null)
        {
            for (int i = 0; i < DarkStars.Length; i++)
            {
                // The first EarnedDarkStarCount stars are lit, so 2 earned of 3 lights indices 0
                // and 1. DarkStarRequirementsList needs at least as many entries as DarkStars.
                DarkStars[i].Setup((i < _clearData.EarnedDarkStarCount), data.DarkStarRequirementsList[i]);
            }
        }
        else
        {
            for (int i = 0; i < DarkStars.Length; i++)
            {
                DarkStars[i].Setup(false, data.DarkStarRequirementsList[i]);
            }
        }

        // Keeps the selected stage in GameParameter for code that reads it later.
        Singleton<GameParameter>.Instance.stageItemData = data;
    }

    public void Clear()
    {

       // A null or empty reward array skips the slot reset.
       if ( UIRewardItemList != null && UIRewardItemList.Length > 0)
        {
            for( int i = 0; i < UIRewardItemList.Length; i++)
            {
                UIRewardItemList[i].SetEmpty();
            }
        }

       StageBGImage.sprite = null;
       StageBGImage.enabled = false;
       StageBGNameText.text = string.Empty;
       RequireBattleAbilityText.text = string.Empty;
    }

}
