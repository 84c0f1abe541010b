/*
 * Runs a melee attack as three steps: move next to the target, play the attack animation, then
 * move back. Each step ends by calling changeState, which advances currentState and runs the next
 * action in attackFSM. After RETURNING, currentState reaches Max and the state exits. The
 * MoveStateNode on the same object performs both moves. Damage, effects and sound happen when the
 * Spine animation fires the swing event.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MoveStateNode))]
public class MeleeAttackStateNode : BaseAttackStateNode
{
	private MoveStateNode mover;

	public ParticleSystem AttackEffectParticle;
	public GameObject HitEffectParticlePrefab;
	public string swingEvent = "swing";
	enum MeleeAttackState { MOVE_FORWARD, HIT, RETURNING, Max }
	/// <summary>
	/// Max serves as the idle value and as the end marker of the sequence.
	/// </summary>
	private MeleeAttackState currentState = MeleeAttackState.Max;

	/// <summary>
	/// Order must match MeleeAttackState: index 0 MOVE_FORWARD, 1 HIT, 2 RETURNING.
	/// </summary>
	private System.Action[] attackFSM;
	public float AttackMoveSpeed = 1f;

	public SFX HitSFX = SFX.ATTACK;

	bool IsAnimationEnd = false;
	bool IsSwingEventOccured = false;

	public AudioClip HitAC;
	private ParticleSystem HitEffectParticle;

	protected void Awake()
	{
		mover = GetComponent<MoveStateNode>();
		attackFSM = new System.Action[] {
			this.MoveForward,
			 this.Hit,
			this.Returning };

		if (HitEffectParticlePrefab != null)
		{
			// One hit effect instance is created and parented to this object, then moved to each
			// target when it plays.
			GameObject obj = Instantiate(HitEffectParticlePrefab);
			obj.transform.SetParent(transform, false);
			HitEffectParticle = obj.GetComponent<ParticleSystem>();
		}
		else
			HitEffectParticlePrefab = null;
	}

	public override void Initialize()
	{
		base.Initialize();
		runner.spineAniState.End += delegate (TrackEntry a) { IsAnimationEnd = true; };

		// initialize position
		if (AttackEffectParticle != null)
		{
			AttackEffectParticle.transform.position = runner.muzzle.position;
		}

		if (HitEffectParticle != null)
		{
			HitEffectParticle.transform.position = runner.muzzle.position;
		}
	}

	protected override void HandleEvent(TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == swingEvent)
		{
			if (AttackEffectParticle != null)
			{
				// Rotates 0 or 180 degrees around y by facing. MoveStateNode sets ScaleX to -1
				// when the character moves right.
				AttackEffectParticle.transform.localRotation = Quaternion.Euler(new Vector3(0, (runner.skeleton.ScaleX < 0 ? 0 : 180), -90));
				AttackEffectParticle.Play();
			}

			foreach (var item in atkParam.HitTargets)
			{
				// The main target takes full damage and the others a quarter. For example, Damage
				// 40 deals 40 to the main target and 10 to each other target.
				if (item == atkParam.MainTarget)
					item.ability.Damage(atkParam.Damage, atkParam.attacker);
				else
					item.ability.Damage(atkParam.Damage * 0.25f, atkParam.attacker);

				if (HitEffectParticle != null)
				{
					// The single shared particle is moved to each target in turn and replayed
					// there.
					HitEffectParticle.transform.position = item.transform.position;
					HitEffectParticle.Play();
				}
			}

			

			// The base call fires the queued OnSwing callback once and then OnHit.
			base.HandleEvent(trackEntry, e);
			if (HitAC == null)
			{
				// The enum sound plays only when no clip is assigned.
				Singleton<AudioManager>.Instance.PlaySFX(HitSFX);
			}
			else
				Singleton<AudioManager>.Instance.PlaySFXOneShot(HitAC);
		}
	}

	private void Returning()
	{
		mover.SetReturning();
		mover.Run(changeState);
	}

	private void Hit()
	{
		StartCoroutine(ieHit());
	}

	IEnumerator ieHit()
	{
		// Short pause after arriving, before the attack animation starts.
		yield return new WaitForSeconds(0.1f);
	
		IsAnimationEnd = false;
		// Clip 2 is the attack. Its length becomes the delay before the looping clip is queued:
		// clip 11 for players, clip 0 otherwise.
		float duration = runner.spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(runner.spineAnimationNames[2]).Duration;
		runner.spineAniState.SetAnimation(0, runner.spineAnimationNames[2], false);
		if(runner.IsPlayerCharacter)
        {
			runner.spineAniState.AddAnimation(0, runner.spineAnimationNames[11], true, duration);
		}
        else
			runner.spineAniState.AddAnimation(0, runner.spineAnimationNames[0], true, duration);
		 // let the queued animation be Normal Idle animation.

		Debug.Log("melee attack Animation duartion = " + runner.spineAniState.Tracks.Items[0].Animation.Duration);
		// Waits the current track's animation length plus 0.2 seconds, then advances to RETURNING.
		yield return new WaitForSeconds(runner.spineAniState.Tracks.Items[0].Animation.Duration + 0.2f);

		changeState();
	}

	private void MoveForward()
	{
		Vector3 destination;

		// 이동가능한 범위
		if (runner.transform.position.x < atkParam.MoveTarget.transform.position.x)
			destination = atkParam.MoveTarget.transform.position + (Vector3.left * 0.3f) + (Vector3.up * Random.Range(-0.05f, 0.05f));
		else
			destination = atkParam.MoveTarget.transform.position + (Vector3.right * 0.3f) + (Vector3.up * Random.Range(-0.05f, 0.05f));

		// Only player characters move with the jump animation.
		mover.JumpMove = runner.IsPlayerCharacter;
		mover.SetDestination(runner.transform, destination, AttackMoveSpeed);
		mover.Run(changeState);
	}


	private void changeState()
	{
		// Once the state has stopped, late completions from a move or the coroutine do nothing.
		if (isRunning == false)
			return;

		// For example, from HIT (1) it steps to RETURNING (2) and runs Returning. From RETURNING
		// it becomes Max, and the state exits.
		currentState++;

		if (currentState == MeleeAttackState.Max)
		{
			OnStateExit();
			return;
		}

		attackFSM[(int)currentState]();

	}

	public override void Run(System.Action endCallback)
	{
		if (isRunning == true) return;

		base.Run(endCallback);
		// The base call sets isRunning, which changeState requires before it will advance.
		currentState = MeleeAttackState.MOVE_FORWARD;

		attackFSM[(int)currentState]();

	}

}
