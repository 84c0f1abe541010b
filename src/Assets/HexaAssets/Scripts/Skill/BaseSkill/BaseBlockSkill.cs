/*
 * Base for block skills: the parameterless initializer runs once because of IsInited, while the
 * overload always stores the monster's ability, even when initialization has already happened.
 */
using UnityEngine;

public abstract class BaseBlockSkill : HXBaseBuff
{
    public Sprite iconSprite;
    public string SkillNameTextID;
    public string SkillDescriptionTextID;

    public bool IsInited = false;
    public CharacterAbility monsterData;
    public int MergedCount = 0;
    public override void InitializeSkill()
    {
        if(IsInited)
        {
            return;
        }
        IsInited = true;

    }


    public virtual void InitializeSkill(CharacterAbility _monsterData)
    {
        InitializeSkill();
        monsterData = _monsterData;
    }
}
