/*
 * Base for attack states. It reports ATTACK and runs per-attack callbacks whenever the character's
 * Spine animation fires an event, after the base handling.
 */
using UnityEngine;
using System;
using Spine;

public class BaseAttackStateNode : StateNode
{
    protected AttackParameter atkParam;
    public Action OnSwing; 
    public Action OnHit;          //공격합니다

    public override CharacterState State
    {
        get
        {
            return CharacterState.ATTACK;
        }
    }

    protected override void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (Initialized == false) return;

        base.HandleEvent(trackEntry, e);

        if (OnSwing != null)
        {
            OnSwing();
            // Clearing makes a callback added through SetAttackParameter or AddOnHitListener run
            // on the first animation event only. OnHit, by contrast, runs on every event.
            OnSwing = null;
        }

        if (OnHit != null)
            OnHit();
    }



    public void SetAttackParameter(AttackParameter param)
    {
        atkParam = param;
        AddOnHitListener(param.OnHitCallback);
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
    }

    internal void AddOnHitListener(Action onHitCallback)
    {
        if (onHitCallback != null)
        {
            OnSwing += onHitCallback;
        }
    }
}
