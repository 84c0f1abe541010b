/*
 * Moves a character's transform to a point with a DOTween tween while looping a movement
 * animation, then switches to idle and reports the end. SetDestination must come before Run,
 * because it records the target, the duration and the facing. SetReturning reuses the stored start
 * point for the way back. OnComplete resets JumpMove after each move, so callers set it before
 * every Run.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class MoveStateNode : StateNode
{
    protected Vector3 BeginPosition;
    protected Vector3 DestinationPosition;
    protected float runStartTime;
    protected float journeyLength;
    protected Transform MovingTarget;

    protected float duration = 1.0f;
    public Ease MoveEaseType = Ease.InOutSine;

    public bool JumpMove;
    public bool UseAnimationCurve;
    public AnimationCurve customEase;

    public override CharacterState State
    {
        get
        {
            return CharacterState.RUN;
        }
    }

    override public void OnStateExit()
    {
        base.OnStateExit();
        if (runner.IsPlayerCharacter)
        {
            // Idle is clip 11 for players and clip 0 for other characters.
            skelAni.AnimationState.SetAnimation(0, runner.spineAnimationNames[11], true);
        }
        else
        {
            skelAni.AnimationState.SetAnimation(0, runner.spineAnimationNames[0], true);
        }
     }

    override public void Run(System.Action endCallback)
    {
        base.Run(endCallback);

        journeyLength = Vector3.Distance(BeginPosition, DestinationPosition);
        // Speed in units per second picks the clip: above 0.5 it is clip 8, or clip 9 with
        // JumpMove; otherwise clip 1. For example, 2 units in 1 second gives 2 and selects clip 8
        // or 9.
        float moveSpeed = (journeyLength / duration);

        if (!JumpMove)
        {
            if (moveSpeed > 0.5f)
            {
                skelAni.AnimationState.SetAnimation(0, runner.spineAnimationNames[8], true);
                
            }
            else
                skelAni.AnimationState.SetAnimation(0, runner.spineAnimationNames[1], true);
        }
        else
        {
            if (moveSpeed > 0.5f)
            {
                skelAni.AnimationState.SetAnimation(0, runner.spineAnimationNames[9], true);


            }
            else
                skelAni.AnimationState.SetAnimation(0, runner.spineAnimationNames[1], true);

        }
            if (UseAnimationCurve)
        {
            this.MovingTarget.transform.DOMove(DestinationPosition, duration).SetEase(customEase).OnComplete(OnComplete);
        }
        else
        {
            this.MovingTarget.transform.DOMove(DestinationPosition, duration).SetEase(MoveEaseType).OnComplete(OnComplete);
        }
    }

    public void OnComplete()
    {
        JumpMove = false;
        // Snaps to the exact destination before exiting.
        MovingTarget.position = DestinationPosition;
        OnStateExit();
    }


    virtual public void SetDestination(Transform _movingTarget, Vector3 _destination, float _duration = 1.0f)
    {
        MovingTarget = _movingTarget;

        DestinationPosition = _destination;
        BeginPosition = transform.position;
        this.duration = _duration;

        // ScaleX is -1 when the destination lies to the right and 1 otherwise. The melee attack
        // reads this sign to orient its effect.
        skelAni.Skeleton.ScaleX = transform.position.x < DestinationPosition.x ? -1 : 1;
    }

    public void SetReturning()
    {
        // The way back targets this component's own position as recorded by SetDestination, not
        // the MovingTarget's.
        DestinationPosition = BeginPosition;

        BeginPosition = transform.position;

        skelAni.Skeleton.ScaleX = transform.position.x < DestinationPosition.x ? -1 : 1;
    }

}
