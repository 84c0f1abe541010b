/// <summary>
/// A skill whose apply and start steps defer to the base Skill. OnSwing moves the effect particle
/// to the first target's center and plays it.
/// </summary>
public class SkillSlicer : Skill {

    public float absoluteDamage;
    public float damageGrowthRate = 3.5f;

    public override void ApplySkill(System.Action onSkillEnd, int skill_level) {
        base.ApplySkill(onSkillEnd, skill_level);
    }

    protected override void OnSkillStart() {
        base.OnSkillStart();
    }

    private void OnSwing() {
        skillEffectParticle.transform.position = targets[0].GetCharacterCenterPosition();
        skillEffectParticle.Play();
    }
}
