/*
 * Sets up a player character's passive skills from the character level: each child of
 * playerSkillsParent is paired by index with a level from the upgrade table, and passives whose
 * level is above 0 become buffs and appear in the UI buff list at that slot.
 */
using UnityEngine;

public class HXPlayerCharacterSkill : HXBaseCharacterSkillController
{
    public Transform playerSkillsParent;

    public void SetupSkill(int characterLevel)
    {
        int[] characterSkillLevels = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharactgerSkillLevelIfno(characterLevel);

        for(int i = 0; i < playerSkillsParent.childCount; ++i)
        {
            HXBasePassiveSkill skill = playerSkillsParent.GetChild(i).GetComponent<HXBasePassiveSkill>();
            if(skill != null)
            {
                // Child i reads level i, so playerSkillsParent must not have more children than
                // the returned array has entries.
                skill.SetupData(characterSkillLevels[i]);

                if (skill.skillLevel > 0)
                {
                    AddPassiveSkill(skill, i);
                }
            }
        }
    }

    public void AddPassiveSkill(HXBasePassiveSkill psv, int slot_index)
    {
        if (psv != null)
        {
            psv.InitializeSkill();
            psv.OnCreate(GetComponent<HXCharacterBehaviour>(), psv.skill_id, psv.skillLevel);
            buffs.Add(psv);

            Singleton<UI_BuffListManager>.Instance.AddMainSkill(psv.skill_id.ToString(), slot_index, psv);
        }
    }
}
