using UnityEngine;

public class Skill_BuffBreaker : BaseSkill
{
}
