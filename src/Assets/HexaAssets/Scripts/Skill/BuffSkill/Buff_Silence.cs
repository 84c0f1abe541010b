/// <summary>
/// Saves the target AI's skill activation probability and sets it to 0 on initialization. The first
/// Calculate removes the debuff, and OnDebuff restores the saved probability.
/// </summary>
public class Debuff_Silence : HXBaseBuff
{
    public float prevSkillActivationProb = 0f;

    public override void Calculate(ref CharacterAbility ability)
    {
        buffTarget.skillController.RemoveBuff(this);
    }

    public override void OnDebuff()
    {
        buffTarget.characterAI.skillActivationProbability = prevSkillActivationProb;
        UnityEngine.Debug.LogWarning("디버프 침묵!");
        base.OnDebuff();
    }

    public override void InitializeSkill()
    {
        prevSkillActivationProb = this.buffTarget.characterAI.skillActivationProbability;
        this.buffTarget.characterAI.skillActivationProbability = 0f;
    }
}
