/*
 * Passive skill that raises attack in steps based on how full the caster's SP is, and shows a
 * matching aura. Calculate and OnSPChanged both turn SP into a step per 20 percent, from 0 to 5.
 * Calculate adds attack per step, while OnSPChanged, registered as an SP listener in
 * InitializeSkill, changes the particle visuals only when the step changes.
 */
using DG.Tweening;
using MagicArsenal;
using UnityEngine;

public class SkillPowerAmplification : HXBasePassiveSkill
{
    public ParticleSystem OnChargeParticle;
    public ParticleSystem AuraRing;
    public ParticleSystem AuraGlow;
    public ParticleSystem Spinning;

    /// <summary>
    /// Last step shown. Starts at 0, so the first nonzero step triggers the visuals.
    /// </summary>
    private int currentStep = 0;
    // 스킬 레벨별 상세
    public float[] increaseAttackBySkillLevel = new float[3];

    override public void Calculate(ref CharacterAbility ability)
    {
        // Step = floor(SP percent / 20). 70 of 100 SP is step 3, so at level 1 with factor 0.1,
        // attack rises by 30 percent. A full SP bar gives step 5.
        ability.status.AddAttackPoint(ability.status.GetCalculatedAttackPoint() * Mathf.Floor(ability.currentSP / ability.maxSP * 100 / 20) * increaseAttackBySkillLevel[skillLevel - 1]);
    }

    override public void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + gameObject.name);
        caster.ability.AddPointListener(CharacterAbility.CharacterPointType.SP, OnSPChanged);
    }

    void OnSPChanged(float amount, float total)
    {
        // Same step formula on the listener's values: a full bar gives 5, and under 20 percent
        // gives 0.
        int step = (int)Mathf.Floor(amount / total * 100 / 20);
        if (step != currentStep)
        {
            currentStep = step;
            // Step 0 stops the ring instead of playing it.
            if (currentStep > 0)
            {
                OnChargeParticle.Play();
                AuraRing.Play();
                var ringMain = AuraRing.main;

                switch (currentStep)
                {
                    case 1:
                        // The ring's maximum start size grows by 2 per step, from 4 at step 1 to
                        // 12 at step 5.
                        ringMain.startSize = new ParticleSystem.MinMaxCurve(4,4);
                        AuraGlow.gameObject.SetActive(false);
                        Spinning.gameObject.SetActive(false);
                        break;
                    case 2:
                        ringMain.startSize = new ParticleSystem.MinMaxCurve(4,6);
                        AuraGlow.gameObject.SetActive(false);
                        Spinning.gameObject.SetActive(false);
                        break;
                    case 3:
                        ringMain.startSize = new ParticleSystem.MinMaxCurve(4,8);
                        AuraGlow.gameObject.SetActive(false);
                        Spinning.gameObject.SetActive(true);
                        Spinning.Play();
                        // Step 3 shows the spinning effect without rotation; steps 4 and 5 rotate
                        // it by 180 and 240 around z.
                        Spinning.GetComponent<MagicRotation>().rotateVector = Vector3.zero;
                        break;

                    case 4:
                        ringMain.startSize = new ParticleSystem.MinMaxCurve(4,10);
                        AuraGlow.gameObject.SetActive(false);
                        Spinning.gameObject.SetActive(true);
                        Spinning.Play();
                        Spinning.GetComponent<MagicRotation>().rotateVector = new Vector3(0, 0, 180);
                        break;

                    case 5:
                        ringMain.startSize = new ParticleSystem.MinMaxCurve(4, 12);
                        AuraGlow.gameObject.SetActive(true);
                        Spinning.gameObject.SetActive(true);
                        Spinning.Play();
                        AuraGlow.Play();
                        Spinning.GetComponent<MagicRotation>().rotateVector = new Vector3(0, 0, 240);
                        break;
                }
            }
            else
            {
                AuraRing.Stop();
            }
        }
    }

    public override void OnDebuff()
    {
    }
}
