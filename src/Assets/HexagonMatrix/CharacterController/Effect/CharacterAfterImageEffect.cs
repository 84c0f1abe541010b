/*
 * Drives a Spine SkeletonGhost trail as the after-image character effect: the ghosting flag
 * follows the base effect's activation state, and hurt flash stays allowed while it runs.
 */
using UnityEngine;
using Spine.Unity.Modules;


[RequireComponent(typeof(Spine.Unity.SkeletonRenderer))]
public class CharacterAfterImageEffect : BaseEffectObject
{

    public override CharacterEffects EffectType => CharacterEffects.AFTER_IMAGE;

    public override string ShaderName => "Spine/Special/SkeletonGhost";

    public override bool IsHurtFlashAvailable => true;

    SkeletonGhost ghost;


    void Start()
    {
        ghost = transform.GetOrAddComponent<SkeletonGhost>();
        // Brings the new ghost component in line with whatever activation state the effect already
        // has.
        ghost.ghostingEnabled = IsActive;
    }

    public override void Activate()
    {
        base.Activate();
        ghost.ghostingEnabled = true;
    }

    public override void Deactive()
    {
        base.Deactive();
        ghost.ghostingEnabled = false;
    }

}
