using UnityEngine;

public class Skill_DamageReducer : BaseSkill
{
}
