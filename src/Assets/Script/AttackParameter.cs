/*
 * Carries one attack's attacker, targets, damage and merge count, plus its hit and state-end
 * callbacks.
 */
using System;

public class AttackParameter
{
    public HXCharacterController attacker;
    public HXCharacterController MoveTarget;
    public HXCharacterController MainTarget;
    public HXCharacterController[] HitTargets;
    public bool IsSplashAttack;
    public int mergeCount;
    public float Damage;
    public Action StateEndCallback;
    public Action OnHitCallback;
}
