/// <summary>
/// 공격 스킬 계열 스크립터블 오브젝트에 상속
/// </summary>
public abstract class BaseSkillAttack : BaseSkill
{
    public HitType hitType;
    /// <summary>
    /// Subclasses index this by skill level minus one, so entry 0 is level 1.
    /// </summary>
    public PointHandlingType[] attackPointByLevel;
}
