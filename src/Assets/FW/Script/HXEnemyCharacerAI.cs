/*
 * Supplies enemy AI choices: the player's controller is always the single target, no free action
 * is ever taken, and skill use depends on buffs, attack readiness and a random roll.
 * GetLowHPTeamMember is a separate query over the enemy manager's current list.
 */
using UnityEngine;

public class HXEnemyCharacerAI : HXCharacterAI
{
    HXCharacterBehaviour me;

    // Use this for initialization
    void Start()
    {
        me = GetComponent<HXCharacterBehaviour>();
    }

    public override HXCharacterController[] GetAllTarget()
    {
        return new HXCharacterController[1] { Singleton<BattleManager>.Instance.player.controller };
    }

    public override HXCharacterController GetTarget()
    {
        return Singleton<BattleManager>.Instance.player.controller;
    }

    public override bool IsWillAction()
    {
        return false;
    }

    public override bool CheckSkillActive()
    {
        // Any listed skill id already present as a buff blocks a new cast; the float overload of
        // Random.Range includes 1.0, so a probability of 1 always passes.
        if (me.skillController.skillInformations.Count > 0)
        {
            for (int i = 0; i < me.skillController.skillInformations.Count; ++i)
            {
                if (me.skillController.HasBuff(me.skillController.skillInformations[i].skill_id)) return false;
            }

            return me.ability.IsAttackReady() && Random.Range(0.0f, 1.0f) <= skillActivationProbability;
        }

        return false;
    }

    public HXCharacterBehaviour GetLowHPTeamMember()
    {
        var list = Singleton<EnemyManager>.Instance.GetCurrentEnemyList();
        HXCharacterBehaviour target = null;

        // Takes the first living member, then swaps only for strictly lower HP, so ties keep the
        // earlier one; returns null when the list is empty or all members are dead.
        for (int i = 0; i < list.Length; ++i)
        {
            if (target != null)
            {
                if (list[i].ability.CurrentHP < target.ability.CurrentHP && list[i].controller.CurrentState != CharacterState.DEAD)
                {
                    target = list[i];
                }
            }
            else
            {
                if (list[i].controller.CurrentState != CharacterState.DEAD)
                {
                    target = list[i];
                    continue;
                }
            }
        }

        return target;
    }
}
