/*
 * Serializable entry for one monster in a stage wave. It holds the wave number, the monster id and
 * level, boss settings, scale, and the monster's skill setup.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StageWaveMonsterData
{
    public int WaveNo;
    public int MonsterID;
    public int MonsterLevel;
    public bool IsBoss;
    public BossFeature bossFeature;
    public float CharacterScale;
    public bool UseCustomSkill;
    public int PreemptiveStrikeSkillId;
    public List<int> MonsterSkillIDList;
    public List<int> MonsterSkillLevelList;
    public float SkillActiveProbability;
}
