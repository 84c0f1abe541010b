/*
 * Skill step that clears all buffs on each target's skill controller, then invokes the optional
 * callback.
 */
using UnityEngine;

public class Skill_BuffBreaker : BaseSkill
{
    public override void Run(System.Action callback, int skill_id, int skill_level)
    {
        for (int i = 0; i < targets.Length; ++i)
            targets[i].GetComponent<HXCharacterBehaviour>().skillController.ClearAllBuff();

        if (callback != null)
            callback();
    }
}
