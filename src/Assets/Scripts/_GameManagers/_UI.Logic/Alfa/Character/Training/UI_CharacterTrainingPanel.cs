/*
 * Shows one character's level-up screen and performs the level-up. SetupCharacter loads the
 * character's data, upgrade entry and Spine skeleton, then fills in the current and next level,
 * battle score, the skill gained next, and gold and soul crystal as "owned/required". LevelUp
 * rechecks the conditions with warnings, spends both currencies, raises the level by one and runs
 * a timed animation. That animation ends by calling SetupCharacter again through UpdateUI, using
 * the Initialized flag and currentCharacterId kept from the last setup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_CharacterTrainingPanel : MonoBehaviour
{
    public UI_CanvasCameraPair pair;
    /// <summary>
    /// Set true at the end of SetupCharacter and false in OnDisable; UpdateUI only rebuilds while
    /// it is true.
    /// </summary>
    private bool Initialized = false;




    public SkeletonGraphic SpineCharacter;
    public TextMeshProUGUI CharacterNameText;
    public TextMeshProUGUI ArcanaStoneLevel;


    public TextMeshProUGUI CurrentLevelText;
    public TextMeshProUGUI NextLevelText;

    public TextMeshProUGUI CurrentBattleScoreText;
    public TextMeshProUGUI NextBattleScoreText;

    public GameObject MaxLevelPanel;

    public GameObject skillItem;
    public UI_SkillIconListItem SkillIconImage;
    public TextMeshProUGUI SkillUpgradeText;


    public TextMeshProUGUI GoldReqText;
    public TextMeshProUGUI SoulCrystalReqText;

    public Button LevelUpButton;

    [Header("레벨 업 이벤트")]
    public TextMeshProUGUI LevelUpText;
    public ParticleSystem LevelUpEffect_1;
    public AudioSource LevelUpSignalSFX;
    public AudioSource LevelUpSFX;

    private string currentCharacterId = string.Empty;
    private CharacterRawData charData;
    /// <summary>
    /// Its level selects the battle-score rows, the skill preview and the cost row, and it is
    /// reloaded only by SetupCharacter.
    /// </summary>
    private SD_CharacterUpgradeInfo levelupData;

    void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();

        // Clicks stay off until OnEnable. The level-up animation uses interactable instead, so the
        // two switches do not override each other.
        LevelUpButton.enabled = false;
    }

    private void OnEnable()
    {

        LevelUpButton.enabled = true;
    }

    public UI_CharacterTrainingPanel SetupCharacter(string character_id)
    {
        currentCharacterId = character_id;
        charData = GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetObject(character_id);
        levelupData = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(character_id);
        // The path is the lower-cased id plus a fixed suffix, e.g. "Hero01" loads
        // "hero01_SkeletonData"; the suffix itself is not lower-cased.
        var asset = Resources.Load<SkeletonDataAsset>(character_id.ToLower() + "_SkeletonData");




        CharacterNameText.text = charData.GetTranslatedNameText();
        // Shows the player level, which CheckLevelupCondition treats as the ceiling for the
        // character level.
        ArcanaStoneLevel.text = "Lv " + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().level.ToString();
        if (asset != null)
        {
            SpineCharacter.skeletonDataAsset = asset;
            SpineCharacter.Initialize(true);
            SpineCharacter.AnimationState.SetAnimation(0, "idle", true);
        }
        else
        {
            Debug.LogError(character_id + "의 SpineAssetData가 없습니다.!") ;
        }

        AbilityTable table = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetObject(charData.DataID);

        CurrentLevelText.text = levelupData.level.ToString();

        CurrentBattleScoreText.text = table.GetAbilityByLevel(levelupData.level).GetBattleScore().ToString();

        // At max level only MaxLevelPanel is switched on; the next-level texts and the skill
        // preview keep their earlier contents.
        if (levelupData.level < PlayerDataManager.MaxLevel)
        {
            MaxLevelPanel.gameObject.SetActive(false);
            NextLevelText.text = (levelupData.level + 1).ToString();
            NextBattleScoreText.text = table.GetAbilityByLevel(levelupData.level + 1).GetBattleScore().ToString();

            int skillLevel = 0;
            int skillIndex = 0;
            // Returns whether reaching the next level upgrades a skill; on true, skillIndex says
            // which of the three skill slots and skillLevel the level that skill reaches.
            bool hasSkillUpgrade = GameDatabase<AbilityTable,CharacterUpgradeDM>.Instance.GetSkillUpgradeInfo(levelupData.level + 1, ref skillIndex, ref skillLevel);


            if (hasSkillUpgrade)
            {
                skillItem.SetActive(true);
                // Index 1, 2 or 3 picks Skill_1_ID, Skill_2_ID or Skill_3_ID, and the same skill
                // row feeds both the label and the icon.
                switch (skillIndex)
                {
                    case 1:
                        SkillUpgradeText.text = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(charData.Skill_1_ID).SkillName + " Lv " + skillLevel;
                        SkillIconImage.SetData(GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(charData.Skill_1_ID), skillLevel);
                        break;
                    case 2:
                        SkillUpgradeText.text = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(charData.Skill_2_ID).SkillName + " Lv " + skillLevel;
                        SkillIconImage.SetData(GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(charData.Skill_2_ID), skillLevel);
                        break;
                    case 3:
                        SkillUpgradeText.text = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(charData.Skill_3_ID).SkillName + " Lv " + skillLevel;
                        SkillIconImage.SetData(GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(charData.Skill_3_ID), skillLevel);
                        break;
                }
            }
            else
            {
                skillItem.SetActive(false);
            }
        }
        else
        {
            MaxLevelPanel.gameObject.SetActive(true);
        }

        // Costs come from the level-data row keyed by the character's current level, so at level 5
        // that row gives the price of going to 6.
        GoldReqText.text = Prefixes.ToCostFormat(Singleton<DataController>.Instance.assets[AssetType.GOLD]) + "/" +
                Prefixes.ToCostFormat(GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData(levelupData.level).GoldCost);
        

        SoulCrystalReqText.text = Prefixes.ToCostFormat(Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL]) + "/" +
                Prefixes.ToCostFormat(GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData(levelupData.level).SoulCrystalCost);

        Initialized = true;

        // Runs without warnings, so it only logs which condition fails; the button stays clickable
        // and LevelUp checks again with warnings.
        CheckLevelupCondition();

        // Returning the panel lets callers chain SetupCharacter(id).Show().
        return this;
    }

    /// <summary>
    /// Checks in this order: max level, character level below the player level, gold, then soul
    /// crystal. Gold is checked before soul crystal, so at most one resource warning shows. With
    /// ShowWarning, the failing label gets a toast and a punch-scale; DOComplete ends any earlier
    /// punch first so repeated taps do not stack scales.
    /// </summary>
    private bool CheckLevelupCondition(bool ShowWarning = false)
    {
        bool isEnough = false;
        if (levelupData.level >= PlayerDataManager.MaxLevel)
        {
            //레벨업 한계.
            isEnough = false;
        }
        else
        {
            //레벨업 가능
            isEnough = true;

            // Strictly below: a level-10 character needs player level 11 or higher, so equal
            // levels fail.
            if (levelupData.level < GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().level)
            {
                isEnough = true;
            }
            else
            {
                if(ShowWarning)
                {
                    Singleton<ToastPopupManager>.Instance.Show("아르카나 스톤의 레벨이 부족합니다.");
                    ArcanaStoneLevel.transform.DOComplete();
                    ArcanaStoneLevel.transform.DOPunchScale(Vector3.one * 0.1f, 1f);
                }
                Debug.Log("레벨업 조건 : 아르카나 스톤레벨 부족");
                isEnough = false;
                return isEnough;
            }

            PlayerLevelData data = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData(levelupData.level);

            if (!Singleton<DataController>.Instance.assets.IsEnough(AssetType.GOLD, data.GoldCost))
            {
                if(ShowWarning)
                {
                    GoldReqText.transform.DOComplete();
                    GoldReqText.transform.DOPunchScale(Vector3.one * 0.1f, 1f);
                    Singleton<ToastPopupManager>.Instance.NotEnoughToasts(AssetType.GOLD);
                }
                isEnough = false;
                Debug.Log("레벨업 조건 : 골드 부족");
            }
            else
            {
                isEnough = true;
                if (!Singleton<DataController>.Instance.assets.IsEnough(AssetType.SOUL_CRYSTAL, data.SoulCrystalCost))
                {
                    isEnough = false;
                    if(ShowWarning)
                    {
                        SoulCrystalReqText.transform.DOComplete();
                        SoulCrystalReqText.transform.DOPunchScale(Vector3.one * 0.1f, 1f);
                        Singleton<ToastPopupManager>.Instance.NotEnoughToasts(AssetType.SOUL_CRYSTAL);
                    }
                    Debug.Log("레벨업 조건 : 영혼석 부족");
                }
                else
                {
                    isEnough = true;
                }
            }
        }

        

        return isEnough;
    }




    public void Show()
    {
        Singleton<UIController>.Instance.AddUI(pair);
    }

    void OnDisable()
    {
        Initialized = false;
        LevelUpButton.enabled = false;
    }

    public void LevelUp()
    {
        if(!CheckLevelupCondition(true))
        {
            return; 
        }

        // The cost row is read before CharacterLevelUp because it is keyed by the level being
        // left.
        PlayerLevelData req = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData(levelupData.level);
        Singleton<DataController>.Instance.assets.Consume(AssetType.GOLD, req.GoldCost);
        Singleton<DataController>.Instance.assets.Consume(AssetType.SOUL_CRYSTAL, req.SoulCrystalCost);
        // levelupData and the texts are refreshed only through UpdateUI at the end of the
        // coroutine.
        GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.CharacterLevelUp(currentCharacterId,1);
        StartCoroutine(ieLevelUpEvent());
    }

    /// <summary>
    /// Timeline: effect and signal sound at 0 s, level-up sound at 2.4 s, victory animation and
    /// jumping text at 2.6 s, idle and UI refresh at 4.1 s. The button is non-interactable and back
    /// navigation is blocked throughout, so a second level-up cannot start mid-animation.
    /// </summary>
    private IEnumerator ieLevelUpEvent()
    {
        LevelUpButton.interactable = false;
        pair.IsCannotBack = true;
        LevelUpText.transform.DOComplete();
        SpineCharacter.AnimationState.SetAnimation(0, "idle", true);
        LevelUpEffect_1.Play();
        LevelUpSignalSFX.Play();
        yield return new WaitForSeconds(2.4f);
        LevelUpSFX.Play();
        yield return new WaitForSeconds(0.2f);

        SpineCharacter.AnimationState.SetAnimation(0, "victory",false);
        LevelUpText.gameObject.SetActive(true);
        // Jumps to local position (0, 64, 0) with power 30 and 6 jumps over 1.5 s, matching the
        // wait below, then hides the text.
        LevelUpText.transform.DOLocalJump(Vector3.up * 64f, 30f, 6, 1.5f).OnComplete(() =>
        {
            LevelUpText.gameObject.SetActive(false);
        });
        yield return new WaitForSeconds(1.5f);
        SpineCharacter.AnimationState.SetAnimation(0, "idle", true);
        pair.IsCannotBack = false;
        UpdateUI();
        yield return null;
        LevelUpButton.interactable = true;
    }

    private void UpdateUI()
    {
        if (!Initialized)
            return;

        SetupCharacter(currentCharacterId);

    }

    private void OnDestroy()
    {
    }
}
