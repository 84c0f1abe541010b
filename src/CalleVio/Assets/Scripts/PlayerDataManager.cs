/*
 * Keeps the player's progress in memory and persists it through ES3, while also serving as the
 * level table built from JSON rows by MakeDataObject. Awake loads each saved block in turn: save
 * version, stage clears, player data, puzzle skill levels and playable sub-stages. Where a key is
 * missing, each block falls back to a default. Methods that change state, such as ClearStage,
 * SetPlayCharacterId, UpdatePuzzleSkillLevel and AddPlayableSubStageData, save the key they
 * touched once they have changed it. Player level comes from the total dark stars earned across
 * stage records, compared against the table's accumulated experience.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rows are PlayerLevelData keyed by level text, so GetObject(level.ToString()) reads the level
/// table while the fields below hold save state.
/// </summary>
public class PlayerDataManager : GameDatabase<PlayerLevelData, PlayerDataManager>
{

    //플레이어 정보 저장 KEY 값
    public static string StageClearDataKey = "STAGE_CLEAR_DATA";
    public static string PlayerDataKey = "PLAYER_DATA";
    public static string PuzzleSkillUpgradeKey = "PUZZLE_SKILL_DATA";
    public static string PlayerEquipWeaponKey = "PLAYER_EQUIP_WEAPON";
    public static string SaveDataVersionKey = "SAVE_DATA_VERSION";
    

    //퀘스트 진도 체크를 위한 Action 함수
     

    public System.Action<string> OnClearStage;


    // 플레이어 캐릭터 정보
    public SaveDataVersion saveDataVersion = new SaveDataVersion();
    public int DefaultArcanaEnergyPoint = 45;
    public PlayerData playerData = new PlayerData();

    public static int MaxLevel = 21;
    /// <summary>
    /// Keyed by stage id; the EarnedDarkStarCount values summed over every entry act as the
    /// player's experience in GetExpRequiredToNextLevel.
    /// </summary>
    public Dictionary<string, StageClearData> stageClearDataList = new Dictionary<string, StageClearData>();

    /// <summary>
    /// Searched by a linear scan on skill_id; a skill with no entry reads as level 0.
    /// </summary>
    public List<PuzzleSkillUpgradeData> puzzleSkillUpgradeDataList = new List<PuzzleSkillUpgradeData>();

    public Dictionary<string, string> PlayerWeaponInfoList = new Dictionary<string, string>();//key = 캐릭터Id, value = 무기ID;

    public Action<string> OnPlayCharacterChanged;

    public static string PlayableSubStageListKey = "PLAYABLE_SUB_STAGE_LIST";
    /// <summary>
    /// Sub-stages recorded as playable, in insertion order; adding does not check for duplicates,
    /// so lookups return the first match.
    /// </summary>
    public List<EpisodeSubStageClearData> PlayableSubStageList = new List<EpisodeSubStageClearData>();
    

    


    public PlayerDataManager() { }

    protected override PlayerLevelData MakeDataObject(Boomlagoon.JSON.JSONObject jsonObj)
    {
        // DataID is the whole LEVEL number turned into text, so the level 3 row gets the key "3",
        // the same text GetLevelData(3) builds with int.ToString.
        PlayerLevelData onj = new PlayerLevelData()
        {
            DataID = jsonObj.GetNumber("LEVEL").ToString(),
            level = (int)jsonObj.GetNumber("LEVEL"),
            requiredExpCurrent = (int)jsonObj.GetNumber("EXP"),
            requiredAccExp = (int)jsonObj.GetNumber("EXP_ACC"),
            atkIncCurrent = (int)jsonObj.GetNumber("ADD_ATK"),
            atkIncAcc = (int)jsonObj.GetNumber("ACC_ATK"),
            hpIncCurrent = (int)jsonObj.GetNumber("ADD_HP"),
            hpIncAcc = (int)jsonObj.GetNumber("ACC_HP"),
            GoldCost = (int)jsonObj.GetNumber("GOLD_COST"),
            SoulCrystalCost = (int)jsonObj.GetNumber("SOULCRYSTAL_COST"),
            ArcanaPower = (int)jsonObj.GetNumber("ARCANA_POWER")
        };

        return onj;
    }






    protected override void Awake()
    {
        base.Awake();
        // The loads run in this order; LoadStageClearData may seed records from the stage
        // database, so that database must already be filled when this Awake runs.
        LoadSaveDataVersion();
        LoadStageClearData();
        LoadPlayerData();
        LoadPuzzleSkillData();
        LoadPlayableSubStageList();
    }

    /// <summary>
    /// 플레이어블 스테이지 리스트 로드
    /// </summary>
    private void LoadPlayableSubStageList()
    {
        // Without a saved key the list stays as the empty list from the field initializer.
        if(ES3.KeyExists(PlayableSubStageListKey))
        {
            PlayableSubStageList = ES3.Load<List<EpisodeSubStageClearData>>(PlayableSubStageListKey);
        }
    }

    /// <summary>
    /// 플레이어블 스테이지 리스트 저장
    /// </summary>
    private void SavePlayableSubStageList()
    {
        ES3.Save<List<EpisodeSubStageClearData>>(PlayableSubStageListKey, PlayableSubStageList);
        
    }

    private void LoadSaveDataVersion()
    {
        // On first run there is nothing to load, so the fresh version object is stamped and saved
        // at once.
        if(ES3.KeyExists(SaveDataVersionKey))
        {
            saveDataVersion = ES3.Load<SaveDataVersion>(SaveDataVersionKey);
            Debug.Log("세이브데이터 버전 정보 로드");
        }else
        {
            SaveSaveDataVersion();
        }
    }

    private void SaveSaveDataVersion()
    {
        // LastSaveTime is refreshed on every version save, taken from ServerTimeUtils.
        saveDataVersion.LastSaveTime = ServerTimeUtils.Instance.GetTime();
        ES3.Save<SaveDataVersion>(SaveDataVersionKey, saveDataVersion);
    }



    protected override void Start()
    {
        base.Start();

    }

    /// <summary>
    /// Finds the first entry matching both ids; when none matches it returns a new (-1, -1) entry
    /// instead of null, so callers check the ids rather than null.
    /// </summary>
    public EpisodeSubStageClearData GetPlayableSubStageData(int episode_id, int sub_id)
    {
        for (int i = 0; i < PlayableSubStageList.Count; i++)
        {
            if(PlayableSubStageList[i].EpisodeId == episode_id)
            {
                if(PlayableSubStageList[i].SubId == sub_id)
                {
                    return PlayableSubStageList[i];
                }
            }
        }
        return new EpisodeSubStageClearData(-1,-1);
    }

    /// <summary>
    /// Appends even if the pair is already listed, then writes the whole list back under
    /// PlayableSubStageListKey.
    /// </summary>
    public void AddPlayableSubStageData(int episode_id, int sub_id)
    {
        PlayableSubStageList.Add(new EpisodeSubStageClearData(episode_id,sub_id));
        SavePlayableSubStageList();
    }

    public void LoadStageClearData()
    {
        if (ES3.KeyExists(StageClearDataKey))
        {
            stageClearDataList = ES3.Load<Dictionary<string, StageClearData>>(StageClearDataKey);
            Debug.Log("스테이지 클리어 정보 로드");
        }
        else
        {
            // 스테이지 클리어 정보 초기화
            InitStageClearDataList();
        }
    }

    public void LoadPlayerData()
    {
        if (ES3.KeyExists(PlayerDataKey))
        {
            playerData = ES3.Load<PlayerData>(PlayerDataKey);
            Debug.Log("플레이어 정보 로드");
        } else
        {
            // With no save the player starts at level 1; this default reaches storage only when
            // SavePlayerData is next called.
            playerData.Level = 1;
            
        }
    }

    public void LoadPuzzleSkillData()
    {
        // With no saved key the list stays empty, so every skill reads as level 0.
        if(ES3.KeyExists(PuzzleSkillUpgradeKey))
        {
            puzzleSkillUpgradeDataList = ES3.Load<List<PuzzleSkillUpgradeData>>(PuzzleSkillUpgradeKey);
            Debug.Log("퍼즐스킬 업그레이드 정보 로드");
        }else
        {

        }
    }

    void InitStageClearDataList()
    {
        // Cleared first so a repeated call rebuilds the set; Dictionary.Add would throw on an id
        // already present.
        stageClearDataList.Clear();

        // Creates one uncleared record, with zero score and zero stars, for every stage in the
        // stage database, then saves the full set.
        foreach (var item in GameDatabase<StageData, StageDataManager>.Instance.GetDataBase())
        {
            StageClearData newData = new StageClearData();

            newData.StageID = item.Value.StageID;
            newData.IsCleared = false;
            newData.HighScore = 0;
            newData.EarnedDarkStarCount = 0;

            Debug.Log("StageClearData ID = " + newData.StageID + " 정보 생성됨");
            stageClearDataList.Add(newData.StageID, newData);
            
        }
        Debug.Log("StageClearData " + stageClearDataList.Count + "개 초기회됨");
        SaveStageClearData();
    }

    public void SetPlayCharacterId(string _id)
    {
        playerData.LastSelectedCharacterId = _id;

        // The id is saved before listeners are told, so OnPlayCharacterChanged handlers find it
        // both in playerData and in storage.
        SavePlayerData();
        if (OnPlayCharacterChanged != null)
        {
            OnPlayCharacterChanged(playerData.LastSelectedCharacterId);
        }
    }

    public string GetCurrentPlayCharacterId()
    {
        return playerData.LastSelectedCharacterId;
    }

    /// <summary>
    /// Writes the whole dictionary under StageClearDataKey, replacing what was stored there.
    /// </summary>
    public void SaveStageClearData()
    {
        ES3.Save<Dictionary<string, StageClearData>>(StageClearDataKey, stageClearDataList);
        Debug.Log("스테이지 클리어 정보 저장");
    }

    public void SavePlayerData()
    {
        ES3.Save<PlayerData>(PlayerDataKey, playerData);
        Debug.Log("플레이어 정보 저장");
    }

    public void SavePuzzleSKillUpgradeData()
    {
        ES3.Save<List<PuzzleSkillUpgradeData>>(PuzzleSkillUpgradeKey, puzzleSkillUpgradeDataList);
        Debug.Log("퍼즐스킬 업그레이드 정보 저장");
    }

    public int GetExpRequiredToNextLevel()
    {
        int exp = 0;
        // Experience is the sum of dark stars over all stage records; with sample values, stars 3
        // + 2 + 5 = 10 against a current-level requiredAccExp of 12 leaves 2 still needed, and 0
        // or less means the threshold is met.
        foreach (var data in stageClearDataList)
        {
            exp += data.Value.EarnedDarkStarCount;
        }
        
        return GetObject(playerData.Level.ToString()).requiredAccExp - exp;
    }

    public int PlayerLevelUp()
    {
        // Raises the level one step at a time until the current level's accumulated requirement
        // exceeds total stars, so several levels can be gained at once. With sample values of 30
        // stars and thresholds 10, 25 and 40 for levels 1 to 3, level 1 becomes 3. A table row
        // must exist for each level it reaches.
        while(GetExpRequiredToNextLevel() <= 0)
        {
            playerData.Level++;
            
        }

        // Saved even when no level was gained.
        SavePlayerData();
        return playerData.Level;
    }


    /// <summary>
    /// 플레이어 현재 레벨 정보 반환, 플레이어 레벨은 에너지 레벨임
    /// </summary>
    /// <returns></returns>
    public PlayerLevelData GetLevelData()
    {
        return GetLevelData(playerData.Level);
    }

    /// <summary>
    /// 해당 레벨 정보 반환, 플레이어 레벨은 에너지 레벨임
    /// </summary>
    /// <returns></returns>
    public PlayerLevelData GetLevelData(int level)
    {
        return GetObject(level.ToString());
    }

    public void ClearStage(string stage_id, int darkstar_count)
    {
        Debug.Log("스테이지 클리어 : " + stage_id + "/" + darkstar_count);
        // An unknown id gets a new record only if the stage database knows it; an id found in
        // neither leaves everything untouched, with no event and no save.
        if (!stageClearDataList.ContainsKey(stage_id) && GameDatabase<StageData, StageDataManager>.Instance.GetObject(stage_id) != null)
        {
            stageClearDataList.Add(stage_id, new StageClearData { StageID = stage_id });
        }
        if (stageClearDataList.ContainsKey(stage_id))
        {
            StageClearData cleartData = stageClearDataList[stage_id];
            cleartData.StageClear();
            // Stars only go up: a stored 3 stays 3 after a 2-star clear, while a 4-star clear
            // raises it to 4.
            if (cleartData.EarnedDarkStarCount < darkstar_count)
            {
                cleartData.SetEarnDarkStarCount(darkstar_count);
            }

            // Listeners are notified before the save, with the record already marked cleared in
            // memory.
            if (OnClearStage != null)
            {
                OnClearStage(cleartData.StageID);
            }

            SaveStageClearData();
        }

    }

    public int GetPlayerBattleAbility()
    {
        return 0;
    }

    public StageClearData GetStageClearData(string stage_id)
    {
        // Unknown ids give null; IsStageCleared turns that into false.
        if(stageClearDataList.ContainsKey(stage_id))
        {
            return stageClearDataList[stage_id];
        }
        return null;
    }

    public bool IsStageCleared(string stage_id)
    {
        StageClearData cleartData = GetStageClearData(stage_id);
        if(cleartData != null)
        {
            return cleartData.IsCleared;
        }
        return false;
    }

    public bool IsEpisodeCleared(int episode_id)
    {
        int cleared_count = 0;
        // An episode whose stage list is empty counts as cleared, since both counts are 0.
        var stageItemList = GameDatabase<StageData, StageDataManager>.Instance.GetStageListByEpisodeID(episode_id, -1);
        for (int i = 0; i < stageItemList.Count; i++)
        {
            if (IsStageCleared(stageItemList[i].StageID))
            {
                cleared_count++;
            }
        }
        return stageItemList.Count == cleared_count;
    }

    public bool IsEpisodeSubStageCleared(int episode_id, int sub_id)
    {
        int cleared_count = 0;
        // Same counting as IsEpisodeCleared, limited to the stages listed for this sub id; an
        // empty list also counts as cleared.
        var stageItemList = GameDatabase<StageData, StageDataManager>.Instance.GetStageListByEpisodeID(episode_id, sub_id);
        for (int i = 0; i < stageItemList.Count; i++)
        {
            if (IsStageCleared(stageItemList[i].StageID))
            {
                cleared_count++;
            }
        }
        return stageItemList.Count == cleared_count;
    }

    public int GetPuzzleSkillLevel(int skill_id)
    {
        int level = 0;
        // The first entry with this skill_id wins; with none, the result stays 0.
        for (int i = 0; i < puzzleSkillUpgradeDataList.Count; i++)
        {
            if(puzzleSkillUpgradeDataList[i].skill_id == skill_id)
            {
                level = puzzleSkillUpgradeDataList[i].level;
                Debug.Log("스킬 레벨 정보 : " + skill_id + "/" +level);
                break;
            }
        }
        return level;
    }

    /// <summary>
    /// 보상 수령하기 전 클리어한 스테이지 수 측정
    /// </summary>
    /// <returns></returns>
    public int GetStageClearCount()
    {
        var count = 0;
        

        foreach (var item in stageClearDataList)
        {

            // Counts only records that are cleared and whose stage data has IsExp set.
            if(item.Value.GetStageData().IsExp && item.Value.IsCleared)
            {
                count++;
            }
        }
        return count;
    }

    public void UpdatePuzzleSkillLevel(int skill_id, int level)
    {
        bool isDataExist = false;
        // Updates the first entry with this skill_id, or appends a new one when none exists; in
        // both cases the list is then saved.
        for (int i = 0; i < puzzleSkillUpgradeDataList.Count; i++)
        {
            if (puzzleSkillUpgradeDataList[i].skill_id == skill_id)
            {
                puzzleSkillUpgradeDataList[i].level = level;
                Debug.Log("스킬 레벨 업데이트 : " + skill_id + "/" + puzzleSkillUpgradeDataList[i].level);
                isDataExist = true;
                break;
            }
        }

        if(!isDataExist)
        {
            puzzleSkillUpgradeDataList.Add(new PuzzleSkillUpgradeData(skill_id, level));
        }

        SavePuzzleSKillUpgradeData();
    }


}
