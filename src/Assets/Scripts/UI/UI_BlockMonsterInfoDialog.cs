/*
 * Shows one block monster's stats, skills, Spine preview, piece gauge and upgrade cost, and lets
 * the player step through obtainable monsters and level the shown one up. Setup(string) fetches
 * the static data and the saved record by id and hands both to Setup(data, info), which fills
 * every widget and recomputes the previous and next neighbours. OnSDUpdated re-runs Setup when the
 * saved record of the shown monster changes. LevelUp checks pieces, spends gold and raises the
 * level, then a coroutine plays the effects, locks navigation and finally calls Refresh to redraw
 * from the saved record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using TMPro;

public class UI_BlockMonsterInfoDialog : Singleton<UI_BlockMonsterInfoDialog> {
    
    public UI_CanvasCameraPair pair;            // Camera Pair
    public SkeletonGraphic UISpine;

    public TextMeshProUGUI MonsterNameText;
    public TextMeshProUGUI AttackPowerText;
    public TextMeshProUGUI AttackRangeTypeText;
    public TextMeshProUGUI FactionText;
    public Button UpgradeButton;
    public TextMeshProUGUI UpgradeCostText;
    public TextMeshProUGUI LevelText;
    public UI_DotNumber DotNumber;
    public UI_GageBar BMPieceGageBar;

    [Header("Block Skill Info")]
    public Image BlockSkillIconImage;
    public TextMeshProUGUI BlockSkillNameText;
    public TextMeshProUGUI BlockSkillDescriptionText;

    [Header("Race Skill Info")]
    public Image RaceSkillIconImage;
    public TextMeshProUGUI RaceSkillNameText;
    public TextMeshProUGUI RaceSkillDescriptionText;

    [Header("Monster Description Panel")]
    public GameObject MobDescriptionPanel;
    public TextMeshProUGUI DescriptionText;

    [Header("Prev And Next Button")]
    public Button PrevButton;
    public Button NextButton;

    [Header("Event Effects")]
    public GameObject UpgradeEffectParticlePrefab;
    public GameObject ImpactParticlePrefab;
    public GameObject MonsterLevelUpEffect;
    public TextMeshProUGUI LevelUpText;
    public AudioSource LevelUpSFX;
    public AudioSource ChargeSFX;

    /// <summary>
    /// Captured in Awake before any tween runs. Each level-up moves the text up by 30 (relative),
    /// so it must be put back at this position before the next run.
    /// </summary>
    private Vector3 LevelUpTextInitPosition;

    private BlockMonsterData monsterData;
    private SD_MonsterInfo savedInfo;
    private CharacterStatus status;
    /// <summary>
    /// Neighbours of the shown monster among obtainable entries, in database enumeration order.
    /// Every Setup recomputes them, and they stay null at either end, which disables the matching
    /// button.
    /// </summary>
    private BlockMonsterData nextMob;
    private BlockMonsterData prevMob;

    private void Awake() {
        pair = GetComponent<UI_CanvasCameraPair>();
        LevelUpText.gameObject.SetActive(false);
        LevelUpTextInitPosition = LevelUpText.transform.position;
    }

    protected override void Start() {
        base.Start();
        BlockMonsterListDM.Instance.OnUpdated += OnSDUpdated;
        MobDescriptionPanel.SetActive(false);
    }

    /// <summary>
    /// Unsubscribes only while the list manager still exists, so its update event no longer calls
    /// into this destroyed dialog.
    /// </summary>
    private void OnDestroy() {
        if (BlockMonsterListDM.Instance != null) {
            BlockMonsterListDM.Instance.OnUpdated -= OnSDUpdated;
        }
    }

    private void OnSDUpdated(SD_MonsterInfo data) {

        // Updates from other monsters are ignored. A match replaces the cached record and redraws
        // with the current static data.
        if (data.monster_id == savedInfo.monster_id) {
            savedInfo = data;
            Setup(monsterData, savedInfo);
        }
    }

    public void CloseDialog() {
        UIController.Instance.CloseUI();
    }

    public void Setup(string monster_id) {
        monsterData = BlockMonsterDataManager.Instance.GetObject(monster_id);
        // Static data is keyed by the string id and saved data by its int form, so int.Parse
        // throws on a non-numeric id.
        savedInfo = BlockMonsterListDM.Instance.GetMonsterSD(int.Parse(monster_id));
        Setup(monsterData, savedInfo);
    }

    public void Setup(BlockMonsterData data, SD_MonsterInfo info) {
        
        monsterData = data;
        savedInfo = info;

        // Status starts from static data and then takes the saved level and the ability values
        // looked up for that level.
        status = data.ToCharacterStatus();
        status.Level = info.level;
        status.SetAbilityByLevel(MonsterAbilityTable.Instance.GetObject(data.AbilityID).GetAbilityByLevel(info.level));

        DotNumber.Number = data.grade;
        // Colour is indexed by grade itself, while the attack coefficient table below uses grade -
        // 1.
        DotNumber.NumberImage.color = Prefixes.LevelColors[data.grade];

        LevelText.text = info.level.ToString();
        MonsterNameText.text = data.GetTranslatedNameText();
        DescriptionText.text = TranslateTextDataManager.Instance.GetNonParamText(data.explainTextID);

        // Shown attack is ArcanaPower times the coefficient at [grade-1][level-1], rounded,
        // followed by the raw coefficient in small green text. For example, ArcanaPower 200 and
        // coefficient 1.5 give "300" plus "(1.5)". Grade and level must both be at least 1.
        AttackPowerText.text = Mathf.RoundToInt(
            PlayerDataManager.Instance.GetLevelData().ArcanaPower *
            BlockMonsterDataManager.Instance.AttackCoeffients[data.grade - 1].Coefiient[info.level - 1]).ToString() + 
            "<size=26><color=green>(" + BlockMonsterDataManager.Instance.AttackCoeffients[data.grade - 1].Coefiient[info.level - 1] + ")</color></size>";
        AttackRangeTypeText.text = data.GetAttackType().ToString();
        FactionText.text = TranslateTextDataManager.Instance.GetNonParamText("TXT_FACTION_NAME_" + data.faction.ToString());

        // Skill id 0 means no skill: name and description are cleared, but the icon keeps its
        // previous sprite. The block skill factor uses the saved level.
        if (data.blockSkillID != 0) {
            var skillData = SkillRawDataManager.Instance.GetObject(data.blockSkillID.ToString());
            BlockSkillIconImage.sprite = SpriteData.Instance.GetSkillIcon(skillData.SkillIconResName);
            BlockSkillNameText.text = TranslateTextDataManager.Instance.GetNonParamText(skillData.SkillNameTextID);
            BlockSkillDescriptionText.text = TranslateTextDataManager.Instance.GetText(skillData.SkillDescriptionTextID,
                BlockSkillFactorTable.Instance.GetFactorData(data.blockSkillID, savedInfo.level).ToString());
        } else {
            BlockSkillNameText.text = string.Empty;
            BlockSkillDescriptionText.text = string.Empty;
        }

        if (data.raceSkillID != 0) {
            var skillData = SkillRawDataManager.Instance.GetObject(data.raceSkillID.ToString());
            RaceSkillIconImage.sprite = SpriteData.Instance.GetSkillIcon(skillData.SkillIconResName);
            RaceSkillNameText.text = TranslateTextDataManager.Instance.GetNonParamText(skillData.SkillNameTextID);
            RaceSkillDescriptionText.text = TranslateTextDataManager.Instance.GetText(skillData.SkillDescriptionTextID,
                BlockSkillFactorTable.Instance.GetFactorData(data.raceSkillID, 1).ToString());
        } else {
            RaceSkillNameText.text = string.Empty;
            RaceSkillDescriptionText.text = string.Empty;
        }

        // Uses the Spine asset named by DataID and falls back to the asset named "700" when none
        // is found. Initialize(true) rebuilds the skeleton before the idle loop is set.
        var assetCheck = Resources.Load<SkeletonDataAsset>(data.DataID);    // 스파인 에셋 확인
        if (assetCheck != null) {
            UISpine.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(data.DataID);
            UISpine.Initialize(true);
        } else {
            UISpine.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("700");
            UISpine.Initialize(true);
        }
        UISpine.AnimationState.SetAnimation(0, "idle", true);

        // At MAX_LEVEL the gauge switches to CUSTOM and shows a full 1/1 bar labelled "MAX LEVEL".
        // Otherwise it shows owned pieces against the count required for the next level.
        if (info.level >= BlockMonsterData.MAX_LEVEL) {
            BMPieceGageBar.gageBarType = UI_GageBar.GageBarType.CUSTOM;
            BMPieceGageBar.SetData(1, 1, "MAX LEVEL");
        } else {
            BMPieceGageBar.SetData(info.count, BlockMonsterUpgradeTable.Instance.GetPieceRequireCount(data.grade, info.level));
        }

        nextMob = null;
        prevMob = null;
        bool find = false;
        // Skips non-obtainable entries. Until the current one is found, each obtainable entry
        // overwrites prevMob, so it ends as the nearest one before. The first obtainable entry
        // after it becomes nextMob and the loop stops. With A, B, C obtainable and B shown: prev
        // A, next C. If the shown monster is not itself obtainable, it is never found, so prevMob
        // ends as the last obtainable entry and nextMob stays null.
        foreach (var item in BlockMonsterDataManager.Instance.GetDataBase()) {

            var mItem = item.Value;

            // check mob is obtainable
            if (!mItem.IsObtainable) {
                continue;
            }

            if (!find) {
                if (item.Value.DataID == data.DataID) {
                    find = true;
                    continue;
                } else {
                    prevMob = item.Value;
                }
            } else {
                nextMob = item.Value;
                break;
            }
        }
        PrevButton.interactable = prevMob != null;
        NextButton.interactable = nextMob != null;

        // Enabled below max level even without enough pieces or gold; LevelUp does those checks
        // and shows a toast.
        if (info.level < BlockMonsterData.MAX_LEVEL) {
            UpgradeButton.interactable = true;
            UpgradeCostText.text = BlockMonsterUpgradeTable.Instance.GetGoldCost(data.grade, info.level).ToString();
        } else {
            UpgradeButton.interactable = false;
            UpgradeCostText.text = "MAX LEVEL";
        }
    }

    public void Refresh() {
        // Re-reads the saved record by id so the dialog reflects the level and piece count after
        // an upgrade.
        savedInfo = BlockMonsterListDM.Instance.GetMonsterSD(savedInfo.monster_id);
        Setup(monsterData, savedInfo);
    }

    public void LevelUp() {

        // Order matters: pieces are checked first, then gold is consumed at the cost for the
        // current (pre-upgrade) level, and only on success is the level raised and the effect
        // started.
        if (BlockMonsterListDM.Instance.CheckCanLevelup(savedInfo.monster_id)) {
            
            if (DataController.Instance.assets.Consume(AssetType.GOLD, BlockMonsterUpgradeTable.Instance.GetGoldCost(monsterData.grade, savedInfo.level))) {
                BlockMonsterListDM.Instance.MonsterLevelUp(savedInfo.monster_id);
                StartCoroutine(ieLevelUpEvent());
            } else {
                ToastPopupManager.Instance.NotEnoughToasts(CostType.GOLD);
            }
        } else {
            ToastPopupManager.Instance.Show(TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_NOT_ENOUGH_BLOCK_PIECES"));
        }
    }

    IEnumerator ieLevelUpEvent() {

        // Back navigation and prev/next are locked for the whole animation. Setup, through Refresh
        // at the end, turns prev/next back on according to the neighbours.
        pair.IsCannotBack = true;
        PrevButton.interactable = false;
        NextButton.interactable = false;

        var worldCamera = LobbyManager.Instance.MainCamera.GetComponent<Camera>();
        var uiCamra = this.pair.PairCamera;

        // Five projectiles fly from the gauge to the Spine model, staggered by random 0.01–0.15 s
        // gaps. On arrival, each spawns an impact burst at the model and returns itself to the
        // pool.
        for (int i = 0; i < 5; i++) {
            var pje = ObjectPool.current.GetObject(UpgradeEffectParticlePrefab.gameObject).GetComponent<PuzzleSummoningProjectileEffect>();

            pje.gameObject.SetActive(true);
            pje.SetOrigin(BMPieceGageBar.transform.position)
                .SetDestination(UISpine.transform.position)
                .SetFirstPoint(new Vector2(UnityEngine.Random.Range(0.3f, 0.5f), UnityEngine.Random.Range(-0.75f, -0.5f)))
                .SetRandomDirection();

            pje.OnComlete((GameObject obj) => {

                var impact = ObjectPool.current.GetObject(ImpactParticlePrefab).GetComponent<ParticleSystem>();
                impact.transform.position = UISpine.transform.position;
                impact.gameObject.SetActive(true);
                impact.Play();
                obj.GetComponent<PoolObjectBehaviour>().Pooling();
            });

            pje.Play(0.5f);
            ChargeSFX.Play();

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.15f));
        }

        // Timeline: 0.5 s for projectiles to land, then victory animation with burst and sound,
        // 0.5 s, then the text effect, whose 1 s wait covers the shake plus the delayed rise and
        // fade.
        yield return new WaitForSeconds(0.5f);

        UISpine.AnimationState.SetAnimation(0, "victory", false);

        var levelup = ObjectPool.current.GetObject(MonsterLevelUpEffect).GetComponent<ParticleSystem>();
        levelup.transform.position = UISpine.transform.position;
        levelup.gameObject.SetActive(true);
        levelup.Play();

        LevelUpSFX.Play();

        yield return new WaitForSeconds(0.5f);

        LevelUpText.gameObject.SetActive(true);
        // Instant fade to 1 undoes the previous run's fade to 0. DOComplete finishes any leftover
        // tweens before the scale and position are reset.
        LevelUpText.DOFade(1f, 0f);
        LevelUpText.transform.localScale = Vector3.one;
        LevelUpText.transform.DOComplete();
        LevelUpText.transform.position = LevelUpTextInitPosition;

        LevelUpText.transform.DOShakeScale(0.5f, 1, 10, 90, true);
        LevelUpText.transform.DOLocalMoveY(30, 0.5f).SetRelative(true).SetDelay(0.5f);
        LevelUpText.DOFade(0, 0.5f).SetDelay(0.5f);

        yield return new WaitForSeconds(1f);
        LevelUpText.gameObject.SetActive(false);
        UISpine.AnimationState.SetAnimation(0, "idle", true);

        // Redrawn only after the animation, so the new level and cost appear once the effect ends.
        Refresh();

        pair.IsCannotBack = false;
    }

    public void OnMonsterDescriptionButtonClick() {
        MobDescriptionPanel.SetActive(!MobDescriptionPanel.activeSelf);
    }

    /// <summary>
    /// Goes through Setup(string) so the neighbour's saved record is fetched fresh.
    /// </summary>
    public void OnNextClick() {
        if (nextMob != null) {
            Setup(nextMob.DataID);
        }
    }

    public void OnPrevClick() {
        if (prevMob != null) {
            Setup(prevMob.DataID);
        }
    }

    public void Show() {
        UIController.Instance.AddUI(pair);
    }
}
