/*
 * Loops a portal effect. The Start coroutine alternates Appear and Disappear with random 2–5 s
 * pauses while auto play is on, and PauseAuto and ResumeAuto switch that flag. Appear plays the
 * ring, snaps its scale to 0 and tweens it to 0.2, then starts the edge particles 0.3 s later.
 * Disappear shrinks the ring and stops the edge after 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PortalContoller : MonoBehaviour
{
    public ParticleSystem Edge;
    public ParticleSystem PortalRing;

    private bool AutoPlaying = true;

    private IEnumerator Start()
    {
        while (true)
        {
            if (AutoPlaying)
            {
                Appear();
                yield return new WaitForSeconds(Random.Range(2f, 5f));
            }

            if (AutoPlaying)
            {
                Disappear();
                yield return new WaitForSeconds(Random.Range(2f, 5f));
            }

            // While paused, this yield keeps the loop from spinning forever inside one frame.
            yield return null;
        }
    }

    public void PauseAuto()
    {
        AutoPlaying = false;
    }

    public void ResumeAuto()
    {
        AutoPlaying = true;
    }

    public void Appear()
    {
        PortalRing.Play();
        // A zero-duration tween resets the scale so every appearance grows from nothing.
        PortalRing.transform.DOScale(0f, 0f);
        PortalRing.transform.DOScale(0.2f, 0.2f);
        Invoke("EdgeStart", 0.3f);
    }

    private void EdgeStart()
    {
        Edge.Play();
    }

    private void EdgeStop()
    {
        Edge.Stop();
    }

    public void Disappear()
    {
        PortalRing.transform.DOScale(0f, 0.2f);
        Invoke("EdgeStop", 0.2f);
    }
}
