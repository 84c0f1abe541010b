/*
 * Serializable pair of a puzzle skill id and its level, both defaulting to 0.
 */
using UnityEngine;

[System.Serializable]
public class PuzzleSkillUpgradeData
{
    public int skill_id;    // 스킬 아이디
    public int level;   // 현재 스킬 레벨

    public PuzzleSkillUpgradeData()
    {
        skill_id = 0;
        level = 0;
    }

    public PuzzleSkillUpgradeData(int id, int _level)
    {
        skill_id = id;
        level = _level;
    }
}
