/*
 * Plays a lock animation at once, or plays an unlock animation after a short delay and then runs
 * an optional completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;

public class UI_ItemLocker : MonoBehaviour
{
    public Animator anim;

    public void Lock()
    {
        anim.Play("Lock");
    }

    public void Unlock(Action OnComplete)
    {
        StartCoroutine(ieUnlockEvent(OnComplete));
    }

    /// <summary>
    /// Waits 0.25 s, plays "Unlock", then waits 1.5 s more, so the callback fires about 1.75 s
    /// after Unlock was called.
    /// </summary>
    IEnumerator ieUnlockEvent(Action OnEventComplete)
    {
        yield return new WaitForSeconds(0.25f);
        anim.Play("Unlock");
        yield return new WaitForSeconds(1.5f);
        if(OnEventComplete != null)
        {
            OnEventComplete();
        }
    }
}
