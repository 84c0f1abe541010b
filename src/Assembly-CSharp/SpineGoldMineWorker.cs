/*
 * Runs a gold mine worker's Spine animation as a cycle of mining and rest. StartMining sets ATTACK
 * with a random target swing count, and each Mining call counts one swing. Reaching the target
 * switches to IDLE, which marks the worker as refreshing and schedules FinishRefreshing after a
 * random 1.5 s to RefreshTime, which then starts mining again. While the worker is refreshing,
 * requests for ATTACK are ignored.
 */
using System;
using UnityEngine;


public class SpineGoldMineWorker : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation spineAni;

    public SpineEventHandler[] EventHandles;

    CharacterState curruentState = CharacterState.NONE;
    [Spine.Unity.SpineAnimation()]
    public string[] spineAnimationNames = new string[14];
    int MiningCountMin = 5;
    int MiningCountMax = 12;
    int CurrentMiningCount = 0;
    int CurrentMiningSettingCount = 0;
    float RefreshTime = 3f;
    bool IsWorkerRefreshing = false;

    public AudioSource MiningSFX;
    void Start()
    {
        spineAni.AnimationState.Event += HandleEvent;
        // Integer Random.Range excludes the maximum, so the target is 5 to 11 swings.
        CurrentMiningSettingCount = UnityEngine.Random.Range(MiningCountMin, MiningCountMax);
    }

    private void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Every handler whose EventName matches is invoked, so duplicate entries all fire.
        foreach (SpineEventHandler h in EventHandles)
        {
            if (h.EventName == e.Data.Name)
            {
                h.OnHandleEvent.Invoke();
            }
        }
    }

    public void Mining()
    {
        if (curruentState == CharacterState.ATTACK)
        {
            CurrentMiningCount++;
            // The count resets to 0 whenever a new target is chosen, so an equality check is
            // enough to catch it.
            if (CurrentMiningCount == CurrentMiningSettingCount)
            {
                SetAniState(CharacterState.IDLE);
                CurrentMiningCount = 0;
            }
        }
    }
    public void StartMining()
    {
        if (IsWorkerRefreshing)
        {
            return;
        }
        // Drops any pending FinishRefreshing before mining restarts.
        CancelInvoke();
        CurrentMiningCount = 0;
        CurrentMiningSettingCount = UnityEngine.Random.Range(MiningCountMin, MiningCountMax);
        SetAniState(CharacterState.ATTACK);
    }

    private void FinishRefreshing()
    {
        IsWorkerRefreshing = false;
        StartMining();
    }

    public void SetAniState(CharacterState state)
    {
        if (state == CharacterState.ATTACK && IsWorkerRefreshing)
        {
            return;
        }
        // Asking for the current state again does nothing, so IDLE does not reschedule its rest
        // timer.
        if(state != curruentState)
        {
            curruentState = state;
            spineAni.AnimationState.SetAnimation(0, spineAnimationNames[(int)state], true);
        }
        else
        {
            return;
        }

        if(state == CharacterState.IDLE)
        {
            CancelInvoke();
            IsWorkerRefreshing = true;
            Invoke("FinishRefreshing", UnityEngine.Random.Range(1.5f, RefreshTime));
        }
        // VICTORY cancels any pending refresh and clears the flag, so the worker stays in victory
        // until another state is set.
        if(state == CharacterState.VICTORY)
        {
            CancelInvoke();
            IsWorkerRefreshing = false;
        }
    }

    public void SetMiningSFXVolume(float vol)
    {
        MiningSFX.volume = vol;
    }
}
