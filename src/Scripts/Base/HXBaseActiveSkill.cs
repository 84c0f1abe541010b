/*
 * Abstract skill built on the passive buff base that adds an activation entry point which takes an
 * end callback.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public abstract class HXBaseActiveSkill : HXBasePassiveSkill
{
    public abstract void SkillActivate(System.Action OnEndcallback);



}
