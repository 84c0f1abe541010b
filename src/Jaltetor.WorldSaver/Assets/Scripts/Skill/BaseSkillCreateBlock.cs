/*
 * Buff with no stat change and an empty initialization. Creation is handed entirely to the
 * HXBaseBuff OnCreate.
 */
using UnityEngine;

public class BaseSkillCreateBlock : HXBaseBuff
{
    /// <summary>
    /// 스탯 증감 계산
    /// </summary>
    public override void Calculate(ref CharacterAbility ability)
    {
        
    }
    public override void InitializeSkill()
    {
    }
    public override void OnCreate(HXCharacterBehaviour target, int _skill_id, int skill_level)
    {
        base.OnCreate(target, _skill_id, skill_level);
    }
}
