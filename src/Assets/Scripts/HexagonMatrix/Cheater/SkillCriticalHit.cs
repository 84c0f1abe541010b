/*
 * Passive skill that rolls a per-level critical chance on each ability calculation and doubles
 * attack on success. The next hit after a successful roll shows floating text.
 * GetCriticalMultiplier makes its own independent roll and returns 2 or 1.
 */
using UnityEngine;
using UnityEngine.Events;

public class SkillCriticalHit : HXBasePassiveSkill
{

    public float[] criticalProbability = new float[3];
    private bool IsCritical;

    //스킬 초기화
    public override void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + this.gameObject.name);
        caster.controller.OnHit += OnHitCritical;
    }

    //능력치 계산
    public override void Calculate(ref CharacterAbility ability)
    {
        // skillLevel indexes the probability table; with 0.25 a roll of 0.2 is critical and 0.3 is
        // not.
        IsCritical = Random.Range(0.0f, 1.0f) <= criticalProbability[skillLevel];
        if (IsCritical)
        {
            ability.status.MultiplyAttackPoint(2f);
        }
    }

    void OnHitCritical()
    {
        if (!IsCritical)
            return;
        // Cleared first so only one hit per successful roll shows the text.
        IsCritical = false;
        OnCriticalHit();
    }

    //조건에 의해 트리거 되는 함수
    void OnCriticalHit()
    {
        print("크리티컬 히트!");
        Singleton<WorldUIManager>.Instance.ShowRaisingText("CRITICAL HIT!!", caster.transform.position + Vector3.up * 0.7f, Vector3.up, Color.yellow, 0.2f, 1.0f, true);
    }

    public override void OnDebuff()
    {
    }

    public float GetCriticalMultiplier()
    {
        if (Random.Range(0.0f, 1.0f) <= criticalProbability[skillLevel])
        {
            OnCriticalHit();
            return 2.0f;
        }
        return 1.0f;
    }
}
