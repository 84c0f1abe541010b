/*
 * Skill step that takes a buff from the pool, activates it and adds it to the caster. It passes
 * the buff prefab's own skill_id rather than the skill_id argument, then calls back.
 */
using UnityEngine;

public class Skill_DamageReducer : BaseSkill
{
    public GameObject buffObject;
    public override void Run(System.Action callback, int skill_id, int skill_level)
    {
        HXBaseBuff buff = ObjectPool.current.GetObject(buffObject).GetComponent<HXBaseBuff>();
        buff.gameObject.SetActive(true);
        caster.GetComponent<HXCharacterBehaviour>().skillController.AddBuff(buff, buff.skill_id, skill_level);

        if (callback != null)
            callback();
    }
}
