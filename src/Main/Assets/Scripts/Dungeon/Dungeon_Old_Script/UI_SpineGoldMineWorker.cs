/*
 * Drives a Spine UI worker. SetAniState plays the looping animation stored at the state's enum
 * index. Each swing animation event plays a gold splat about one time in five, and a stone splat
 * otherwise.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class UI_SpineGoldMineWorker : MonoBehaviour
{
	public SkeletonGraphic workerSpineUI;
    public ParticleSystem GoldSplatEffect;
    public ParticleSystem StoneSplatEfect;

	public string swingEventName = "swing";

	[SpineAnimation]
	public string[] spineAnimationNames = new string[14];
	CharacterState curruentState = CharacterState.NONE;

	private void Awake()
	{
		workerSpineUI.AnimationState.Event += HandleEvent;
	}

    void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == swingEventName)
        {
            if (Random.value > 0.8)
                GoldSplatEffect.Play();
            else
                StoneSplatEfect.Play();
        }
    }

    public void SetAniState(CharacterState state)
	{
		// Skipping an unchanged state keeps the looping animation from restarting at its first
		// frame.
		if (state != curruentState)
		{
			curruentState = state;
			workerSpineUI.AnimationState.SetAnimation(0, spineAnimationNames[(int)state], true);
		}
	}
}
