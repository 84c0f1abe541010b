/*
 * Runs the battle side of a puzzle stage. It builds the player's stats from level, weapon and
 * socket data, spawns each wave of enemies, and plays summoned-monster, player and enemy actions
 * one at a time. The public entry points (SetPlayer, TurnStart, TurnEnd, NextWave, StartBattle)
 * each start a coroutine that waits on the shared isTaskRunning flag, which completion callbacks
 * such as OnTaskEnd clear, or on local flags set by lambdas. Monsters queued in BattleMonsterList
 * during the puzzle phase are consumed and cleared by StartBattle. waveIndex moves forward only
 * after a wave has fully spawned, and the Action fields report progress and outcomes to listeners.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Object = System.Object;
using Vector3 = UnityEngine.Vector3;

public class BattleManager : Singleton<BattleManager>
{
    /// <summary>
    /// The player character; assigned in SetPlayer, which must run before any turn or battle
    /// coroutine dereferences it.
    /// </summary>
    public HXCharacterBehaviour player;

    /// <summary>
    /// Captured in SetPlayer after InitCharacter, before any wave has moved the player along the
    /// stage.
    /// </summary>
    public Vector3 playerInitPosition;

    /// <summary>
    /// Enemies of the current wave only; ieWaveStart clears and refills it, and its order matches
    /// the wave data's EnemyList order, which the preemptive-strike loop relies on.
    /// </summary>
    public List<HXCharacterBehaviour> enemies;

    public BattleMonsterManager battleMonsterManager;

    /// <summary>
    /// SetPlayer overwrites both this and EnemyPositions with the player's own point holders, so
    /// the children of those holders decide where monsters and enemies stand.
    /// </summary>
    public Transform SummoningPoint;
    public Transform EnemyPositions;

    public EnemyManager enemyManager;


    /// <summary>
    /// Zero-based index of the next wave to spawn; ieWaveStart increments it only at the very end,
    /// so while a wave is spawning it still equals that wave's index.
    /// </summary>
    private int waveIndex;

    public int WaveIndex
    {
        get { return waveIndex; }
    }

    public System.Action OnClearAllWaves;
    public System.Action OnEnd;
    public System.Action OnBattleEndAction;
    public System.Action OnEnemyAppeared;
    /// <summary>
    /// Receives the already-incremented waveIndex, so it gets a one-based wave number (1 for the
    /// first wave).
    /// </summary>
    public System.Action<int> OnWaveStart;
    public System.Action<HXCharacterBehaviour> OnEnemyCharacterSelected;

    /// <summary>
    /// Summoned monsters waiting to attack; AddMonsterToQueue appends entries and ieStartBattle
    /// walks them in order and clears the list.
    /// </summary>
    public List<SummoningMonsterInfo> BattleMonsterList = new List<SummoningMonsterInfo>();

    /// <summary>
    /// Each call returns a flat bonus that ieStartBattle adds to that monster's attack power before
    /// the amplifier and combo rate apply.
    /// </summary>
    public delegate float OnBattleMonsterCheckEnemy(HXCharacterController p, HXCharacterController t);

    public OnBattleMonsterCheckEnemy BeforeCalculateSummoningMonsterAttack;
    /// <summary>
    /// True from the start of ieStartBattle until OnBattleEnd; while it is set,
    /// UsePlayerActiveSkill and CheckEnemyAndNextWave do nothing.
    /// </summary>
    private bool battleProgressing = false;
    /// <summary>
    /// This and SummoningAttackPowerAmplifier go back to 0 and 1 at each TurnStart, so any boost
    /// lasts a single turn.
    /// </summary>
    public float SummoningAttackPowerAdder;
    public float SummoningAttackPowerAmplifier = 1f;
    /// <summary>
    /// World-space distance the player walks right between waves in PLAY_LEFT stages; the camera
    /// centre is also set to waveIndex times this value.
    /// </summary>
    public float MovingDistance = 2.7f;

    public GameMode currentGameMode;
    public PlayPosition currentPlayPosition;
    public VictoryCondition currentVictoryCondition;

    public int ComboBonusDamageCoefficient = 1;
    private int ComboBonusDamageAdder = 0;

    /// <summary>
    /// Shared wait flag: a coroutine sets it to true, hands OnTaskEnd or a lambda to an async call,
    /// and spins until that callback clears it. Because one flag is shared, only one such wait
    /// should be pending at a time.
    /// </summary>
    private bool isTaskRunning;

    void Awake()
    {
        // The mode, position and victory condition are cached once here; NextWave, IsClearAllWaves
        // and parts of ieWaveStart still read the victory condition and play position from
        // GameParameter directly.
        currentGameMode = Singleton<GameParameter>.Instance.selectedMode;
        currentPlayPosition = Singleton<GameParameter>.Instance.stageItemData.playPosition;
        currentVictoryCondition = Singleton<GameParameter>.Instance.stageItemData.victoryCondition;

        enemyManager.Initialize();
    }

    protected override void Start()
    {
		base.Start();
        Singleton<GameUIManager>.Instance.EnemyStatusBarVisible(false);
        battleMonsterManager.Initialize();
    }

    /// <summary>
    /// Sets up the player for the current character and wires the battle UI to it. This has to run
    /// before TurnStart, StartBattle or ieWaveStart, which use player, EnemyPositions and
    /// SummoningPoint.
    /// </summary>
    public void SetPlayer (HXCharacterBehaviour _player)
    {
        player = _player;
		player.CharacterId = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetCurrentPlayCharacterId();
        EnemyPositions = _player.enemyPositions.transform;
        SummoningPoint = _player.summoningPoints.transform;
        Singleton<CameraController>.Instance.SetPlayerCharacter(player.transform);

        // The saved upgrade record gives the level used to pick the ability row and the weapon
        // level used to pick the weapon upgrade row.
        SD_CharacterUpgradeInfo playerUpgradeData = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(player.CharacterId);

        CharacterStatus upgradeStatus = GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetObject(player.CharacterId).ToCharacterStatus();
        AbilityByLevel abilityByLevel = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetObject(player.CharacterId).GetAbilityByLevel(playerUpgradeData.level);

        CharacterWeaponUpgradeData weaponUpgradeData = GameDatabase<CharacterWeaponUpgradeData, CharacterWeaponUpgradeTable>.Instance.GetObject(player.CharacterId);
        CharacterWeaponUpgradeItem weaponUpgradeItem = weaponUpgradeData.GetUpgradeItemByLevel(playerUpgradeData.Weapon.level);

        // The weapon bonus is a percentage of the level's base attack, truncated to int. For
        // example, Atk 200 with AtkPercent 15 adds (int)(200 * 15 * 0.01) = 30 ATK, and then the
        // weapon's two extra stats are added as flat values.
        abilityByLevel.AddToStatusValue(StatusType.ATK, (int)(abilityByLevel.Atk * weaponUpgradeItem.AtkPercent * 0.01f));
        abilityByLevel.AddToStatusValue(weaponUpgradeItem.AddStatus1, weaponUpgradeItem.AddStatus1_Value);
        abilityByLevel.AddToStatusValue(weaponUpgradeItem.AddStatus2, weaponUpgradeItem.AddStatus2_Value);

        player.ability.InitStatus(upgradeStatus, playerUpgradeData.level, abilityByLevel);

        // Socket bonuses are applied after InitStatus, passed by ref so the call can change
        // player.ability.
        Singleton<BlockMonsterSocketDataManager>.Instance.ApplySocketDataToAbility(player.CharacterId, ref player.ability);

        Singleton<GameUIManager>.Instance.PlayerStatusBar.NameText.text = GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetObject(GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetCurrentPlayCharacterId()).GetTranslatedNameText();
        Singleton<GameUIManager>.Instance.PlayerCharacterImage.sprite = Singleton<SpriteData>.Instance.GetData("Portrait_" + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetCurrentPlayCharacterId());
        player.InitCharacter(false,
            false);

        playerInitPosition = player.transform.position;
        Singleton<GameUIManager>.Instance.PlayerStatusBar.hpGage.SetData(player.ability.CurrentHP, player.ability.maxHP);
        Singleton<GameUIManager>.Instance.PlayerStatusBar.spGage.SetData(player.ability.currentSP, player.ability.maxSP);
        Singleton<GameUIManager>.Instance.PlayerStatusBar.hpGage.ShowText = true;
        Singleton<GameUIManager>.Instance.PlayerStatusBar.SetSprite(Singleton<SpriteData>.Instance.GetData("CharacterIcon_" + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetCurrentPlayCharacterId()));


        // A second, pooled status bar follows the player in world space. Its HP starts full,
        // because the current HP is passed as both value and maximum, and its SP starts at 0.
        CharacterStatusBar bar = ObjectPool.current.GetObject("CharacterStatusBar").GetComponent<CharacterStatusBar>();
        bar.transform.SetParent(Singleton<WorldUIManager>.Instance.transform);
        bar.gameObject.SetActive(true);
        bar.hpGage.SetData(player.ability.status.GetCurrentStatus().HP, player.ability.status.GetCurrentStatus().HP);
        bar.spGage.SetData(0, player.ability.maxSP);
        bar.spGage.ShowText = true;
        // HP changes drive only the screen status bar through this listener, while SP changes
        // drive both the screen bar and the world bar.
        player.ability.AddPointListener(CharacterAbility.CharacterPointType.HP,
            Singleton<GameUIManager>.Instance.PlayerStatusBar.hpGage.SetData);
        player.ability.AddPointListener(CharacterAbility.CharacterPointType.SP,
            Singleton<GameUIManager>.Instance.PlayerStatusBar.spGage.SetData);

        player.ability.AddPointListener(CharacterAbility.CharacterPointType.SP,
            bar.spGage.SetData);
        player.SetStatusBar(bar, CharacterStatusBar.StatusBarViewType.HP_BAR_AND_SP);
        Singleton<GameUIManager>.Instance.SpecialMoveButton.GetComponent<Image>().sprite = Singleton<SpriteData>.Instance.GetSkillIcon(GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(player.skillController.ActiveSkill.skill_id.ToString()).SkillIconResName);
        InitializeStatus();
    }
    public void TurnStart(System.Action endcallback)
    {
        StartCoroutine(ieTurnStart(endcallback));
    }

    /// <summary>
    /// Order within a turn: spawn the next wave if every enemy is dead, then the player's turn
    /// start, then each enemy's in list order, then a camera move. endcallback fires only after all
    /// of these have finished.
    /// </summary>
    IEnumerator ieTurnStart(System.Action endcallback)
    {
        Singleton<PuzzleProcessManager>.Instance.PuzzleInterfaceEnable(false);
        SummoningAttackPowerAmplifier = 1f;
        SummoningAttackPowerAdder = 0;

        // On the first turn the enemy list is empty, so CheckAllEnemyDied returns true and this
        // branch spawns the first wave.
        if (CheckAllEnemyDied())
        {
            isTaskRunning = true;
            bool waving = true;
            NextWave(() => { waving = false; });
            while (waving)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        isTaskRunning = true;
        player.TurnStart(OnTaskEnd);
        while (isTaskRunning)
        {
            yield return new WaitForEndOfFrame();
        }

        bool enemyAttackAlarmActive = false;
        foreach (var cb in enemies)
        {
            isTaskRunning = true;
            bool enemyProgressing = true;
            cb.TurnStart(() =>
            {
                enemyProgressing = false;
            });

            while (enemyProgressing)
            {
                yield return new WaitForEndOfFrame();
            }

            // The alarm turns on when any living enemy finishes its turn start with AP exactly
            // equal to its Speed stat. The camera goes to the enemy-ready view in that case and to
            // the battle-wait view otherwise.
            if (cb.controller.CurrentState != CharacterState.DEAD &&
                cb.ability.currentAP == cb.ability.status.GetCurrentStatus().Speed &&
                !enemyAttackAlarmActive)
            {
                enemyAttackAlarmActive = true;
            }
        }

        Singleton<GameUIManager>.Instance.EnemyAttackAlarmImage.gameObject.SetActive(enemyAttackAlarmActive);

        {
            bool wait = true;
            if (enemyAttackAlarmActive)
            {
                Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_ENEMY_READY, () => { wait = false; });
            }
            else
                Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_BATTLE_WAIT, () => { wait = false; });
            while (wait)
                yield return new WaitForEndOfFrame();
        }

        if (endcallback != null)
            endcallback();
    }

    public void TurnEnd(System.Action endcallback)
    {
        StartCoroutine(ieTurnEnd(endcallback));
    }
    /// <summary>
    /// Runs turn-end handling for the player, then each enemy in list order, then the arcana
    /// system, strictly one after another, and calls endcallback last.
    /// </summary>
    IEnumerator ieTurnEnd(System.Action endcallback)
    {
        isTaskRunning = true;
        player.TurnEnd(OnTaskEnd);
        while (isTaskRunning)
        {
            yield return new WaitForEndOfFrame();
        }

        foreach (var cb in enemies)
        {
            isTaskRunning = true;
            cb.TurnEnd(OnTaskEnd);
            while (isTaskRunning)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        isTaskRunning = true;
        Singleton<ArcanaSystem>.Instance.OnTurnEnd(() =>
        {
            isTaskRunning = false;
        });
        while (isTaskRunning)
            yield return new WaitForEndOfFrame();

        endcallback?.Invoke();
    }

    /// <summary>
    /// In wave-limited modes, once every wave has been spawned, this fires OnClearAllWaves and
    /// returns through the callback at once instead of spawning more. Any other victory condition
    /// always goes on to spawn another wave.
    /// </summary>
    public void NextWave(System.Action waveEndCallback)
    {
        if((Singleton<GameParameter>.Instance.stageItemData.victoryCondition == VictoryCondition.WAVE_CLEAR || Singleton<GameParameter>.Instance.stageItemData.victoryCondition == VictoryCondition.BOSS_KILL) && waveIndex >= enemyManager.TotalWaveCount)
        {
            OnClearAllWaves?.Invoke();
            waveEndCallback();
            return;
        }
        StartCoroutine(ieWaveStart(waveEndCallback));
    }

    /// <summary>
    /// Wave-limited conditions need every configured wave spawned and all enemies dead. Every other
    /// condition, ORB_CHARGE included, needs a waveIndex of at least 15 and all enemies dead.
    /// </summary>
    public bool IsClearAllWaves()
    {
        if(Singleton<GameParameter>.Instance.stageItemData.victoryCondition == VictoryCondition.WAVE_CLEAR || Singleton<GameParameter>.Instance.stageItemData.victoryCondition == VictoryCondition.BOSS_KILL)
            return waveIndex >= enemyManager.TotalWaveCount && CheckAllEnemyDied();
        else if (Singleton<GameParameter>.Instance.stageItemData.victoryCondition == VictoryCondition.ORB_CHARGE)
            return waveIndex >= 15 && CheckAllEnemyDied();
        else
            return waveIndex >= 15 && CheckAllEnemyDied();
    }

    /// <summary>
    /// Spawns the wave at waveIndex. It locks the puzzle, moves the player and camera in
    /// side-scrolling stages, plays music or a banner, creates and walks in each enemy, runs
    /// preemptive skills, and then advances waveIndex and unlocks the puzzle.
    /// </summary>
    IEnumerator ieWaveStart(System.Action waveEndCallback)
    {
		Singleton<PuzzleProcessManager>.Instance.PuzzleInterfaceEnable(false);
        Singleton<GameUIManager>.Instance.PuzzleScreenFade(true);
        Singleton<GameUIManager>.Instance.SetPuzzleProgressIcon(GameState.WAIT);
        Singleton<GameUIManager>.Instance.SetPuzzleProgressPanel(true);

        // Setting the click handler to null drops OnEnemySelected from the outgoing enemies before
        // they are cleared out, so they can no longer raise OnEnemyCharacterSelected.
        foreach (var waveEnemy in enemies)
            waveEnemy.OnCharacterClick = null;

        enemyManager.ClearCurrent();
        enemies.Clear();
        int waveGoalCount = 0;
        bool bossCreated = false;
        bool isBossBattle = false;
        
		isBossBattle = enemyManager.IsBossBattleWave(waveIndex);
        if (Singleton<GameParameter>.Instance.stageItemData.playPosition == PlayPosition.PLAY_LEFT)
        {
            // The first wave appears where the player already stands; each later wave first walks
            // the player MovingDistance to the right.
            if(waveIndex > 0)
            {
                isTaskRunning = true;
                Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_MOVE, () =>
                    {
                        isTaskRunning = false;
                    });
                while (isTaskRunning)
                    yield return new WaitForEndOfFrame();

                isTaskRunning = true;
                player.controller.MoveTo(
                    new Vector3(player.transform.position.x + MovingDistance, player.transform.position.y,
                        player.transform.position.z), OnTaskEnd, 1.5f);
                while (isTaskRunning)
                {
                    yield return new WaitForEndOfFrame();
                }

            }
        }

        Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_BATTLE_WAIT,null);

        if (waveIndex > 0)
         {
            // Keeps the camera centre in step with the walks. For example, waveIndex 2 gives a
            // centre X of 2 * 2.7 = 5.4 with the default distance.
            if(Singleton<GameParameter>.Instance.stageItemData.playPosition == PlayPosition.PLAY_LEFT)
                Singleton<CameraController>.Instance.SetCenterX(waveIndex * MovingDistance);

        }

        if (currentVictoryCondition == VictoryCondition.WAVE_CLEAR || currentVictoryCondition == VictoryCondition.BOSS_KILL)
        {
            // In wave-limited modes this shows progress such as "3/5" for waveIndex 2 of 5 waves;
            // in other modes it shows only "3".
            Singleton<GameUIManager>.Instance.WaveCountText.text = (waveIndex + 1)+"/"+enemyManager.TotalWaveCount;
        }
        else
        {
            Singleton<GameUIManager>.Instance.WaveCountText.text = (waveIndex + 1).ToString();
        }
        if (isBossBattle)
        {
            if (currentVictoryCondition == VictoryCondition.BOSS_KILL)
                Singleton<AudioManager>.Instance.PlaySequenceBGM(BGM.EPIC_BOSS_SIGNAL, BGM.EPIC_BOSS_BATTLE);
            else
                Singleton<AudioManager>.Instance.PlaySequenceBGM(BGM.BOSS_BATTLE_SIGNAL, BGM.BOSS_BATTLE);
            Singleton<GameUIManager>.Instance.ShowBossAppear();
            // Gives the boss banner two seconds before any enemy appears.
            yield return new WaitForSeconds(2);
        }
        else
            Singleton<AudioManager>.Instance.ChangeBGM(Singleton<BackgroundManager>.Instance.currentBG.StageBGM);

        // The enemy count comes from the wave data in both modes, so EnemyPositions needs at least
        // this many children.
        int enemyCount = enemyManager.GetWaveInfo(waveIndex).EnemyList.Count;
        HXCharacterBehaviour enemy;
        #region Monster Create, Positioning
        for (int i = 0; i < enemyCount; ++i)
        {
            if (Singleton<GameParameter>.Instance.selectedMode == GameMode.MODE_JOURNEY)
            {
                StageWaveMonsterData waveMonsterData = enemyManager.GetWaveInfo(waveIndex).EnemyList[i];
                enemy = enemyManager.GetObject(waveMonsterData.MonsterID, waveMonsterData.MonsterLevel);
                BlockMonsterData blockMonsterData = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(enemy.CharacterId);
                enemy.skillController.ClearAllBuff();
                enemy.skillController.ClearSkill();

                // Skill IDs and skill levels are paired by index, so MonsterSkillLevelList must be
                // at least as long as MonsterSkillIDList.
                for (int j = 0; j < enemyManager.GetWaveInfo(waveIndex).EnemyList[i].MonsterSkillIDList.Count; j++)
                {
                    enemy.skillController.AddSkill(
                        enemyManager.GetWaveInfo(waveIndex).EnemyList[i].MonsterSkillIDList[j],
                        enemyManager.GetWaveInfo(waveIndex).EnemyList[i].MonsterSkillLevelList[j]);
                }
                (enemy.characterAI as HXEnemyCharacerAI).skillActivationProbability =
                    enemyManager.GetWaveInfo(waveIndex).EnemyList[i].SkillActiveProbability;
                enemy.transform.localScale = Vector3.one * waveMonsterData.CharacterScale;

                // In a boss wave only the first enemy spawned becomes the boss; bossCreated makes
                // every later one a normal enemy.
                if (isBossBattle && !bossCreated)
                {
                    CreateBossEnemy(enemy, waveMonsterData.bossFeature);
                    bossCreated = true;
                }
                else
                {
                    CreateEnemy(enemy);

                }
            }
            else
            {
                // Outside journey mode, enemies are drawn at random with an argument of (waveIndex
                // + 1) * 6, so wave 0 passes 6 and wave 2 passes 18.
                enemy = enemyManager.GetRandomEnemy((waveIndex + 1) * 3 * 2);
                BlockMonsterData blockMonsterData =
                    GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(enemy.CharacterId);

                if (isBossBattle && !bossCreated)
                {
                    // Random.Range with int arguments excludes the upper bound, so the boss
                    // feature is cast from 1, 2 or 3.
                    CreateBossEnemy(enemy,(BossFeature)UnityEngine.Random.Range(1, 4));
                    bossCreated = true;
                }
                else
                {
                    CreateEnemy(enemy);
                    
                }
            }
            enemy.gameObject.SetActive(true);
            enemy.OnCharacterClick += OnEnemySelected;
            enemies.Add(enemy);

            #region ADD

            // Each enemy is placed 1.5 units to the right of its slot and walks in over 1 second.
            // The 0.3 second yield staggers the arrivals, and each arrival adds one to
            // waveGoalCount.
            Vector3 pos = EnemyPositions.GetChild(i).position;
            enemy.transform.position = pos + Vector3.right * 1.5f;
            yield return new WaitForSeconds(0.3f);
            enemy.controller.MoveTo(pos, () =>{ ++waveGoalCount; }, 1.0F);

            #endregion
        }       
        Singleton<CameraController>.Instance.SetEnemyCharacter(enemies);
        #endregion

        // Waits until every enemy has reached its slot before the battle number or any preemptive
        // skill starts.
        while (waveGoalCount < enemyCount)
            yield return new WaitForEndOfFrame();

        if (!isBossBattle)
        {
            bool wait = true;
            Singleton<GameUIManager>.Instance.ShowBattleNumber(waveIndex, () => wait = false);
            while (wait)
                yield return null;
        }

        #region PreemptiveStrikeSkill
        // Index i matches both the enemies list and the wave's EnemyList because both were filled
        // in the same order. An ID of 0 or less means the enemy has no opening skill.
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemyManager.GetWaveInfo(waveIndex).EnemyList[i].PreemptiveStrikeSkillId > 0)
            {
                bool isSkillUsing = true;
                Singleton<CameraController>.Instance.SetEnemyCharacter(enemies[i].transform);
                Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_LOOK_ENEMY,null);
                yield return new WaitForSeconds(1);
                enemies[i].skillController.UseSkill(enemyManager.GetWaveInfo(waveIndex).EnemyList[i].PreemptiveStrikeSkillId, 1, enemies[i].controller, () =>
                {
                    isSkillUsing = false;
                });
                while (isSkillUsing)
                    yield return new WaitForEndOfFrame();
                Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_BATTLE_WAIT, null);
            }
        }
        #endregion

        // The increment comes last, so everything above reads the current wave's index, and
        // listeners then receive the one-based number.
        waveIndex++;
        OnWaveStart?.Invoke(waveIndex);
        OnEnemyAppeared?.Invoke();
        waveEndCallback();
		Singleton<PuzzleProcessManager>.Instance.PuzzleInterfaceEnable(true);
        Singleton<GameUIManager>.Instance.SetPuzzleProgressPanel(false);
    }

    /// <summary>
    /// Initialises the enemy as a boss with the given feature and gives it a pooled world-space bar
    /// that shows HP, starting full, together with AP.
    /// </summary>
    private void CreateBossEnemy(HXCharacterBehaviour enemy, BossFeature feature)
    {
        enemy.InitCharacter(true, true, feature);
        CharacterStatusBar bar = ObjectPool.current.GetObject("CharacterStatusBar").GetComponent<CharacterStatusBar>();
        bar.transform.SetParent(Singleton<WorldUIManager>.Instance.transform);
        bar.gameObject.SetActive(true);
        bar.hpGage.SetData(enemy.ability.status.GetCurrentStatus().HP, enemy.ability.status.GetCurrentStatus().HP);
        enemy.SetStatusBar(bar, CharacterStatusBar.StatusBarViewType.HP_BAR_AND_AP);
    }
    private void CreateEnemy(HXCharacterBehaviour enemy)
    {
        enemy.InitCharacter(false, true);
        CharacterStatusBar bar = ObjectPool.current.GetObject("CharacterStatusBar").GetComponent<CharacterStatusBar>();
        bar.transform.SetParent(Singleton<WorldUIManager>.Instance.transform);
        bar.gameObject.SetActive(true);
        bar.hpGage.SetData(enemy.ability.status.GetCurrentStatus().HP, enemy.ability.status.GetCurrentStatus().HP);
        enemy.SetStatusBar(bar, CharacterStatusBar.StatusBarViewType.HP_BAR_AND_AP);
    }

    void OnEnemySelected(HXCharacterBehaviour enemy)
    {
        OnEnemyCharacterSelected?.Invoke(enemy);
    }
    public void InitializeStatus()
    {


    }

    public void DamageTo(CharacterTarget target, float damage)
    {
    }

    public void DamageTo(HXCharacterController target, float damage, HXCharacterController attacker)
    {
        target.ability.Damage(damage, attacker);
    }

    /// <summary>
    /// Result is (attack + turn adder + addDamage) * amplifier. For example, attack 100, adder 20,
    /// addDamage 5 and amplifier 1.5 give 187.5.
    /// </summary>
    public float GetSummoningAttackPower(HXCharacterController monster, float addDamage = 0)
    {
        return (monster.ability.status.GetCalculatedAttackPoint() + SummoningAttackPowerAdder + addDamage) *
               SummoningAttackPowerAmplifier;
    }


    /// <summary>
    /// Stamps the grade onto that grade's monster as its block level, then queues its controller
    /// along with how many blocks were merged.
    /// </summary>
    public void AddMonsterToQueue(int grade, int mergeCount)
    {
        battleMonsterManager.GetMonsterByGrade(grade).ability.status.BlockLevel = grade;
        BattleMonsterList.Add(new SummoningMonsterInfo(battleMonsterManager.GetMonsterByGrade(grade).controller, mergeCount));
    }

    public HXCharacterController GetBattleMonsterController(int grade)
    {
        return battleMonsterManager.GetMonsterByGrade(grade).controller;
    }

    /// <summary>
    /// The z value is forced to 0 whatever depth the summoning point child has.
    /// </summary>
    public Vector3 GetSummonigPosition(int order)
    {
        return new Vector3(SummoningPoint.GetChild(order).position.x, SummoningPoint.GetChild(order).position.y, 0);
    }

    public void StartBattle()
    {
        StartCoroutine(ieStartBattle());
    }

    void OnHitCallback()
    {

    }

    /// <summary>
    /// Works only outside a battle, in the PUZZLE state with the puzzle idle, and with SP full. The
    /// SP is spent in the completion callback, after the skill has finished, and the battle ends at
    /// once if the skill killed every enemy.
    /// </summary>
    public void UsePlayerActiveSkill()
    {
        if(!battleProgressing && Singleton<PlayManager>.Instance.currentState == GameState.PUZZLE && 
            Singleton<PuzzleProcessManager>.Instance.State == PuzzleState.WAITING && player.ability.currentSP >= player.ability.maxSP)
        {
            Singleton<GameUIManager>.Instance.SpecialMoveButton.gameObject.SetActive(false);
            player.skillController.ActiveSkill.SkillActivate(() =>
            {
                player.ability.UseSP(player.ability.maxSP);
                if (CheckAllEnemyDied()) OnBattleEnd();
            });
        }
    }

	/// <summary>
	/// Aliveness here is judged by controller state, while CheckAllEnemyDied goes by current HP.
	/// The result is a new list, so changing it does not change enemies.
	/// </summary>
	public List<HXCharacterBehaviour> GetAllAliveEnemies(){
		List<HXCharacterBehaviour> aliveEnemies = new List<HXCharacterBehaviour>();
		for(int i = 0; i < enemies.Count; i++){
			if(enemies[i].controller.CurrentState != CharacterState.DEAD){
				aliveEnemies.Add(enemies[i]);
			}
		}
		return aliveEnemies;
	}

    /// <summary>
    /// Returns true when every queued monster's GameObject is active, and also when the queue is
    /// empty.
    /// </summary>
    public bool CheckAllMonsterSummoned()
    {
        for (int i = 0; i < this.BattleMonsterList.Count; ++i)
        {
            if (!this.BattleMonsterList[i].monster.gameObject.activeSelf) return false;
        }
        return true;
    }

    public void SetComboBonusDamageAdder(int adder)
    {
        ComboBonusDamageAdder = adder;
    }

    /// <summary>
    /// Percent multiplier for a combo. For example, combo 3 with coefficient 1 and adder 10 gives
    /// 20 * 1 * 3 + 10 + 100 = 170, meaning 170%.
    /// </summary>
    public int GetComboBonusDamageRate(int comboCount)
    {
        return 20 * ComboBonusDamageCoefficient * comboCount + ComboBonusDamageAdder + 100;
    }

    /// <summary>
    /// Number of queued monsters whose attack is over, counted either by OnAttackEnd or by being
    /// skipped for lack of a target; ieStartBattle waits for it to reach the queue count.
    /// </summary>
    int attackCount;

    /// <summary>
    /// Plays out one battle phase: an orb burst if the gauge is full, then every queued summoned
    /// monster, then the player's action, then each enemy's action. It ends by clearing
    /// battleProgressing through OnBattleEnd.
    /// </summary>
    IEnumerator ieStartBattle()
    {
        battleProgressing = true;

		if(currentVictoryCondition == VictoryCondition.ORB_CHARGE && Singleton<GameUIManager>.Instance.OrbOfDestructionGageBar.IsFull()){
			bool OrbActionPlaying = true;
			Singleton<PlayManager>.Instance.orbManager.OnGageFull(() => OrbActionPlaying = false);
			while(OrbActionPlaying) yield return null;
		}
        // The attack event is shown without waiting for it to finish.
        if (Singleton<AttackBlockManager>.Instance.CanPlayerAttack())
            Singleton<AttackBlockManager>.Instance.ShowAttackEvent(null);

        int count = BattleMonsterList.Count;

        attackCount = 0;
        // Attacks wait until every queued monster has been activated, so none attacks before it
        // has appeared.
        while (!CheckAllMonsterSummoned())
        {
            yield return null;
        }
        if (count > 0)
        {
            Singleton<GameUIManager>.Instance.PuzzleScreenFade(true);
            Singleton<GameUIManager>.Instance.SetPuzzleProgressIcon(GameState.BATTLE);
            Singleton<GameUIManager>.Instance.SetPuzzleProgressPanel(true);
            float totalAttackPower = 0;
            for (int i = 0; i < count; i++)
            {
                float instantAttackAdder = 0;
                AttackParameter param = new AttackParameter();
                param.MoveTarget = GetTarget();
                if(param.MoveTarget == null)//타겟이 없을 때 몬스터 공격 실행 여부를 체크.
                {                   
                    attackCount++;
                    continue;
                }
                param.MainTarget = player.characterAI.GetTarget();
                if(BattleMonsterList[i].monster.ability.IsSplashAttack)
                    param.HitTargets = player.characterAI.GetAllTarget();
                else
                    param.HitTargets = new HXCharacterController[] { player.characterAI.GetTarget() };
                param.IsSplashAttack = BattleMonsterList[i].monster.ability.IsSplashAttack;
                param.mergeCount = BattleMonsterList[i].mergeCount;
                if (BeforeCalculateSummoningMonsterAttack != null)
                {
                    instantAttackAdder += BeforeCalculateSummoningMonsterAttack(BattleMonsterList[i].monster,
                        param.MoveTarget);
                }

                // The queue index acts as the combo count. For example, power 50 for the third
                // monster (i = 2) with coefficient 1 and adder 0 gives a 140% rate, and with
                // mergeCount 2 the damage is 50 * 1.4 * 2 = 140.
                param.Damage = GetSummoningAttackPower(BattleMonsterList[i].monster, instantAttackAdder) *
                               (GetComboBonusDamageRate(i) / 100.0f) * BattleMonsterList[i].mergeCount;
                param.attacker = BattleMonsterList[i].monster;
                param.StateEndCallback = OnAttackEnd;
                // The loop moves on as soon as the hit lands, not when the attack animation ends;
                // attack ends are counted separately through OnAttackEnd.
                param.OnHitCallback = () =>
                {
                    Singleton<GameUIManager>.Instance.ShowDamageEffectScreen();
                    isTaskRunning = false;
                };
                isTaskRunning = true;
                BattleMonsterList[i].monster.Attack(param);
                totalAttackPower += param.Damage;
                Singleton<GameUIManager>.Instance.ShowTotalAttackDamage(Mathf.RoundToInt(totalAttackPower));
                while (isTaskRunning)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // The casting to uint drops the fraction of the summed damage before it is added to
            // the score.
            Singleton<PlayDataController>.Instance.Score += (uint)totalAttackPower;

            // Monsters are told to return only after every attack has fully ended, including the
            // skipped ones already counted.
            while (attackCount < count)
            {
                yield return new WaitForEndOfFrame();
            }

            for (int i = 0; i < count; i++)
            {
                BattleMonsterList[i].monster.Returnning();
            }
        }

        BattleMonsterList.Clear();

        // 2.Player Attack Check
        if (player.IsWillAction())
        {
            Singleton<GameUIManager>.Instance.PuzzleScreenFade(true);
            Singleton<GameUIManager>.Instance.SetPuzzleProgressIcon(GameState.BATTLE);
            Singleton<GameUIManager>.Instance.SetPuzzleProgressPanel(true);



            bool wait = true;
            Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_PLAYER_READY, () => wait = false);
            while(wait)yield return new WaitForEndOfFrame();
            isTaskRunning = true;
            player.ActionStart(OnTaskEnd, false);
            while (isTaskRunning)
            {
                yield return new WaitForEndOfFrame();
            }
            Singleton<CameraController>.Instance.CameraModeChange(CameraControlMode.MODE_BATTLE_WAIT, null);
        }

        // 3.Enemy Attack Check
        foreach (var cb in enemies)
        {
            if (cb.IsWillAction())
            {
                Singleton<GameUIManager>.Instance.PuzzleScreenFade(true);
                bool isEnemyAction = true;
                cb.ActionStart(() =>
                    {
                        isEnemyAction = false;
                    },false);
                while (isEnemyAction)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            // Enemies later in the list do not act once the player is dead.
            if (player.controller.CurrentState == CharacterState.DEAD)
                break;
        }

        Singleton<GameUIManager>.Instance.PuzzleScreenFade(false);
        Singleton<GameUIManager>.Instance.SetPuzzleProgressPanel(false);
        OnBattleEndAction?.Invoke();
        // Invoke finds the method by its name string, so renaming OnBattleEnd would silently stop
        // the battle from ending.
        Invoke("OnBattleEnd", 0.1f);
    }

    /// <summary>
    /// Completion callback shared by every wait that uses isTaskRunning.
    /// </summary>
    void OnTaskEnd()
    {
        isTaskRunning = false;
    }

    /// <summary>
    /// Clears the battle lock before listeners run, so an OnEnd handler can start the next turn or
    /// call the active skill.
    /// </summary>
    void OnBattleEnd()
    {
        battleProgressing = false;
        OnEnd?.Invoke();
    }

    /// <summary>
    /// Ignored while a battle is running; otherwise it ends the battle through OnBattleEnd, but
    /// only when every enemy is dead.
    /// </summary>
    public void CheckEnemyAndNextWave()
    {
        if (battleProgressing)
        {
            return;
        }
        if (CheckAllEnemyDied())
        {
            OnBattleEnd();
        }
    }

    
    /// <summary>
    /// Deals each enemy exactly its current HP as absolute damage, credited to the player. The
    /// optional check is called by name after the given delay.
    /// </summary>
    public void KillAllEnemy(bool CheckNextWave, float delay = 1.0f)
    {
        for (int i = 0; i < enemies.Count; ++i)
            enemies[i].ability.AbsoluteDamage(enemies[i].ability.CurrentHP, player.controller);
        if (CheckNextWave)
            Invoke("CheckEnemyAndNextWave", delay);
    }

    /// <summary>
    /// An enemy counts as dead when its HP is exactly 0. An empty list counts as all dead, and with
    /// three enemies of which two are dead the count ends at 1, so the result is false.
    /// </summary>
    public bool CheckAllEnemyDied()
    {
        int deadEnemyCount = enemies.Count;
        for (int i = 0; i < enemies.Count; ++i)
        {
            if (enemies[i].ability.CurrentHP == 0)
                --deadEnemyCount;
            if (deadEnemyCount <= 0)
                return true;
        }
        if (deadEnemyCount == 0)
            return true;
        return false;
    }

    /// <summary>
    /// The summoned monsters' move target is whatever the player's AI currently targets; a null
    /// result makes ieStartBattle skip that monster.
    /// </summary>
    HXCharacterController GetTarget()
    {
        return player.characterAI.GetTarget();
    }

    void OnAttackEnd()
    {
        attackCount++;
    }
}
