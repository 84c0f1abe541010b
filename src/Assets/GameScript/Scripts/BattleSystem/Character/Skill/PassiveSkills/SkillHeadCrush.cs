/*
 * Passive skill that can lower the current target's AP after a hit. Calculate rolls the chance and
 * stores the outcome in HeadCrushed. The OnHit handler hooked up in InitializeSkill uses that flag
 * on the next hit, so Calculate has to run before the hit lands for the effect to fire. Against
 * bosses, a flat amount is taken off the chance.
 */
using UnityEngine;

public class SkillHeadCrush : HXBasePassiveSkill
{

    /// <summary>
    /// Set by a successful roll in Calculate. Cleared only when OnHeadCrush applies the AP
    /// reduction, so a pending crush carries over if the target is missing or dead when the hit
    /// lands.
    /// </summary>
    private bool HeadCrushed;

    public ParticleSystem OnHeadCrushEffect;
    public AudioClip HeadCrushSFX;

    /// <summary>
    /// Indexed directly by skillLevel, so each array needs an entry for every level used (0 to 2
    /// here).
    /// </summary>
    public int[] MaxAddAP = new[] { 1, 2, 3 };
    public float[] Probability = new[] { 0.95f, 0.85f, 0.75f };

    public float ReduceProbabilityToBoss = 0.25f;

    override public void Calculate(ref CharacterAbility ability)
    {
        if (caster.characterAI.GetTarget() != null)
        {
            //보스 비율 감소
            float probability = caster.characterAI.GetTarget().ability.isBoss ? Probability[skillLevel] - ReduceProbabilityToBoss : Probability[skillLevel];
            if (UnityEngine.Random.Range(0f, 1f) <= probability)
            {
                HeadCrushed = true;
            }
        }
    }

    override public void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + gameObject.name);
        caster.controller.OnHit += OnHeadCrush;
    }

    private void OnHeadCrush()
    {
        if (HeadCrushed)
        {
            HXCharacterController target = caster.characterAI.GetTarget();

            if (target != null && target.CurrentState != CharacterState.DEAD)
            {
                Debug.Log("해드 크러쉬!");
                WorldUIManager.Instance.ShowRaisingText("HEAD CRUSH!",
                    caster.transform.position + Vector3.up * 0.7f, Vector3.up, 
                    Color.red, 0.2f, 1f, true, 15);
                // Integer Random.Range excludes its upper bound, hence the +1: at level 2 this
                // removes 1 to 3 AP.
                target.ability.DecreaseAP(UnityEngine.Random.Range(1, MaxAddAP[skillLevel] + 1));
                HeadCrushed = false;

                if (OnHeadCrushEffect != null)
                {
                    OnHeadCrushEffect.Play();
                }
                if (HeadCrushSFX != null)
                {
                    AudioManager.Instance.PlaySFXOneShot(HeadCrushSFX);
                }
            }
        }
    }
}
