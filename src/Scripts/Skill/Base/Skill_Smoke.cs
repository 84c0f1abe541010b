/*
 * Skill step that takes a next-block blinder from the pool and plays it for the skill level's turn
 * count, then calls back.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

[CreateAssetMenu(fileName = "SmokeShell", menuName = "Skill/BaseSkills/SmokeShell")]
public class Skill_Smoke : BaseSkill
{
    public int[] DurationTurnsByLevel;
    public GameObject SmokePrefab;

    public override void Run(System.Action callback, int skill_id, int skill_level)
    {
        GameObject obj = ObjectPool.current.GetObject(SmokePrefab);
        NextBlockBlinder blinder = obj.GetComponent<NextBlockBlinder>();

        // skill_level is 1-based, so level 1 reads index 0.
        blinder.Play(DurationTurnsByLevel[skill_level - 1]);

        if (callback != null)
            callback();

    }
}
