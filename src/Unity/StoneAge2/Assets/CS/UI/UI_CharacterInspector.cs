/*
 * Character detail panel that shows final stats, weapon, skills and introduction for the character
 * given to SetData. UpdateUI builds the stats in layers: it takes the level's base ability, adds
 * the weapon upgrade's percent attack bonus and two flat bonuses, and then applies socket data on
 * top. It reruns on every level-up event and whenever a parent calls it, but does nothing until
 * SetData has run.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_CharacterInspector : MonoBehaviour
{
    public TextMeshProUGUI IntroduceText;

    [Header("STATUS UI")]
    public TextMeshProUGUI StatusAtkText;
    public TextMeshProUGUI StatusHpText;
    public TextMeshProUGUI StatusDefText;
    public TextMeshProUGUI StatusCriText;
    public TextMeshProUGUI StatusEvaText;

    [Header("SKILL ICONS")]
    public UI_SkillIconListItem[] SkillIcons;

    [Header("WEAPON DATA")]
    public TextMeshProUGUI WeaponDataText;
    public Image WeaponImage;

    SkillRawData[] skillData;
    string currentCharacterId;
    CharacterRawData charData;
    SD_CharacterUpgradeInfo levelupData;

    public UI_CharacterTrainingPanel trainingPanel;

    bool Initied = false;
    private void Start()
    {
        CharacterUpgradeDM.Instance.OnLevelUp += UpdateUI;
    }

    private void OnDestroy()
    {
        if(CharacterUpgradeDM.Instance != null)
            CharacterUpgradeDM.Instance.OnLevelUp -= UpdateUI;
    }

    public void OnLevelupClick()
    {
        trainingPanel.SetupCharacter(currentCharacterId).Show();
    }

    public void SetData(string character_id, SkillRawData[] _skillData)
    {
        currentCharacterId = character_id;
        skillData = _skillData;

        Initied = true;
        UpdateUI();
    }

    void OnWeaponChanged()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        // Guards against level-up events or outside refreshes that arrive before any character is
        // set.
        if (Initied == false)
            return;

        levelupData = (SD_CharacterUpgradeInfo)CharacterUpgradeDM.Instance.GetCharacterUpgradeData(currentCharacterId).Clone();

        var charStatus = PlayerCharacterRawDM.Instance.GetObject(currentCharacterId).ToCharacterStatus();
        var currentLvStatus = CharacterUpgradeDM.Instance.GetObject(currentCharacterId).GetAbilityByLevel(levelupData.level);

        CharacterWeaponUpgradeData upgradeData = CharacterWeaponUpgradeTable.Instance.GetObject(currentCharacterId);
        CharacterWeaponUpgradeItem currentWpLv = upgradeData.GetUpgradeItemByLevel(levelupData.Weapon.level);       // 무기 업그레이드 레벨이 가지는 데이터

        // 무기가 추가하는 스텟
        currentLvStatus.AddToStatusValue(StatusType.ATK, (int)((float)currentLvStatus.Atk * (float)currentWpLv.AtkPercent * 0.01f));        // 추가하는 공격력 % 만큼
        // The attack bonus above truncates: Atk 200 with AtkPercent 15 adds (int)30.0 = 30, and
        // Atk 205 adds (int)30.75 = 30.
        currentLvStatus.AddToStatusValue(currentWpLv.AddStatus1, currentWpLv.AddStatus1_Value);     // AddStatus1 에 해당하는 스텟 올려줌
        currentLvStatus.AddToStatusValue(currentWpLv.AddStatus2, currentWpLv.AddStatus2_Value);     // AddStatus2 에 해당하는 스텟 올려줌

        // Weapon bonuses go into the level ability before it is set on the status, so the socket
        // bonuses below are applied last.
        charStatus.SetAbilityByLevel(currentLvStatus);

        // 소켓 데이터의 스텟 반영
        BlockMonsterSocketDataManager.Instance.ApplySocketDataToStatus(currentCharacterId, ref charStatus);

        if (StatusAtkText != null) StatusAtkText.text = charStatus.GetCurrentStatus().Atk.ToString();
        if (StatusHpText != null) StatusHpText.text = charStatus.GetCurrentStatus().HP.ToString();
        if (StatusDefText != null) StatusDefText.text = charStatus.GetCurrentStatus().Def.ToString();
        // Critical and evasion are fractions shown as whole percents: 0.137 becomes
        // Mathf.Round(13.7) = 14, shown as "14%".
        if (StatusCriText != null) StatusCriText.text = Mathf.Round(charStatus.GetCurrentStatus().Critical * 100f) + "%";
        if (StatusEvaText != null) StatusEvaText.text = Mathf.Round(charStatus.GetCurrentStatus().Evasion * 100f) + "%";

        if (WeaponImage != null)
            WeaponImage.sprite = SpriteData.Instance.GetData("WP_" + currentCharacterId);

        if (WeaponDataText != null)
            WeaponDataText.text = TranslateTextDataManager.Instance.GetNonParamText("UI_TEXT_WP_" + currentCharacterId.ToUpper()) + "\nLV " + levelupData.Weapon.level;

        charData = PlayerCharacterRawDM.Instance.GetObject(currentCharacterId);
        // Assumes skillData and the skill level array each have at least as many entries as
        // SkillIcons, matched by index.
        for (int i = 0; i < SkillIcons.Length; i++)
        {
            SkillIcons[i].SetData(skillData[i], CharacterUpgradeDM.Instance.GetCharactgerSkillLevelIfnoByCurrentCharacterData(currentCharacterId)[i]);
        }

        if (IntroduceText != null)
            IntroduceText.text = charData.GetTranslatedIntroduce();
    }

    public void OpenForgeUI()
    {
        // The forge opens only when its state is UPGRADABLE or later in the enum order; otherwise
        // a translated toast explains it is needed.
        if (DungeonStructureManager.Instance.GetStructure("ds_forge").stateData.currentState >= StructureState.UPGRADABLE)
        {
            UIController.Instance.AddUI("forge");
            UI_ForgeManager.Instance.SelectCharacter(currentCharacterId);
        }
        else
        {
            ToastPopupManager.Instance.Show(TranslateTextDataManager.Instance.GetNonParamText("UI_TEXT_NEED_FORGE"));
        }
    }
}
