/*
 * Passive skill that registers a random dodge check on the caster's ability. Each check returns
 * true with the probability set for the current level.
 */
using UnityEngine;

public class SkillEvasion : HXBasePassiveSkill
{
    public float[] Probability = new[] { 0.33f, 0.43f, 0.55f };

    override public void Calculate(ref CharacterAbility ability)
    {
    }

    override public void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + gameObject.name);
        caster.ability.OnEvasionCalc += EvasionCalculate;
    }

    private bool EvasionCalculate()
    {
        // The float overload of Random.Range includes both ends, so a 0.33 entry succeeds on rolls
        // up to and including 0.33.
        if (UnityEngine.Random.Range(0f, 1f) <= Probability[skillLevel])
        {
            return true;
        }
        return false;
    }
}
