/// <summary>
/// One-shot debuff: its first Calculate lowers attack by DecreaseRateAmount of the current
/// calculated attack, then removes itself from the target.
/// </summary>
public class Debuff_DecreaseAttack : HXBaseBuff
{
    public float DecreaseRateAmount = 0.25f;

    public override void Calculate(ref CharacterAbility ability)
    {
        ability.status.AddAttackPoint(-ability.status.GetCalculatedAttackPoint() * DecreaseRateAmount);
        buffTarget.skillController.RemoveBuff(this);
    }

    public override void InitializeSkill()
    {
    }
}
