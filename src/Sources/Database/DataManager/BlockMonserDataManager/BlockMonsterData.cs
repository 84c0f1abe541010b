/*
 * Holds one monster's table row as raw strings and numbers. Enum fields are turned from strings on
 * request, by comparing against each enum member's name, and ToCharacterStatus gathers them into a
 * new CharacterStatus. A string that matches no name falls back: attack type to RANGE, and gender
 * and ability type to NONE. MAX_LEVEL sets how many per-level entries the socket table reads.
 */
using UnityEngine;
using RaltaTra;

public class BlockMonsterData : DatabaseObject {
    public string nameTextID;
    public string explainTextID;
    public Factions faction;
    public string gender;
    public string characterAbilityType;
    public string attackType;
    public string projectileName;

    public int grade;
    public float rarity;

    public int blockSkillID;
    public int raceSkillID;
    public string socketAbilityID;

    public string spineDataID;
    public string portraitImageName;
    public bool IsObtainable;
    public CharacterEffects effect;

    // 능력치 테이블에 대한 레퍼런스
    public string AbilityID;

    // 아이템 드롭 관련
    public string DropItemId;
    /// <summary>
    /// 생성자
    /// </summary>
    public BlockMonsterData(string _id) {
        // DataID is the record's key, and ToCharacterStatus parses it as an integer unit id.
        DataID = _id;
    }

    public string GetTranslatedNameText() {
        string ret = nameTextID;

        // When the translation manager instance is absent, the raw text id is returned and a
        // warning is logged.
        if (GameDatabase<TextData, TranslateTextDataManager>.Instance != null) {
            ret = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(nameTextID);
        }
        else {
            Debug.LogWarning("번역텍스트 매니저가 초기화되지 않았습니다.");
        }

        return ret;
    }

    public AttackType GetAttackType() {
        // Any string other than MELEE, including null or empty, yields RANGE.
        if (attackType == AttackType.MELEE.ToString()) {
            return AttackType.MELEE;
        }

        return AttackType.RANGE;
    }

    public CharacterGender GetGender() {
        // Checks each value strictly between INVALID and MAX against the stored string with an
        // exact, case-sensitive match.
        for (int i = (int)CharacterGender.INVALID + 1; i < (int)CharacterGender.MAX; i++) {
            if (((CharacterGender)i).ToString() == gender) {
                return (CharacterGender)i;
            }
        }
        return CharacterGender.NONE;
    }

    public CharacterAbilityType GetCharacterAbilityType() {
        for (int i = (int)CharacterAbilityType.INVALID + 1; i < (int)CharacterAbilityType.MAX; i++) {
            if (((CharacterAbilityType)i).ToString() == characterAbilityType) {
                return (CharacterAbilityType)i;
            }
        }
        return CharacterAbilityType.NONE;
    }

    public  CharacterStatus ToCharacterStatus(){
        // int.Parse throws if DataID is not numeric. The name text is translated, while
        // ExplainText receives the raw text id.
        CharacterStatus status = new CharacterStatus(){
            UnitID = int.Parse(DataID),
            faction = faction,
            gender = GetGender(),
            attackType = GetAttackType(),
            characterAbilityType = GetCharacterAbilityType(),
            Grade = grade,
            Rarity = rarity,
            NameText = GetTranslatedNameText(),
            ExplainText = explainTextID,
            blockSkillId = blockSkillID,
            raceSkillId = raceSkillID,
            projectileName = projectileName
        };
        return status;
    }

    /// <summary>
    /// The socket table reads keys LV_1 up to this value for each record.
    /// </summary>
    public static int MAX_LEVEL = 12;
}
