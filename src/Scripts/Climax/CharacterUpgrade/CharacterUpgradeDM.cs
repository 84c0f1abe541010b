/*
 * Holds each character's upgrade save (level, unlocked flag and weapon sockets) in a dictionary
 * saved through ES3. As a GameDatabase it also builds per-level ability tables from JSON. Awake
 * runs the base setup, then LoadData, which creates or tops up the save from the character raw
 * database. Mutators take the stored SD_CharacterUpgradeInfo, change that object in place and pass
 * it to UpdateData, which saves the whole dictionary and raises OnUpdated; level-up methods then
 * raise their own events. A 3×3 table maps character levels to skill unlocks: rows are skills,
 * columns are ranks.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class CharacterUpgradeDM : GameDatabase<AbilityTable, CharacterUpgradeDM>
{
    public static string SaveKey = "CharacterUpgradeData";

    private bool DataLoaded;
    /// <summary>
    /// Keyed by character id, the same keys as the PlayerCharacterRawDM database.
    /// </summary>
    public Dictionary<string, SD_CharacterUpgradeInfo> characters = new Dictionary<string, SD_CharacterUpgradeInfo>();
    //Skill Unlock
    public int[,] SkillLevelUpInfo = new int[,]
    {
        { 1,9,16 },
        { 4,11,19 },
        { 7,14,21 }
    };
    /// <summary>
    /// Raised after UpdateData has saved the change and raised OnUpdated.
    /// </summary>
    public System.Action OnLevelUp;
    public System.Action OnWeaponLevelUp;

    public System.Action<SD_CharacterUpgradeInfo> OnUpdated;

    protected override void Awake()
    {
        base.Awake();
        LoadData();
    }

    public void LoadData()
    {
        if (ES3.KeyExists(SaveKey))
        {
            characters = ES3.Load<Dictionary<string, SD_CharacterUpgradeInfo>>(SaveKey);
            Debug.Log("캐릭터 업그레이드 정보 로드");

            // An empty saved dictionary is rebuilt from scratch. A count that differs from the raw
            // character database only adds the missing characters and keeps the existing saves.
            if (characters.Count == 0)
            {
                InitializeData();
            }
            else if (characters.Count != GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetDataBase().Count)
            {
                InitializeNewCharacter();
            }
        }
        else
        {
            InitializeData();
            Debug.Log("저장된 캐릭터 업그레이드 정보 없음. 초기화.");
        }

        DataLoaded = true;
    }
    /// <summary>
    /// Adds each raw-database character that has no save as locked, at level 1, with random socket
    /// colors, then saves once.
    /// </summary>
    private void InitializeNewCharacter()
    {
        foreach (var char_id in GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetDataBase().Keys)
        {
            if (!characters.ContainsKey(char_id))
            {
                SD_CharacterUpgradeInfo newSaveData = new SD_CharacterUpgradeInfo(char_id, 1, false);
                newSaveData.Weapon.socketLevels = GenerateWeaponSocketLevel();
                characters.Add(char_id, newSaveData);
            }
        }
        SaveData();
    }
    /// <summary>
    /// Rebuilds the save with every character at level 1, where only Beelzevela starts unlocked. If
    /// the raw data manager is missing, the dictionary stays empty and nothing is saved.
    /// </summary>
    private void InitializeData()
    {
        characters = new Dictionary<string, SD_CharacterUpgradeInfo>();
        if (GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance == null)
        {
            Debug.LogError("플레이어 기초 데이터 관리자를 불러올수없습니다.");
            return;
        }

        foreach (var char_id in GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetDataBase().Keys)
        {
            SD_CharacterUpgradeInfo newSaveData = new SD_CharacterUpgradeInfo(char_id, 1, char_id == "Beelzevela");
            newSaveData.Weapon.socketLevels = GenerateWeaponSocketLevel();
            characters.Add(char_id, newSaveData);
        }

        SaveData();
    }

    public void SaveData()
    {
        ES3.Save(SaveKey, characters);
        Debug.Log("캐릭터 업그레이드 정보 저장!");
    }

    /// <summary>
    /// SD_CharacterUpgradeInfo is a class, so this returns the stored object itself. Changes made
    /// to it alter the data in memory without saving. An unknown id gets a new object with an empty
    /// id, level 0 and random sockets, which is not added to characters.
    /// </summary>
    public SD_CharacterUpgradeInfo GetCharacterUpgradeData(string _id)
    {
        if (characters.ContainsKey(_id))
        {
            return characters[_id];
        }
        else
        {
            Debug.Log("찾고자하는 캐릭터 업그레이드 정보가 없습니다. 캐릭터 생성 됨 : " + _id);
            SD_CharacterUpgradeInfo info = new SD_CharacterUpgradeInfo(string.Empty, 0, false);
            info.Weapon.socketLevels = GenerateWeaponSocketLevel();
            return info;
        }
    }

    /// <summary>
    /// Inserts or replaces the entry by CharacterId, writes the whole dictionary, then raises
    /// OnUpdated with the same object.
    /// </summary>
    public void UpdateData(SD_CharacterUpgradeInfo _data)
    {
        if (!characters.ContainsKey(_data.CharacterId))
        {
            Debug.Log("정보를 새로 추가합니다.");
            characters.Add(_data.CharacterId, _data);
        }
        else
        {
            characters[_data.CharacterId] = _data;
        }

        SaveData();

        if (OnUpdated != null)
        {
            OnUpdated(_data);
        }
    }

    public void SetCharacterLevel(string _id, int level)
    {
        if (characters.ContainsKey(_id))
        {
            Debug.Log(_id + " 레벨 세팅 : " + level);
            SD_CharacterUpgradeInfo info = characters[_id];
            info.level = level;

            UpdateData(info);
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + _id);
            return;
        }
    }

    /// <summary>
    /// Sets all three sockets to 0 and draws new socket colors, then saves.
    /// </summary>
    public void ChangeWeaponSocketColor(string _id)
    {
        if (characters.ContainsKey(_id))
        {
            SD_CharacterUpgradeInfo info = characters[_id];
            info.Weapon.socketBlocks[0] = 0;
            info.Weapon.socketBlocks[1] = 0;
            info.Weapon.socketBlocks[2] = 0;

            info.Weapon.socketLevels = GenerateWeaponSocketLevel();
            UpdateData(info);
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + _id);

        }
    }

    public void UnlockCharacter(string character_id)
    {
        if (characters.ContainsKey(character_id))
        {
            SD_CharacterUpgradeInfo info = characters[character_id];
            info.enable = true;

            UpdateData(info);
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + character_id);
        }
    }

    /// <summary>
    /// False for an unknown id. Otherwise true while the level is below PlayerDataManager.MaxLevel.
    /// </summary>
    public bool CanCharacterLevelUp(string _id)
    {
        if (characters.ContainsKey(_id))
        {
            return characters[_id].level < PlayerDataManager.MaxLevel;
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + _id);
            return false;
        }
    }

    /// <summary>
    /// Adds level (default 1) to the stored level, saves, then raises OnLevelUp. It does nothing
    /// except log for an unknown id.
    /// </summary>
    public void CharacterLevelUp(string _id, int level = 1)
    {
        if (characters.ContainsKey(_id))
        {
            Debug.Log(_id + " 레벨업!");
            SD_CharacterUpgradeInfo info = characters[_id];
            info.level += level;
            UpdateData(info);

            if (OnLevelUp != null)
            {
                OnLevelUp();
            }
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + _id);
            return;
        }
    }

    /// <summary>
    /// Adds level (default 1) to the weapon level, saves, then raises OnWeaponLevelUp.
    /// </summary>
    public void WeaponLevelUp(string _id, int level = 1)
    {
        if (characters.ContainsKey(_id))
        {
            Debug.Log(_id + " 무기 레벨업!");
            SD_CharacterUpgradeInfo info = characters[_id];
            info.Weapon.level += level;
            UpdateData(info);

            if (OnWeaponLevelUp != null)
            {
                OnWeaponLevelUp();
            }
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + _id);
            return;
        }
    }

    /// <summary>
    /// Stores block_id in weapon socket index, which must be 0 to 2 or the array access throws.
    /// </summary>
    public void SetSocketColor(string character_id, int index, int block_id)
    {
        if (characters.ContainsKey(character_id))
        {
            SD_CharacterUpgradeInfo info = characters[character_id];

            info.Weapon.socketBlocks[index] = block_id;

            UpdateData(info);
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + character_id);
        }
    }

    /// <summary>
    /// Returns -1 for an unknown character. A socket never set, or cleared by
    /// ChangeWeaponSocketColor, returns 0.
    /// </summary>
    public int GetSocketMonsterId(string character_id, int index)
    {
        if (characters.ContainsKey(character_id))
        {
            SD_CharacterUpgradeInfo info = characters[character_id];

            return info.Weapon.socketBlocks[index];
        }
        else
        {
            Debug.LogWarning("캐릭터 정보를 찾을 수 없습니다 : " + character_id);
            return -1;
        }
    }

    /// <summary>
    /// Draws three distinct values from 1 to 7 (the int form of Random.Range excludes 8). A
    /// duplicate is redrawn by stepping i back. Unfilled slots hold 0, which is never drawn, so the
    /// check matches only earlier picks. Example: draws 3, 5, 3, 6 give [3, 5, 6].
    /// </summary>
    public int[] GenerateWeaponSocketLevel()
    {
        int[] result = new int[3];

        for (int i = 0; i < 3; i++)
        {
            int value = Random.Range(1, 8);
            bool alreadyExist = false;
            foreach (var v in result)
            {
                if (v == value)
                {
                    alreadyExist = true;
                    break;
                }
            }

            if (alreadyExist == false)
            {
                result[i] = value;
            }
            else
            {
                i--;
            }
        }
        Debug.Log("소켓 색상 생성 됨 : " + result[0] + " / " + result[1] + " / " + result[2]);
        return result;
    }


    /// <summary>
    /// Looks for the exact level in SkillLevelUpInfo. The row gives the skill number and the column
    /// gives the rank, both counted from 1. Level 11 sits at row 1, column 1, so skill 2 reaches
    /// rank 2 and the method returns true. A level not in the table, such as 10, returns false and
    /// leaves both ref values unchanged.
    /// </summary>
    public bool GetSkillUpgradeInfo(int Level, ref int skill_num, ref int skill_level)
    {
        bool result = false;

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (SkillLevelUpInfo[i, j] == Level)
                {
                    skill_num = i + 1;
                    skill_level = j + 1;
                    result = true;
                    break;
                }
            }

            if (result)
            {
                break;
            }
        }

        return result;

    }

    /// <summary>
    /// For each skill, counts how many of its unlock levels are at or below level. Level 10 gives
    /// {2, 1, 1}, level 21 or more gives {3, 3, 3}, and level 0 gives {0, 0, 0}.
    /// </summary>
    public int[] GetCharactgerSkillLevelIfno(int level)
    {
        int[] skill_levels = new int[] { 0, 0, 0 };

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (SkillLevelUpInfo[i, j] <= level)
                {
                    skill_levels[i]++;
                }
            }
        }
        return skill_levels;

    }

    /// <summary>
    /// Same count using the character's saved level. An unknown id has level 0, so it yields {0, 0,
    /// 0}.
    /// </summary>
    public int[] GetCharactgerSkillLevelIfnoByCurrentCharacterData(string character_id)
    {
        var character_data = GetCharacterUpgradeData(character_id);
        var level = character_data.level;

        int[] skill_levels = new int[] { 0, 0, 0 };

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (SkillLevelUpInfo[i, j] <= level)
                {
                    skill_levels[i]++;
                }
            }
        }
        return skill_levels;

    }

    /// <summary>
    /// Groups consecutive JSON rows that share ABILITY_ID into one AbilityTable. When the id
    /// changes, the finished table is added to database and a new one begins. Rows A, A, B give
    /// table A with two levels, added when B is read; B is added after the loop.
    /// </summary>
    public override void ConstructItemDatabase()
    {
        LoadJsonData(filePath);

        if (jsonData == null)
            return;
        var iter = jsonData.GetEnumerator();

        string current_item_ability_id = string.Empty;
        AbilityTable current_item_table = null;
        while (iter.MoveNext())
        {
            var node = iter.Current;
            JSONObject jsonObj = node.Value.Obj;
            var current_ability_id = jsonObj.GetString("ABILITY_ID");
            if (current_item_ability_id.Equals(string.Empty) || current_item_ability_id != current_ability_id || current_item_table == null)
            {
                // On the first row no table exists yet, so the warning branch runs and the first
                // table is created below.
                if (current_item_table != null)
                {
                    //이전에 생성한 데이터 테이블에 등록
                    if (database.ContainsKey(current_item_table.DataID) == true)
                    {
                        Debug.LogError(this.gameObject.name + "(" + typeof(CharacterUpgradeDM).ToString() + ") 중복키 발견 : " + current_item_table.DataID);
                    }
                    else
                    {
                        Debug.Log("Character Ability Table 추가 : " + current_item_ability_id + " / " + current_item_table.AbilityListByLevel.Count);
                        // current_item_ability_id still holds the previous group's id here, so the
                        // finished table is stored under its own id.
                        database.Add(current_item_ability_id, current_item_table);
                    }
                }
                else
                {
                    Debug.LogWarning(this.gameObject.name + "(" + typeof(CharacterUpgradeDM).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
                }

                current_item_table = new AbilityTable(current_ability_id);
            }


            // The int casts truncate, e.g. 12.9 becomes 12. CRI and EVA keep their fractions as
            // floats.
            var newData = new AbilityByLevel()
            {
                AbilityID = current_ability_id,
                Level = (int)jsonObj.GetNumber("LEVEL"),
                HP = (int)jsonObj.GetNumber("HP"),
                Atk = (int)jsonObj.GetNumber("ATK"),
                Speed = (int)jsonObj.GetNumber("SPEED"),
                Critical = (float)jsonObj.GetNumber("CRI"),
                Def = (int)jsonObj.GetNumber("DEF"),
                Evasion = (float)jsonObj.GetNumber("EVA"),
            };

            current_item_table.AbilityListByLevel.Add(newData);
            current_item_ability_id = current_ability_id;
        }

        // The last group is never followed by an id change, so it is stored here. Empty JSON
        // leaves the table null and logs the warning.
        if (current_item_table != null)
        {
            //이전에 생성한 데이터 테이블에 등록
            if (database.ContainsKey(current_item_table.DataID) == true)
            {
                Debug.LogError(this.gameObject.name + "(" + typeof(CharacterUpgradeDM).ToString() + ") 중복키 발견 : " + current_item_table.DataID);
            }
            else
            {
                Debug.Log("Character Ability Table 추가 : " + current_item_ability_id + " / " + current_item_table.AbilityListByLevel.Count);
                database.Add(current_item_ability_id, current_item_table);
            }
        }
        else
        {
            Debug.LogWarning(this.gameObject.name + "(" + typeof(CharacterUpgradeDM).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
        }

        // Marks the database ready only after every group has been stored.
        isDataInited = true;
        Debug.Log(this.gameObject.name + "(" + typeof(CharacterUpgradeDM).ToString() + ")데이터베이스 초기화 완료. " + database.Count + "개 데이터");
    }

    /// <summary>
    /// Not used by ConstructItemDatabase above, which builds its tables itself.
    /// </summary>
    protected override AbilityTable MakeDataObject(JSONObject jsonObj)
    {
        return null;
    }
}
