using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//SkillItem을 우리 게임에 맞게 커스터마이징
public class UI_BlockSkillIconListItem : UI_SkillIconListItem
{
    /// <summary>
    /// Sum mode only takes effect for lines written after ShowSkillFactorSum(true); otherwise the
    /// per-level table value is shown.
    /// </summary>
    bool ShowSkillFactorValueSum = false; // 블록 스킬에서 UI에 표시되는 수치를 각 수치의 합으로 보여줌
    int SkillFactorValue; //스킬 수치

    //부가 수치 초기화
    public void InitializeData()
    {
        // Call this before a round of AddSkillFactorValue, or totals from earlier rounds keep
        // accumulating.
        SkillFactorValue = 0;
    }

    // 부가 수치 추가
    public void AddSkillFactorValue(int value)
    {
        SkillFactorValue += value;
    }

    // 부가 수치로 UI에 보여줄 것인가에 대한 함수
    public void ShowSkillFactorSum(bool use)
    {
        ShowSkillFactorValueSum = use;
    }

    public override string GetDescriptionText()
    {
        // Throws if DataID is not an integer string, even in sum mode where skillId goes unused.
        int skillId = System.Int32.Parse(data.DataID);
        // In sum mode the accumulated total fills the description parameter, e.g. adds of 5 and 7
        // show "12".
        if (ShowSkillFactorValueSum)
        {
            return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(data.SkillDescriptionTextID, SkillFactorValue.ToString());
        }
        else
        {
            return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(data.SkillDescriptionTextID, GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(skillId, SkillLevel).ToString());
        }
    }
}
