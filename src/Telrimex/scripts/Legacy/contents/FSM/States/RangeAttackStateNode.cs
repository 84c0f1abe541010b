/*
 * Fires pooled projectiles at each hit target when the swing event arrives, and ends the state
 * once every launched projectile has landed and been put away. Initialize loads the projectile
 * prefab named in the runner's status and fills a fixed-size pool. GetProjectile hands out
 * inactive instances. Each projectile's end callback deals damage, fires the queued swing callback
 * once, and schedules the projectile's deactivation after its hit particle time.
 */
using Spine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeAttackStateNode : BaseAttackStateNode
{
    public Transform muzzle;
    public List<BaseProjectile> projectiles;

    public int projectileCount = 5;
    int pendingProjectiles = 0;
    public SFX HitSFX = SFX.ATTACK;
    public override void OnStateExit()
    {
        base.OnStateExit();


    }

    protected override void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
        print("range attack event! " + e.Data.Name.ToLower());
        // The event name is compared case-insensitively.
        if (e.Data.Name.ToLower() == "swing")
        {
            for (int i = 0; i < atkParam.HitTargets.Length; i++)
            {
                BaseProjectile p = GetProjectile();
                // When every pool entry is active, that target gets no projectile. For example,
                // with projectileCount 5 and 7 targets, only 5 fly.
                if (p != null)
                {
                    p.gameObject.SetActive(true);
                    p.transform.position = muzzle.position;
                    p.SetDestination(p.transform, atkParam.HitTargets[i].gameObject, atkParam.attacker, 1f);
                    // Counted per launch. ieDisableProjectile decrements the count and exits the
                    // state when it reaches zero.
                    pendingProjectiles++;

                    p.Run(OnProjectileCollision);
                }
            }
        }
    }

    public override void Run(System.Action endCallback)
    {
        base.Run(endCallback);
        skelAni.AnimationState.SetAnimation(0, runner.spineAnimationNames[2], false);
        if (runner.IsPlayerCharacter)
        {
            // The idle loop is queued to follow the attack clip with no extra delay.
            skelAni.AnimationState.AddAnimation(0, runner.spineAnimationNames[11], true, 0.0f);
        }
        else
            skelAni.AnimationState.AddAnimation(0, runner.spineAnimationNames[0], true, 0.0f);
    }

    public override void Initialize()
    {
        base.Initialize();

        
        InitializeProjectileObject(runner.ability.status.projectileName);
    }

    public void InitializeProjectileObject(string projectile_name)
    {
        projectiles = new List<BaseProjectile>();

        // If the prefab fails to load, an error is logged and the pool stays empty, so
        // GetProjectile returns null and nothing fires.
        GameObject par = Resources.Load<GameObject>(Prefixes.ProjectileResourcePath + projectile_name);

        if (par == null)
        {
            Debug.LogError("발사체 프리펩을 찾을 수 없습니다 : " + projectile_name);
            return;
        }

        for (int i = 0; i < projectileCount; i++)
        {
            // Instances are parented to this node and start inactive. activeSelf then serves as
            // the in-use flag.
            BaseProjectile g = MonoBehaviour.Instantiate(par.GetComponent<BaseProjectile>());
            g.transform.SetParent(transform, false);
            g.gameObject.SetActive(false);

            projectiles.Add(g);
        }

    }

    BaseProjectile GetProjectile()
    {
        for (int i = 0; i < projectiles.Count; i++)
        {
            if (projectiles[i].gameObject.activeSelf == false)
            {
                return projectiles[i];
            }
        }
        return null;
    }

    void OnProjectileCollision(GameObject target, float particle_duration)
    {

        if (OnSwing != null)
        {
            OnSwing();
            OnSwing = null;
        }

        StartCoroutine(ieDisableProjectile(target, particle_duration));

        // Finds the victim through the TargetObject that SetDestination stored on the projectile.
        HXCharacterController c = target.GetComponent<BaseProjectile>().TargetObject.GetComponent<HXCharacterController>();

        // Same split as melee: full damage to the main target, a quarter to the others.
        if (c == atkParam.MainTarget)
            c.ability.Damage(atkParam.Damage, atkParam.attacker);
        else
            c.ability.Damage(atkParam.Damage * 0.25f, atkParam.attacker);

        Singleton<AudioManager>.Instance.PlaySFX(HitSFX);
    }

    IEnumerator ieDisableProjectile(GameObject target, float delay)
    {
        

        yield return new WaitForSeconds(delay);
        target.gameObject.SetActive(false);
        pendingProjectiles--;
        // The state exits only when the last pending projectile is put away.
        if (pendingProjectiles == 0)
            OnStateExit();
    }

    public void SetMuzzle(Transform muzzlePosition)
    {
        this.muzzle = muzzlePosition;
    }
}
