/*
 * Scriptable skill that puts a buff on the caster. Run takes an instance of TargetBuff from the
 * object pool, or instantiates one, activates it and registers it with the caster's skill
 * controller. It keeps the instance in CurrentBuff until the buff's OnDebuffAction clears it, and
 * GetBuff returns that reference.
 */
using System;
using UnityEngine;

/// <summary>
/// 버프를 생성하여 캐릭터에게 번프를 적용시키는 스크립터블 오브젝트
/// </summary>
[CreateAssetMenu(fileName = "BuffCreator", menuName = "Skill/BaseSkills/BuffCreator")]
public class BaseSkillCreateBuff : BaseSkill
{
    public HXBaseBuff TargetBuff;

    private HXBaseBuff CurrentBuff;

    public override void Run(Action callback, int skill_id, int skill_level)
    {
        Debug.Log("버프 생성 스킬 : 스킬ID = " + skill_id + "(" + GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(skill_id.ToString()).SkillName + ")");

        HXBaseBuff buff = null;
        // Any exception from the pool lookup is logged and treated as a miss, so the Instantiate
        // fallback below runs.
        try
        {
            buff = ObjectPool.current.GetObject(TargetBuff.gameObject).GetComponent<HXBaseBuff>();
        }
        catch
        {
            Debug.LogWarning("버프가 오브젝트 풀에 없음");
        }

        if (buff == null)
        {
            buff = GameObject.Instantiate(TargetBuff).GetComponent<HXBaseBuff>();
        }
        CurrentBuff = buff;

        buff.gameObject.SetActive(true);

        // Passes the buff's own skill_id; the skill_id parameter is used only in the log line.
        caster.GetComponent<HXCharacterBehaviour>().skillController.AddBuff(buff, buff.skill_id, skill_level);
        // Each Run adds one clearing handler to the instance it obtained.
        buff.OnDebuffAction += (x) => { CurrentBuff = null; };

        if (callback != null)
        {
            callback();
        }
    }

    public HXBaseBuff GetBuff()
    {
        return CurrentBuff;
    }
}
