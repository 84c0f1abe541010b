/*
 * Base for a character's state components. SetRunner attaches the owning character and its
 * SkeletonAnimation and subscribes HandleEvent to the skeleton's animation events. Run stores an
 * end callback and marks the node running. OnStateExit calls that callback and then clears the
 * running flag.
 */
using Spine.Unity;
using System;
using Spine;
using UnityEngine;

[System.Serializable]
public abstract class StateNode : MonoBehaviour
{
	public abstract CharacterState State { get; }

	protected HXCharacterController runner;
	protected SkeletonAnimation skelAni;

	[SerializeField]
	protected bool isRunning;
	public bool IsRunning { get { return isRunning; } }
	protected Animator animator;
	protected bool isRunnerInit;

	public bool Initialized;
	Action OnEnd;

	public virtual void Initialize()
    {
		Initialized = true;
    }

    protected virtual void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
	
    }

    public virtual void SetRunner(HXCharacterController _runner)
	{
		this.runner = _runner;
		skelAni = runner.GetComponent<SkeletonAnimation>();
		skelAni.AnimationState.Event += HandleEvent;
		isRunnerInit = true;
	}

	public virtual void Run(System.Action endCallback)
	{
		// Run does nothing until SetRunner has been called.
		if (isRunnerInit == false)
		{
			Debug.LogWarning(this.gameObject.name + "이 상태의 소유 캐릭터가 설정되지 않았습니다.");
			return;
		}

		OnEnd = endCallback;
		this.isRunning = true;
	}

	public virtual void Stop()
	{
		this.isRunning = false;
	}

	public virtual void OnStateExit()
    {
		// The callback runs before isRunning is cleared, so during the callback this node still
		// reports running.
		if (OnEnd != null)
			OnEnd();

		isRunning = false;
    }
}
