/*
 * Serializable pairing of a character id with two puzzle skill ids; the default constructor gives
 * an empty id and zero for both skills.
 */
using UnityEngine;

[System.Serializable]
public class SD_BattleSettingData {

	public string CharacterId;
    public int PuzzleSkillId1;
    public int PuzzleSkillId2;

    public SD_BattleSettingData()
    {
        CharacterId = string.Empty;
        PuzzleSkillId1 = 0;
        PuzzleSkillId2 = 0;
    }

    public SD_BattleSettingData ( string character_id, int skill_1, int skill_2)
    {
        this.CharacterId = character_id;
        this.PuzzleSkillId1 = skill_1;
        this.PuzzleSkillId2 = skill_2;
    }

    public void SetPuzzleSkill(int slot_number, int id)
    {
        // Slot 1 sets the first skill; any other number, e.g. 0 or 3, sets the second.
        if (slot_number == 1)
        {
            PuzzleSkillId1 = id;
        }
        else
        {
            PuzzleSkillId2 = id;
        }
    }
}
