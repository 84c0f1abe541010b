/// <summary>
/// One-shot attack buff: its first Calculate adds atkIncreaseRate times the current calculated
/// attack, then removes itself; at the default rate of 0 it adds nothing.
/// </summary>
public class Buff_Extract : HXBaseBuff
{
    public float atkIncreaseRate = 0f;
    public override void Calculate(ref CharacterAbility ability)
    {
        UnityEngine.Debug.Log("추출 버프 데미지 증가량 = " + atkIncreaseRate);
        ability.status.AddAttackPoint(ability.status.GetCalculatedAttackPoint() * atkIncreaseRate);
        UnityEngine.Debug.Log("추출 버프 계산! = " + ability.status.GetCalculatedAttackPoint());
        buffTarget.skillController.RemoveBuff(this);
    }


    public override void InitializeSkill()
    {
    }
}
