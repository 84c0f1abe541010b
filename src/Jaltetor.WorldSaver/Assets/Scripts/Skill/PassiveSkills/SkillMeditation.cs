/*
 * Passive skill that, at initialization, raises ArcanaSystem's mana generation by the amount for
 * its level. At level 3 only, it also raises the caster's SP generation.
 */
using UnityEngine;

public class SkillMeditation : HXBasePassiveSkill
{
    public int[] ManaGen = { 1, 2, 3 };
    public float SpGeneration = 2f;

    override public void Calculate(ref CharacterAbility ability)
    {
    }

    override public void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + gameObject.name);
        //마나 수급
        if (skillLevel > 0 && ArcanaSystem.Instance != null)
        {
            // Level 0 adds nothing. ManaGen is read 1-based, so level 2 adds ManaGen[1] = 2.
            ArcanaSystem.Instance.CurrentManaGeneration += ManaGen[skillLevel - 1];
        }

        if (skillLevel == 3)
        {
            // Added on top of the current value, so each InitializeSkill call raises it again.
            caster.ability.currentSPGeneration += SpGeneration;

        }
    }

    public override void OnDebuff()
    {
    }
}
