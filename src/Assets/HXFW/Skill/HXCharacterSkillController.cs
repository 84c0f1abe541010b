/*
 * Holds a character's active buffs and its list of skill id and level pairs. A buff is added at
 * most once per skill id, parented under this object and registered with the optional status bar;
 * removal returns the buff's object to ObjectPool, updates the bar, drops it from the list and
 * then calls OnDebuff. ApplyBuff lets every buff adjust the passed ability in list order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct CharacterSkillInformation
{
    public int skill_id;
    public int skill_level;

    public CharacterSkillInformation(int _id, int _level)
    {
        this.skill_id = _id;
        this.skill_level = _level;
    }
}

[RequireComponent(typeof(HXCharacterBehaviour))]
public class HXBaseCharacterSkillController : MonoBehaviour
{
    public List<HXBaseBuff> buffs = new List<HXBaseBuff>();

    public List<CharacterSkillInformation> skillInformations = new List<CharacterSkillInformation>();

    public HXBaseActiveSkill ActiveSkill;
    public CharacterStatusBar statusBar;

    public virtual void ApplyBuff(ref CharacterAbility ability)
    {
        // Iterates a copy so a buff that adds or removes buffs during Calculate does not break the
        // enumeration.
        foreach (var buff in buffs.ToArray())
        {
            buff.Calculate(ref ability);
        }
    }

    public void AddSkill(int skill_id, int skill_level)
    {
        MonoBehaviour.print("Skill Added : " + skill_id + "(" + skill_level + ")");
        skillInformations.Add(new CharacterSkillInformation(skill_id, skill_level));
    }

    public void ClearSkill()
    {
        skillInformations.Clear();
    }

    public virtual bool CheckSkillUsable(int skill_id)
    {
        return true;
    }

    public virtual void UseSkill(HXCharacterController caster, System.Action endcallback)
    {
        ActiveSkill.SkillActivate(endcallback);
    }

    public virtual void UseSkill(int skill_id, int skill_level, HXCharacterController caster, System.Action endcallback)
    {

    }

    public int GetRandomSkillID()
    {
        // Random.Range(0, Count) never returns Count, so any entry can be picked; the list must
        // not be empty, because index 0 of an empty list throws.
        return skillInformations[Random.Range(0, skillInformations.Count)].skill_id;
    }

    public void AddBuff(HXBaseBuff buff, int skill_id, int skill_level)
    {
        // A buff whose skill_id is already present is ignored, leaving the passed buff object
        // unparented and not in the list.
        if (!HasBuff(skill_id))
        {
            MonoBehaviour.print("버프 생성 : " + buff.gameObject.name);

            buff.transform.SetParent(this.transform, false);
            buff.transform.localPosition = Vector3.zero;
            buff.OnCreate(GetComponent<HXCharacterBehaviour>(), skill_id, skill_level);
            buff.InitializeSkill();
            
            buffs.Add(buff);

            if(statusBar != null) statusBar.AddBuff(skill_id.ToString(), buff);
        }
    }

    public bool HasBuff(System.Type _componentType)
    {
        bool result = false;
        for (int i = 0; i < buffs.Count; ++i)
        {
            // GetComponent searches the buff's whole GameObject, so any component of that type on
            // it counts, not only the buff script itself.
            if (buffs[i].GetComponent(_componentType) != null)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public bool HasBuff(int buff_id)
    {
        bool result = false;
        for (int i = 0; i < buffs.Count; ++i)
        {
            if (buffs[i].skill_id == buff_id)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public void RemoveBuff(System.Type _buffType)
    {
        foreach (HXBaseBuff b in buffs)
        {
            // Only the first match is removed; the break also matters because buffs.Remove inside
            // a foreach would otherwise invalidate the enumerator on the next step.
            if (b.GetComponent(_buffType) != null)
            {
                if (b != null)
                {
                    ObjectPool.current.PoolObject(b.gameObject);
                }

                if (statusBar != null) statusBar.RemoveBuff(b.skill_id.ToString());
                buffs.Remove(b);
                b.OnDebuff();
                break;
            }
        }
    }

    public void RemoveBuff(HXBaseBuff _buff)
    {
        if (buffs.Contains(_buff))
        {
            if (_buff != null)
            {
                ObjectPool.current.PoolObject(_buff.gameObject);
            }

            if (statusBar != null) statusBar.RemoveBuff(_buff.skill_id.ToString());
            buffs.Remove(_buff);
            _buff.OnDebuff();
        }
    }

    public void ClearAllBuff()
    {
        // Walks backward because RemoveBuff shrinks the list, so each index below i is still
        // valid.
        for (int i = buffs.Count - 1; i >= 0; --i)
        {
            RemoveBuff(buffs[i]);
        }
        buffs.Clear();
    }
}
