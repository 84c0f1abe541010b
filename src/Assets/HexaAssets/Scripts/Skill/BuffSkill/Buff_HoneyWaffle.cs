/// <summary>
/// One-shot defence buff that adds DefendRateValue to the ability's defend rate during its first
/// Calculate, then removes itself from the target.
/// </summary>
public class Buff_HoneyWaffle : HXBaseBuff
{
    public float DefendRateValue = 0.25f;

    public override void Calculate(ref CharacterAbility ability)
    {
        UnityEngine.Debug.Log("데미지 감소량(%) = " + DefendRateValue);
        ability.status.AddDefendRatePoint(DefendRateValue);
        buffTarget.skillController.RemoveBuff(this);
    }

    public override void InitializeSkill()
    {
    }

    public override void OnDebuff()
    {
        base.OnDebuff();
    }
}
