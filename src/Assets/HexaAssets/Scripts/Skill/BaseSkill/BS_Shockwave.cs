using UnityEngine;

/// <summary>
/// 8블럭 패시브 그로운
/// 스플래쉬 공격
/// </summary>
public class BS_Shockwave : BaseBlockSkill
{
    public float Amount = 3f; //능력치 아님.

    public override void Calculate(ref CharacterAbility ability)
    {
    }

    /// <summary>
    /// Turns splash on directly on the ability passed in. Amount is not read here.
    /// </summary>
    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);

        //스킬 셋팅
        data.IsSplashAttack = true;

    }

    public override void OnDebuff()
    {


    }

}
