using System;
using UnityEngine;

/// <summary>
/// 원거리 공격 스킬에 상속, 이 스크립터블 오브젝트를 상속 받은 오브젝트만 파라미터로서 설정하는것이 적합함.
/// </summary>
[CreateAssetMenu(fileName = "meleeAttackSkill", menuName = "Skill/BaseSkills/RangeAttack")]
public class BaseSkillRangeAttack : BaseSkillAttack
{
    public override void Run(Action callback, int skill_id, int skill_level)
    {
    }
}
