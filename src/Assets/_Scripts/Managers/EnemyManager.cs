/*
 * Builds the enemy waves for a stage and keeps a pool of reusable enemy objects for them.
 * Initialize reads the selected mode and victory condition from GameParameter. BOSS_KILL and
 * WAVE_CLEAR stages split the stage enemy list into waves. ORB_CHARGE stages start with one random
 * wave. Unless the test pool is used, Initialize then instantiates one inactive object per wave
 * entry. During play, GetObject and GetRandomEnemy move inactive pool objects under
 * CurrentEnemyParent, PoolObject and ClearCurrent deactivate them and move them back, and
 * GetWaveInfo adds random waves whenever an index past the stored waves is asked for.
 */
using Drarevia.Utils;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : Singleton<EnemyManager>
{
    /// <summary>
    /// 다음 적 생성 지점
    /// </summary>
    public Transform EnemyPositionParent;

    /// <summary>
    /// 게임에서 사용할 적 풀
    /// </summary>
    public Transform EnemyPoolParent;

    /// <summary>
    /// 전투중인 몬스터 목록
    /// </summary>
    public Transform CurrentEnemyParent;

    /// <summary>
    /// 근접타입 공격속성 캐릭터 프리팹
    /// </summary>
    public GameObject meleeAttackCharacterPrefab;
    /// <summary>
    /// 원거리타입 공격속성 캐릭터 프리팹
    /// </summary>
    public GameObject rangeAttackCharacterPrefab;

    /// <summary>
    /// When UseTestMonsterPool is set, Initialize uses the children already under TestEnemyPool as
    /// the pool instead of building one from wave data; otherwise it hides TestEnemyPool.
    /// </summary>
    public Transform TestEnemyPool;
    public bool UseTestMonsterPool = false;

    /// <summary>
    /// Emptied by Initialize before it builds the pool from wave data.
    /// </summary>
    public List<string> CreatingCharacterIDList = new List<string>();

    public GameMode currentGameMode;

    public VictoryCondition currentVictoryCondition;

    /// <summary>
    /// Waves are indexed from zero. Initialize builds this list and GetWaveInfo extends it, so it
    /// stays null, and TotalWaveCount cannot be read, until Initialize has run.
    /// </summary>
    List<WaveInfo> WaveInfoList;

    public int TotalWaveCount
    {
        get
        {
            return this.WaveInfoList.Count;
        }
    }

    private List<HXCharacterBehaviour> WaveMonsterData = null;

    public int DefaultBufferAmount = 3;

    public bool CanGrow = true;

    /// <summary>
    /// Holds every pooled enemy, active or not. Entries are never removed, only deactivated and
    /// reparented, and GetObject appends a new one when no match is free.
    /// </summary>
    List<HXCharacterBehaviour> enemyPoolList = new List<HXCharacterBehaviour>();

    /// <summary>
    /// 적 생성 가중치
    /// </summary>
    float[] EnemyGenCountWeightArr = new float[] {1f, 2f, 2.5f};

    /// <summary>
    /// Must run after GameParameter holds the selected mode and stage data. For ORB_CHARGE only the
    /// first random wave exists at this point, so the pool holds just that wave's enemies and later
    /// waves rely on GetObject creating the missing ones.
    /// </summary>
    public void Initialize()
    {
        currentGameMode = GameParameter.Instance.selectedMode;

        currentVictoryCondition = GameParameter.Instance.stageItemData.victoryCondition;

        switch (currentVictoryCondition)
        {
            case VictoryCondition.BOSS_KILL:
            case VictoryCondition.WAVE_CLEAR:
                InitializeWaveInfoFromStageMonsterData();
                break;

            case VictoryCondition.ORB_CHARGE:
                MakeNextWaveData();
                break;
        }
        
        

        if (UseTestMonsterPool)
        {
            EnemyPoolParent = TestEnemyPool;

            // Test children are deactivated so that GetObject and GetRandomEnemy, which look for
            // inactive entries, treat them as free.
            for (int i = 0; i < EnemyPoolParent.childCount; i++)
            {
                HXCharacterBehaviour child = EnemyPoolParent.GetChild(i).GetComponent<HXCharacterBehaviour>();
                child.gameObject.SetActive(false);

                this.enemyPoolList.Add(child);
            }

        }
        else
        {
            TestEnemyPool.gameObject.SetActive(false);
            CreatingCharacterIDList.Clear();
            //스테이지 매니저에 등록된 몬스터리스트로 풀 생성
            for (int i = 0; i < this.WaveInfoList.Count; i++)
            {
                // Creates one pooled object per wave entry, so an enemy listed in three waves is
                // instantiated three times.
                for (int j = 0; j < this.WaveInfoList[i].EnemyList.Count; j++)
                {
                    GameObject tempGo;

                    StageWaveMonsterData StageMonsterData = this.WaveInfoList[i].EnemyList[j];
                    tempGo = InstantiateCharacter(StageMonsterData.MonsterID.ToString(), this.WaveInfoList[i].EnemyList[j].MonsterLevel);
                    tempGo.transform.SetParent(this.EnemyPoolParent, false);
                    tempGo.SetActive(false);
                    this.enemyPoolList.Add(tempGo.GetComponent<HXCharacterBehaviour>());
                }
            }
            
        }


    }

    /// <summary>
    /// Starts a new wave whenever an entry's WaveNo differs from the previous entry's. Grouping
    /// follows consecutive runs, so WaveNo 1,1,2,1 gives three waves, not two. An empty stage list
    /// leaves WaveInfoList empty.
    /// </summary>
    void InitializeWaveInfoFromStageMonsterData()
    {
        List<StageWaveMonsterData> list = GameParameter.Instance.stageItemData.EnemyList;
        WaveInfo Temp = null;
        if (this.WaveInfoList == null)
        {
            this.WaveInfoList = new List<WaveInfo>();
        }
        else
        {
            this.WaveInfoList.Clear();
        }

        //0스테이지에서 웨이브 별로 데이터 분할
        for (int i = 0; i < list.Count; i++)
        {
            if (Temp == null)
            {
                Temp = new WaveInfo();
                Temp.stageNumber = list[i].WaveNo;
            }
            else if (Temp.stageNumber != list[i].WaveNo)
            {
                WaveInfoList.Add(Temp);
                Temp = new WaveInfo();
                Temp.stageNumber = list[i].WaveNo;
            }

            Temp.EnemyList.Add(list[i]);

            if(currentVictoryCondition == VictoryCondition.WAVE_CLEAR || currentVictoryCondition == VictoryCondition.BOSS_KILL)
            {
                if (list[i].IsBoss)
                {
                    Temp.isBossBattle = true;
                }                    
            }

            // The last wave has no following entry to close it, so it is added here.
            if (i + 1 == list.Count)
            {
                WaveInfoList.Add(Temp);
            }
        }
    }

    /// <summary>
    /// Appends one random wave. Its stageNumber equals its index in WaveInfoList, and its size is
    /// one more than what RandomChance.Choose returns for the three weights. Each enemy is drawn
    /// uniformly from the stage list, so the same entry can appear several times.
    /// </summary>
    void MakeNextWaveData()
    {
        List<StageWaveMonsterData> list = GameParameter.Instance.stageItemData.EnemyList;
        if (this.WaveInfoList == null)
        {
            this.WaveInfoList = new List<WaveInfo>();
        }

        Debug.Log("새로운 웨이브 데이터 생성 : " + (WaveInfoList.Count + 1));

        int enemyGenCount = (RandomChance.Choose(EnemyGenCountWeightArr, 0) + 1);
        WaveInfo wave = new WaveInfo();
        wave.stageNumber = WaveInfoList.Count;

        Debug.Log("이번 웨이브의 적 개체수 : " + enemyGenCount);

        for (int i = 0; i < enemyGenCount; i++)
        {
            wave.EnemyList.Add(list[Random.Range(0, list.Count)]);
        }

        WaveInfoList.Add(wave);
    }

    public bool IsBossBattleWave(int waveIndex)
    {
        return GetWaveInfo(waveIndex).isBossBattle;
    }

    /// <summary>
    /// Generates random waves until waveIndex exists; asking for index 4 with two waves stored
    /// appends three. This also happens for BOSS_KILL and WAVE_CLEAR stages asked for an index past
    /// their last wave.
    /// </summary>
    public WaveInfo GetWaveInfo(int waveIndex)
    {
        while (WaveInfoList.Count <= waveIndex)
        {
            MakeNextWaveData();
        }

        return WaveInfoList[waveIndex];
    }

    #region 몬스터 생성 및 관리

    /// <summary>
    /// 캐릭터 오브젝트 생성
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public GameObject InstantiateCharacter(string id, int level)
    {
        BlockMonsterData monsterData = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(id);
        GameObject prefab = null;
        
        if(monsterData != null)
        {
            if(monsterData.GetAttackType() == AttackType.MELEE)
            {
                prefab = Instantiate(meleeAttackCharacterPrefab);
            }
            else
            {
                prefab = Instantiate(rangeAttackCharacterPrefab);
            }

            AbilityByLevel byLevel = GameDatabase<AbilityTable, MonsterAbilityTable>.Instance.GetObject(monsterData.AbilityID).GetAbilityByLevel(level);

            prefab.GetComponent<HXCharacterBehaviour>().CharacterId = id;
            prefab.GetComponent<CharacterAbility>().InitStatus(monsterData.ToCharacterStatus(), level, GameDatabase<AbilityTable, MonsterAbilityTable>.Instance.GetObject(monsterData.AbilityID).GetAbilityByLevel(level));

            // A skill id of zero or below marks an empty slot.
            if(byLevel.Skill_1_ID > 0)
            {
                prefab.GetComponent<HXBaseCharacterSkillController>().AddSkill(byLevel.Skill_1_ID, byLevel.Skill_1_Level);
            }
            if (byLevel.Skill_2_ID > 0)
            {
                prefab.GetComponent<HXBaseCharacterSkillController>().AddSkill(byLevel.Skill_2_ID, byLevel.Skill_2_Level);
            }

            prefab.GetComponent<Spine.Unity.SkeletonAnimation>().skeletonDataAsset.Clear();
            var asset = Resources.Load<Spine.Unity.SkeletonDataAsset>(monsterData.spineDataID);
            // If no Spine data is found for spineDataID, a fixed fallback resource is used so the
            // object still gets a skeleton.
            if(asset == null)
            {
                asset = Resources.Load<Spine.Unity.SkeletonDataAsset>("303");
            }
            prefab.GetComponent<Spine.Unity.SkeletonAnimation>().skeletonDataAsset = asset;
            // Initialize(true) rebuilds the skeleton from the newly assigned asset.
            prefab.GetComponent<Spine.Unity.SkeletonAnimation>().Initialize(true);

            prefab.name = monsterData.DataID + "_" + monsterData.GetTranslatedNameText();

        }
        else
        {
            Debug.LogWarning("블록 몬스터 생성 실패 : 아이디가 존재하지 않습니다( "+id+" )");
        }

        return prefab;
    }

    /// <summary>
    /// 오브젝트를 풀로 돌려보내줌
    /// </summary>
    /// <param name="target"></param>
    public void PoolObject(HXCharacterBehaviour target)
    {
        // Null is ignored. The object stays in enemyPoolList and, once inactive, can be picked
        // again by GetObject and GetRandomEnemy.
        if (target == null) return;
        target.transform.SetParent(this.EnemyPoolParent);
        target.gameObject.SetActive(false);
    }

    /// <summary>
    /// 새로운 오브젝트 생성
    /// </summary>
    /// <returns></returns>
    public HXCharacterBehaviour GetObject(int unit_id, int level)
    {
        // Returns the first inactive pooled enemy whose UnitID equals unit_id, moved under
        // CurrentEnemyParent but left inactive for the caller to activate. A pooled match keeps
        // the level it was created with, so level only matters when no match is free and a new
        // enemy is instantiated and added to the pool.
        foreach (HXCharacterBehaviour item in this.enemyPoolList)
        {
            if (item.gameObject.activeSelf == false)
            {
                if(item.ability.status.UnitID == unit_id)
                {
                    item.transform.SetParent(CurrentEnemyParent);
                    return item;
                }
            }
        }

        Debug.LogWarning("요청한 캐릭터 정보가 없습니다. 새로 생성합니다.");
        GameObject go = InstantiateCharacter(unit_id.ToString(), level);
        go.SetActive(false);
        enemyPoolList.Add(go.GetComponent<HXCharacterBehaviour>());
        go.transform.SetParent(CurrentEnemyParent);
        return go.GetComponent<HXCharacterBehaviour>();
    }

    /// <summary>
    /// 등장되어 있는 몬스터를 정리합니다.
    /// </summary>
    public void ClearCurrent()
    {
        // childCount is read once and child 0 is taken each time, because PoolObject moves that
        // child out and shifts the rest down; indexing by i would skip every other enemy.
        int childCount = CurrentEnemyParent.childCount;
        for (int i = 0; i < childCount; i++)
        {
            this.PoolObject(CurrentEnemyParent.GetChild(0).GetComponent<HXCharacterBehaviour>());
        }
    }

    /// <summary>
    /// 등장되어 있는 몬스터 수를 리턴
    /// </summary>
    /// <returns></returns>
    public int GetCurrentEnemyCount()
    {
        // Counts every child, including enemies handed out by GetObject that the caller has not
        // activated yet.
        return CurrentEnemyParent.childCount;
    }

    public HXCharacterBehaviour GetRandomEnemy(int maxLevel)
    {
        int value = 0;
        bool flag = true;
        HXCharacterBehaviour character = null;

        int loopCount = 0;

        // Only the first maxLevel pool entries can be drawn; maxLevel 3 on a pool of 10 draws from
        // entries 0 to 2. The loop stops at the first inactive pick, or after as many tries as the
        // pool has entries, and then returns the last pick even if it is active.
        maxLevel = Mathf.Clamp(maxLevel, 1, this.enemyPoolList.Count);

        while (flag)
        {
            value = UnityEngine.Random.Range(0, maxLevel);
            character = this.enemyPoolList[value];
            if (!character.gameObject.activeSelf)
            {
                character.transform.SetParent(CurrentEnemyParent);
                flag = false;
            }

            loopCount++;
            if(loopCount >= this.enemyPoolList.Count)
            {
                flag = false;
            }
        }
        return character;
    }

    public HXCharacterBehaviour[] GetCurrentEnemyList()
    {
        List<HXCharacterBehaviour> list = new List<HXCharacterBehaviour>();
        // Returns a snapshot of all children in hierarchy order, including inactive ones.
        for (int i = 0; i < CurrentEnemyParent.childCount; i++)
        {
            HXCharacterBehaviour character = CurrentEnemyParent.GetChild(i).GetComponent<HXCharacterBehaviour>();
            list.Add(character); 
        }
        return list.ToArray();
    }
    #endregion
}
