/*
 * Plays a blacksmith's three-swing reinforce sequence and reacts to its Spine events. Start
 * subscribes to the animation's events, and each event named "swing" (in any case) plays the hit
 * sound and particles. Reinforce runs a coroutine that waits, plays the attack animation three
 * times with idle queued after each, then plays a success sound and calls OnComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class SkeletonBlackSmith : MonoBehaviour
{
    public HXCharacterController controller;
    public ParticleSystem HitEffect;
    public AudioSource HitSFX;
    void Start()
    {
        controller.spineAnimation.AnimationState.Event += HandleEvent;
    }

    private void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name.ToLower() == "swing")
        {
            HitSFX.Play();
            HitEffect.Play();
        }
    }

    public void Reinforce(System.Action OnComplete)
    {
        StartCoroutine(ieReinforceEvent(OnComplete));
    }

    private IEnumerator ieReinforceEvent(System.Action OnComplete)
    {
        yield return new WaitForSeconds(.5f);
        // The attack clip's length spaces the swings: idle is queued at waitTime+0.1 s and the
        // next swing starts after waitTime+0.3 s, so a 0.8 s clip gives swings 1.1 s apart.
        float waitTime = controller.spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(controller.spineAnimationNames[(int)CharacterState.ATTACK]).Duration;

        for(int i = 0; i < 3; i++)
        {
            controller.spineAnimation.AnimationState.SetAnimation(0, controller.spineAnimationNames[(int)CharacterState.ATTACK], false);
            controller.spineAnimation.AnimationState.AddAnimation(0, controller.spineAnimationNames[(int)CharacterState.IDLE], true, waitTime + .1f);
            yield return new WaitForSeconds(waitTime + .3f);
        }

        yield return new WaitForSeconds(.5f);
        Singleton<AudioManager>.Instance.PlaySFX(SFX.GOOD1);
        OnComplete?.Invoke();
    }
}
