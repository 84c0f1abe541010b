/*
 * Drives effects for testing: it toggles the ghost effect and triggers a hurt flash on a
 * CharacterEffectController. PlayEffect flies an effect object from a UI object's position to the
 * summoning position along a curved path. On arrival it plays an impact particle at that point.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class EffectControllerTest : MonoBehaviour
{
    public CharacterEffectController target;

    public GameObject SummoningPositionObject;

    public GameObject EffectObject;
    public ParticleSystem ImpactParticle;

    public void ActivateGhost(bool active)
    {
        if (active)
        {
            target.ActivateEffect(CharacterEffects.GHOST);
        } else
        {
            target.EndEffect(CharacterEffects.GHOST);
        }
        
    }

    public void HurtFlahsTest()
    {
        target.HurtFlash();
    }

    public void PlayEffect(GameObject ui_object)
    {
        EffectObject.SetActive(true);
        EffectObject.transform.position = ui_object.transform.position;

        List<Vector3> path = new List<Vector3>();
        // The path goes first to a point slightly right of and below the start, then to the
        // summoning position; this gives the 0.5 second Catmull-Rom curve its bend.
        path.Add(EffectObject.transform.position + new Vector3(0.3f,-0.3f,0));
        path.Add(SummoningPositionObject.transform.position);

        EffectObject.transform.DOPath(path.ToArray(), 0.5f, PathType.CatmullRom, PathMode.Sidescroller2D)
            .SetRelative(false)
            .SetOptions(false,AxisConstraint.None)
            .Play().OnComplete(delegate { 
                // On arrival the impact particle moves to where the effect ended and plays there,
                // and the effect is hidden until the next PlayEffect call.
                ImpactParticle.transform.position = EffectObject.transform.position;
                ImpactParticle.Play();
                EffectObject.SetActive(false);
            });

        
    }
}
