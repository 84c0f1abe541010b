using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 씬 사이에 넘겨주는 게임 설정 (선택한 스테이지와 모드, 퍼즐 스킬, 전투 튜토리얼 여부)
/// </summary>
public class GameParameter : Singleton<GameParameter>
{
    /// <summary>
    /// The save key for the settings; changing it leaves previously saved settings unreadable.
    /// </summary>
    public const string BattleSettingKey = "HXD_BATTLE_SETTING";

    public bool BattleTutorial;             // 전투 튜토리얼 진행 여부
    public StageItemData stageItemData;     // 플레이할 스테이지
    public GameMode selectedMode;           // 플레이할 게임 모드

    public int puzzleSkillId_1;             // 출격할 퍼즐 스킬 1
    public int puzzleSkillId_2;             // 출격할 퍼즐 스킬 2

    public int storyProgressIndex;          // 스토리 모드 진행 번호
    public int waveInfoIndex;               // 스토리 모드 웨이브 번호

    // 캐릭터별 출격 설정
    private Dictionary<string, SD_BattleSettingData> battleSettings = new Dictionary<string, SD_BattleSettingData>();

    /// <summary>
    /// 캐릭터의 출격 설정. 없으면 빈 설정을 만든다.
    /// </summary>
    public SD_BattleSettingData GetSettingData(string character_id)
    {
        // Missing characters get a default setting with both values 0. The entry stays in the
        // dictionary, so this never returns null and the entry is included in the next save.
        if (!battleSettings.ContainsKey(character_id))
        {
            battleSettings.Add(character_id, new SD_BattleSettingData(character_id, 0, 0));
        }

        return battleSettings[character_id];
    }

    public void LoadSkillSetting()
    {
        if (ES3.KeyExists(BattleSettingKey))
        {
            // Loading replaces the whole dictionary, dropping any entries that were not saved.
            battleSettings = ES3.Load<Dictionary<string, SD_BattleSettingData>>(BattleSettingKey);
        }
    }

    public void SaveSkillSetting()
    {
        ES3.Save<Dictionary<string, SD_BattleSettingData>>(BattleSettingKey, battleSettings);
    }

    /// <summary>
    /// 출격할 퍼즐 스킬로 고른 스킬인지
    /// </summary>
    public bool IsChoosenPuzzleSkill(int skill_id)
    {
        // A skill counts as chosen if it matches either slot.
        return puzzleSkillId_1 == skill_id || puzzleSkillId_2 == skill_id;
    }
}
