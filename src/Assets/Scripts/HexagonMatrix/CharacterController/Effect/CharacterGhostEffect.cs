/*
 * Pulses the character's tint alpha as the ghost effect. Activation starts a per-frame coroutine
 * that writes the colour into the base class's property block and pushes it to the renderer.
 * Deactivation, including disabling the object, stops it. Re-enabling an initialized object
 * activates it again. While this effect is active it blocks hurt flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

///<summary>
///Spine USkeletonGraphics (New 3.8) 사용 
/// </summary>
public class CharacterGhostEffect : BaseEffectObject
{

    //cached proeprtyID's
    private const string colorProperty = "_Color";

    [Header("Conditions")]
    public float colorPingPongInterval = 3f;
    public Color GhostColor = new Color(0f, 1f, 1f, 1f);
    public RangeAttribute AlphaRange = new RangeAttribute(0.3f, 0.6f);

    public override CharacterEffects EffectType => CharacterEffects.GHOST;

    public override string ShaderName => "Spine/SkeletonGraphic (Premultiply Alpha)";

    public override bool IsHurtFlashAvailable => false;


    public override void Activate()
    {
        base.Activate();
        // Coroutines cannot start on an inactive object, so the pulse begins only when the object
        // is active; OnEnable restarts it later.
        if (gameObject.activeSelf)
            StartCoroutine(Ghostlize());
    }
    public override void Deactive()
    {
        base.Deactive();
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        if (Initialized)
            Activate();
    }
    private void OnDisable()
    {
        if (IsActive)
            Deactive();
    }

    private IEnumerator Ghostlize()
    {

        var iColor = Shader.PropertyToID(colorProperty);
        float alphaDelta = 0f;

        while (true)
        {
            if (IsActive)
            {
                // PingPong sweeps between 0 and the range width, and adding min keeps alpha in
                // [min, max]. Example: with range 0.3–0.6 and interval 3, time 1.5 gives
                // PingPong(0.5, 0.3) = 0.1, so alpha is 0.4.
                alphaDelta = Mathf.PingPong(Time.time / colorPingPongInterval, AlphaRange.max - AlphaRange.min) + AlphaRange.min;
                GhostColor = new Color(GhostColor.r, GhostColor.g, GhostColor.b, alphaDelta);
                mpb.SetColor(iColor, GhostColor);
                currentRenderer.SetPropertyBlock(mpb);

            }
            yield return null;
        }
    }

}
