/*
 * Skill step that takes a protector buff from the pool and passes it the per-level shield
 * conditions. It then adds the buff to the caster's skill controller and calls back.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Protector", menuName = "Skill/BaseSkills/Protector")]
public class SkillProtector : BaseSkill
{
    public GameObject buffObject;
    public Vector2Int[] BuffSheildCountByLevel;
    public override void Run(System.Action callback, int skill_id, int skill_level)
    {
        GameObject obj = ObjectPool.current.GetObject(buffObject);
        obj.gameObject.SetActive(true);
        // The conditions are set before AddBuff, so they are in place by the time the buff is
        // added.
        obj.GetComponent<Buff_Protector>().SetCancelCondition(BuffSheildCountByLevel);
        caster.GetComponent<HXCharacterBehaviour>().skillController.AddBuff(obj.GetComponent<HXBaseBuff>(), obj.GetComponent<HXBaseBuff>().skill_id, skill_level);

        if (callback != null)
            callback();
    }
}
