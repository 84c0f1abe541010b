/*
 * Passive-skill layer over the buff base that adds an icon, text ids, a level and a caster.
 * SetupData stores the level, marks the skill active only above level zero, and optionally adds a
 * buff-list UI slot keyed by the skill id.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public abstract class HXBasePassiveSkill : HXBaseBuff
{
    public Sprite iconSprite;
    public string SkillNameTextID;
    public string[] SkillDescriptionTextID;
    public int skillLevel;
    public HXCharacterBehaviour caster;
    public bool IsActive;

    protected virtual void Start() {
    }

    public virtual void SetupData(int _skillLevel, bool AddBuffList = false)
    {
        skillLevel = _skillLevel;
        IsActive = skillLevel > 0;
        if(IsActive && AddBuffList)
            UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
    }
}
