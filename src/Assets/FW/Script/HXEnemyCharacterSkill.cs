/*
 * Skill controller for enemies: passives assigned in the inspector become buffs at Start, a skill
 * id counts as usable only if the skill manager has it preloaded, and both UseSkill overloads hand
 * the cast to the skill manager's SkillProgressing.
 */
using UnityEngine;

public class HXEnemyCharacterSkill : HXBaseCharacterSkillController
{
    public HXBasePassiveSkill[] playerPassive;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < playerPassive.Length; ++i)
        {
            // Null slots are skipped; each passive is initialized before it joins buffs, so it is
            // ready by the time ApplyBuff reaches it.
            if (playerPassive[i] != null)
                AddPassiveSkill(playerPassive[i]);
        }
    }

    public void AddPassiveSkill(HXBasePassiveSkill psv)
    {
        psv.InitializeSkill();
        buffs.Add(psv);
    }

    public override bool CheckSkillUsable(int skill_id)
    {
        Debug.Log("적 스킬 사용가능한지 체크 : " + skill_id);
        if (!Singleton<SkillManager>.Instance.IsPreloadedSkill(skill_id))
        {
            Debug.Log("등록되지 않은 스킬 ID! " + skill_id);
            return false;
        }
        return true;
    }

    public override void UseSkill(HXCharacterController caster, System.Action endcallback)
    {
        if (this.skillInformations.Count > 0)
        {
            // The int overload of Random.Range excludes the maximum, so with 3 skills the index is
            // 0, 1 or 2; with no skills nothing runs and endcallback is not called.
            int index = Random.Range(0, skillInformations.Count);
            MonoBehaviour.print("스킬사용! " + index);
            Singleton<SkillManager>.Instance.SkillProgressing(endcallback, caster, skillInformations[index].skill_id, skillInformations[index].skill_level);
        }
    }

    public override void UseSkill(int skill_id, int skill_level, HXCharacterController caster, System.Action endcallback)
    {
        base.UseSkill(skill_id, skill_level, caster, endcallback);
        MonoBehaviour.print("직접 스킬 사용! " + skill_id + " / " + skill_level);
        Singleton<SkillManager>.Instance.SkillProgressing(endcallback, caster, skill_id, skill_level);
    }

}
