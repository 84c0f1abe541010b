/// <summary>
/// Adds DefendRateValue to the target's defend rate on initialization and removes itself on the
/// first damage event; OnDebuff subtracts the same amount and unsubscribes before the base cleanup.
/// </summary>
public class Buff_Defender : HXBaseBuff
{
    public float DefendRateValue = 0.25f;

    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
        UnityEngine.Debug.Log("데미지 감소량(%) = " + DefendRateValue);
        buffTarget.ability.status.AddDefendRatePoint(DefendRateValue);
        
        //피해를 입을 경우 버프 제거
        buffTarget.ability.OnDamage += OnDamage;
    }

    private void OnDamage(float damage, HXCharacterController controller)
    {
        buffTarget.skillController.RemoveBuff(this);
    }

    public override void OnDebuff()
    {
        buffTarget.ability.status.AddDefendRatePoint(-DefendRateValue);
        buffTarget.ability.OnDamage -= OnDamage;
        base.OnDebuff();
    }
}
