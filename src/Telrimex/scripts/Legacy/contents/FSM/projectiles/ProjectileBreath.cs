/*
 * A breath projectile that stays attached to the shooter's mouth bone instead of flying. Run pins
 * the object with a BoneFollower, plays the breath and the hit particle together at once, and aims
 * the breath by rotating its particle. After Duration seconds, OnStateExit stops both particles
 * and returns the object with a fixed 0.5 second delay. SetDestination must run first, because
 * Shooter and both positions come from it.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

public class ProjectileBreath : BaseProjectile
{
    public BoneFollower boneFollwer;
    public float DamageEffectDelayTime = 0.2f;
    public Vector3 BreathDirection = new Vector3(25, -75, 0);
    public float Duration = 1f;


    public override void Run(Action<GameObject, float> endcallback)
    {
        if (isRunning) return;

        isRunning = true;

        SkeletonAnimation skelAni = Shooter.GetComponent<SkeletonAnimation>();

        // 말뚝쳐럼 연결
        boneFollwer.followLocalScale = true;
        // Follows the bone's position and scale but not its rotation or the skeleton flip. Facing
        // is set by the rotation further down.
        boneFollwer.followBoneRotation = false;
        boneFollwer.followZPosition = true;
        boneFollwer.followSkeletonFlip = false;

        boneFollwer.SkeletonRenderer = skelAni;
        boneFollwer.SetBone("head_mouse");


        OnEnd = endcallback;

        // sorting order
        for (int i = 0; i < ProjectileParticle.transform.childCount; i++)
        {
            ParticleSystemRenderer sr = ProjectileParticle.transform.GetChild(i).GetComponent<ParticleSystemRenderer>();
            // Each child of the breath particle draws one sorting order behind the shooter's mesh.
            sr.sortingOrder = skelAni.GetComponent<MeshRenderer>().sortingOrder - 1;
        }


        //play
        if (ProjectileParticle != null)
        {
            ProjectileParticle.Play();
        }

        // The hit effect plays at the destination immediately, not after travel.
        OnDamageParticle.transform.position = DestinationPosition;
        OnDamageParticle.Play();

        // set direction
        if (DestinationPosition.x > BeginPosition.x)
            ProjectileParticle.transform.DOLocalRotate(new Vector3(BreathDirection.x, BreathDirection.y * -1, BreathDirection.z), 0, RotateMode.FastBeyond360);
        else
            ProjectileParticle.transform.DOLocalRotate(BreathDirection, 0, RotateMode.FastBeyond360);

        // Ends after Duration seconds, invoked by method name.
        Invoke("OnStateExit", Duration);

        //sound play
        if (ShootSFX != null)
        {
            ShootSFX.Play();
        }
    }

    public override void OnStateExit()
    {
        isRunning = false;

        if (ProjectileParticle != null)
        {
            ProjectileParticle.Stop();
        }

        if (OnDamageParticle != null)
            OnDamageParticle.Stop();


        if (OnEnd != null)
            OnEnd(gameObject, 0.5f);
    }
}
