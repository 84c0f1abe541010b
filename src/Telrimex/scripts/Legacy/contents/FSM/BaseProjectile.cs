/*
 * Moves a projectile object from its spawn point toward a target with a DOTween tween, then plays
 * a hit effect and hands the object back to its owner. Callers first call SetDestination to fix
 * the begin and end points, then Run with a callback. When the tween completes, OnStateExit stops
 * the flight particle, hides the sprite and invokes that callback with the object and a delay.
 * SetReturning swaps the stored points so the next Run flies back to where the last trip began.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class BaseProjectile : MonoBehaviour
{
    public float ProjectileSpeed = 1f;
    public ParticleSystem OnDamageParticle;
    public ParticleSystem ProjectileParticle;
    public SpriteRenderer spriteRenderer;
    public GameObject TargetObject;
    public bool UseSpriteRenderer = true;
    public AudioSource ShootSFX;
    public Ease MovingEase = Ease.Linear;

    protected bool isRunning;
    protected float runStartTime;
    protected float journeyLength;
    protected float timeLimit;
    protected Vector3 BeginPosition;
    protected Vector3 DestinationPosition;
    protected Transform MovingTarget;
    protected HXCharacterController Shooter;

    /// <summary>
    /// Receives the projectile's own GameObject and a wait in seconds. Run replaces it, so it
    /// always holds the callback from the latest Run.
    /// </summary>
    public Action<GameObject, float> OnEnd; //<되돌려주는 오브젝트, 파티클이 머무르는 시간>
    protected float speed = 1f;


    virtual public void OnStateExit()
    {
        isRunning = false;

        if (ProjectileParticle != null)
        {
            ProjectileParticle.Stop();
        }

        if (OnDamageParticle != null)
            OnDamageParticle.Play();
        else
            Debug.LogWarning(gameObject.name + " 발사체의 적중 이펙트가 누락되었습니다.");

        if (UseSpriteRenderer)
        {
            spriteRenderer.enabled = false;
        }

        // Falls back to 0.5 seconds when no hit particle exists. Otherwise the particle's main
        // duration is passed on, so the caller can wait for the effect before deactivating the
        // object.
        float on_end_delay_time = 0.5f;
        if (OnDamageParticle != null)
            on_end_delay_time = OnDamageParticle.main.duration;

        if (OnEnd != null)
            OnEnd(gameObject, on_end_delay_time);
    }

    virtual public void Run(Action<GameObject ,float> endcallback)
    {
        // A second Run during a flight is ignored, so the first callback stays in place.
        if (isRunning) return;

        isRunning = true;

        speed = ProjectileSpeed;
        runStartTime = Time.time;

        journeyLength = Vector3.Distance(BeginPosition, DestinationPosition);

        if (UseSpriteRenderer)
        {
            spriteRenderer.enabled = UseSpriteRenderer;
        }

        OnEnd = endcallback;

        if (ProjectileParticle != null)
        {
            ProjectileParticle.Play();
        }

        // Move object
        if (DestinationPosition.x > BeginPosition.x)
        {
            if (UseSpriteRenderer)
            {
                spriteRenderer.flipX = false;
            }
        }
        else
        {
            if (UseSpriteRenderer)
            {
                spriteRenderer.flipX = true;
            }
        }

        // ProjectileSpeed is the tween duration in seconds, so a larger value gives a slower
        // flight whatever the distance. The completion handler snaps to the exact destination
        // before exiting.
        MovingTarget.transform.DOMove(DestinationPosition, ProjectileSpeed).SetEase(MovingEase).OnComplete(delegate ()
        {
            MovingTarget.position = DestinationPosition;
            OnStateExit();
        });

        // sound play
        if (ShootSFX != null)
        {
            ShootSFX.Play();
        }
    }

    virtual public void SetDestination(Transform _movingTarget, GameObject targetObject, HXCharacterController _shooter, float _speed = 1f, float _timeLimit = 0f)
    {
        Shooter = _shooter;
        TargetObject = targetObject;
        MovingTarget = _movingTarget;

        // Aims 0.1 units above the target's pivot and keeps z from the projectile itself.
        DestinationPosition = new Vector3(targetObject.transform.position.x, targetObject.transform.position.y + 0.1f, transform.position.z);
        BeginPosition = transform.position;
        // Run later overwrites speed with ProjectileSpeed.
        speed = _speed;
        timeLimit = _timeLimit;
    }

    public void SetReturning()
    {
        // Example: after a flight from A to B, DestinationPosition becomes A and BeginPosition
        // becomes the current position, which is B once the tween has snapped there.
        DestinationPosition = BeginPosition;
        BeginPosition = transform.position;
    }

    private void Awake()
    {
        // The renderer is looked up on this object first and then in its children, and only when
        // UseSpriteRenderer is set.
        if (UseSpriteRenderer)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            }
        }
    }

}
