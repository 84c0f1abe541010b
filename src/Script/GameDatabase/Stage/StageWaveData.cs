/*
 * Wave record pairing one monster, its level, scale, boss flags and skill settings with a stage id
 * and wave number, converted to StageWaveMonsterData for battle setup.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class StageWaveData : DatabaseObject 
{
	public string StageID;
	public int WaveNo;
	public bool IsBoss;
	public BossFeature bossFeature;
	public float CharacterScale;
	public int MonsterID;
	public int MonsterLevel;
	public bool UseCustomSkill = false;
    public int PreemptiveStrikeSkillId;
    /// <summary>
    /// Null until MakeDataObject sets them; the manager sets both and leaves empty lists when the
    /// JSON arrays are missing.
    /// </summary>
    public List<int> MonsterSkillIDList      = null;
    public List<int> MonsterSkillLevelList   = null;

    public float SkillActiveProbability;

	public StageWaveData(string data_id) { this.DataID = data_id; }

    /// <summary>
    /// Copies fields one to one, and both skill lists are shared by reference with the new object.
    /// </summary>
    public StageWaveMonsterData ToWaveMonsterData()
    {
        return new StageWaveMonsterData
        {
            WaveNo = WaveNo,
            MonsterID = MonsterID,
            MonsterLevel = MonsterLevel,
            IsBoss = IsBoss,
            CharacterScale = CharacterScale,
            UseCustomSkill = UseCustomSkill,
            PreemptiveStrikeSkillId = PreemptiveStrikeSkillId,
            MonsterSkillIDList = MonsterSkillIDList,
            MonsterSkillLevelList = MonsterSkillLevelList,
            SkillActiveProbability = SkillActiveProbability,
            bossFeature = bossFeature
        };
    }
}
