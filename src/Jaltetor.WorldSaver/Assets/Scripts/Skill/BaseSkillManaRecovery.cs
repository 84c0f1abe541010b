/*
 * Scriptable skill that adds mana to ArcanaSystem based on the caster. Run clamps the level and
 * derives a base value from the caster according to recoveryType. The level's PointHandlingType
 * turns that base into the mana amount, then Run shows the mana effect and calls the callback.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "RecoverySkill", menuName = "Skill/BaseSkills/ManaRecovery")]
public class BaseSkillManaRecovery : BaseSkill
{
    /// <summary>
    /// None yields a base of 0 in GetAmount.
    /// </summary>
    public enum RecoveryType
    {
        None,
        ByAttackPower,
        ByMaxSP,
        ByCurrentSP
    }

    public enum TargetType
    {
        SELF
    }

    public PointHandlingType[] RecoveryManaAmountByLevel;
    public RecoveryType recoveryType;
    public TargetType targetType;
    public float skillEndDelay = 0.5f;

    public override void Run(Action callback, int skill_id, int skill_level)
    {
        // Levels are 1-based. Only values above the array length are clamped; 0 or below are not.
        if (skill_level > RecoveryManaAmountByLevel.Length)
        {
            Debug.LogWarning("파라미터 스킬레벨이 설정된 최대 레벨 보다 높습니다. 설정 가능한 최대 레벨로 재설정 됨.");
            skill_level = RecoveryManaAmountByLevel.Length;
        }

        switch (targetType)
        {
            case TargetType.SELF:
                {
                    // The result is truncated to an int, so 2.9 mana becomes 2.
                    ArcanaSystem.Instance.GenerateMana((int)RecoveryManaAmountByLevel[skill_level-1].GetAmount(GetAmount(caster)));
                    ShowEffect(caster.transform.position);
                }
                break;
        }

        if (callback != null) callback();
    }

    private void ShowEffect(Vector3 position)
    {
        var effect = Singleton<Effects>.Instance.GetEffect(EffectType.GENERATE_MANA);
        effect.gameObject.SetActive(true);
        // Raised slightly above the character's position.
        effect.transform.position = position + Vector3.up * 0.1f;
        effect.Play();
    }

    private float GetAmount(HXCharacterController target)
    {
        float amount = 0;

        switch (recoveryType)
        {
            case RecoveryType.ByAttackPower:
                amount = target.ability.status.GetCalculatedAttackPoint();
                break;
            case RecoveryType.ByMaxSP:
                amount = target.ability.maxSP;
                break;
            case RecoveryType.ByCurrentSP:
                amount = target.ability.currentSP;
                break;
        }
        return amount;
    }
}
