/*
 * Protector buff with no stat change. When IsCreateBuffCanceller is set, OnCreate attaches a
 * pooled BuffCanceller that points back at this buff with the level's condition. It also sets the
 * orbit to ring the target's mesh, and each frame the orbit copies the target's sorting order.
 */
using UnityEngine;

public class Buff_Protector : HXBaseBuff
{
    public Vector2Int[] cancelConditions;
    public OrbitController orbit;

    public override void Calculate(ref CharacterAbility ability) {

    }

    public void SetCancelCondition(Vector2Int[] conditions) {
        cancelConditions = conditions;
    }

    public override void OnCreate(HXCharacterBehaviour target, int skill_id, int skill_level) {
        base.OnCreate(target, skill_id, skill_level);

        if (IsCreateBuffCanceller) {
            GameObject obj = ObjectPool.current.GetObject("BuffCanceller");
            obj.transform.SetParent(transform);
            obj.transform.localPosition = new Vector3(0f, 0.45f, 0f);
            obj.SetActive(true);
            obj.GetComponent<BuffCanceller>().targetBuff = this;
            // skill_level is 1-based, so level 1 reads index 0. cancelConditions must already be
            // set through SetCancelCondition, as SkillProtector does before adding the buff.
            obj.GetComponent<BuffCanceller>().SetCondition(cancelConditions[skill_level - 1], buffTarget.controller);

            // The orbit radius is half the width of the target mesh's bounds.
            orbit.InitOrbitLocalPosition = new Vector3(buffTarget.controller.meshRenderer.bounds.size.x / 2, 0f, 0f);
            orbit.InitChargeBalls(orbit.chargeBalls.Length);
        }
    }

    private void Update()
    {
        orbit.TargetSortingOrder = buffTarget.controller.meshRenderer.sortingOrder;
    }

    public override void InitializeSkill()
    {
    }
}
