/*
 * Shows a skill's icon and its level as "LV n", and answers the title and description overrides
 * with the name and description of the skill data passed to SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 스킬 아이콘 리스트 아이템. 누르면 미니 팝업으로 스킬 이름과 설명을 보여준다.
/// </summary>
public class UI_SkillIconListItem : BasePopupableListItem
{
    public Image SkillIconImage;
    public TextMeshProUGUI SkillLevelText;

    public SkillRawData data;
    public int SkillLevel;

    /// <summary>
    /// Must run before the title or description getters, since those read data and throw while it
    /// is null.
    /// </summary>
    public void SetData(SkillRawData _data, int skill_level)
    {
        data = _data;
        SkillLevel = skill_level;

        SkillIconImage.sprite = Singleton<SpriteData>.Instance.GetSkillIcon(data.SkillIconResName);
        // The level label is optional; without it only the icon is set.
        if (SkillLevelText != null)
        {
            SkillLevelText.text = "LV " + SkillLevel;
        }
    }

    public override string GetTitleText()
    {
        return data.SkillName;
    }

    public override string GetDescriptionText()
    {
        return data.SkillDesc;
    }
}
