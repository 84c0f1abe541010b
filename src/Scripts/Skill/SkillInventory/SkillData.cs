/*
 * Serializable data for one skill. SkillProperty holds the id, name, trigger type, cost, cooldown,
 * timing and sound, while SkillData assets pair that property with the ordered steps that Skill
 * runs.
 */
using UnityEngine;

[System.Serializable]
public struct SkillProperty
{
    public int skillID;

    public string skillName;
    public SkillTriggerType skillTriggerType;
    public Sprite skillIcon;

    public CostType costType;
    public int costAmount;
    public bool AllInCost;

    public int coolDown;
    public float duration;
    public float castingTime;

    public SFX SkillActiveSFX;

    /// <summary>
    /// Resets only the trigger type and timing fields; the id, name, icon, cost and sound are
    /// untouched.
    /// </summary>
    public void Initialize()
    {
        skillTriggerType = SkillTriggerType.NONE;
        coolDown = 0;
        duration = 0;
        castingTime = 0;
    }

}

[CreateAssetMenu(fileName = "skillData", menuName = "Skill/SkillData")]
public class SkillData : ScriptableObject
{
    public SkillProperty skillProperty;

    public BaseSkill[] ExeSkills;
}
