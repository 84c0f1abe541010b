/*
 * Singleton level-up result screen. SetupCharacter fills it for one character and returns itself
 * so Show can be chained. It loads the character's Spine skeleton, shows attack and HP for the
 * previous and current level, and shows a skill card when the next level carries a skill upgrade.
 * Show hides the menu bar and runs a short intro during which back navigation is blocked; Close
 * restores the menu bar and pops the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UI_CharacterLevelUp : Singleton<UI_CharacterLevelUp>
{
    public UI_CanvasCameraPair pair;

    public SkeletonGraphic skelGp;

    public TextMeshProUGUI LevelUpUIText;
    public TextMeshProUGUI NextLevelText;

    public TextMeshProUGUI AtkIncBeforeText;
    public TextMeshProUGUI AtkIncResultText;
    public TextMeshProUGUI HPIncBeforeText;
    public TextMeshProUGUI HPIncResultText;
    public TextMeshProUGUI SkillIncBeforeText;
    public TextMeshProUGUI SkillIncResultText;

    public Image CharacterImage;

    public GameObject CharacterLevelUIPanel;
    public GameObject StatusPanel;

    public UI_SkillIconListItem skillItem;
    public Image SkillImage;
    public TextMeshProUGUI SkillNameText;
    public TextMeshProUGUI SkillUpgradeInfoText;

    public Button LevelUpCheckButton;

    string currentCharacterId;
    CharacterRawData charData;
    SD_CharacterUpgradeInfo levelupData;
    SkillRawData currentLevelUpSkill;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
    }

    public UI_CharacterLevelUp SetupCharacter(string character_id)
    {
        currentCharacterId = character_id;
        charData = PlayerCharacterRawDM.Instance.GetObject(character_id);
        // levelupData.level is treated as the level just reached: at level 5 the before texts read
        // level 4 abilities and the result texts read level 5.
        levelupData = CharacterUpgradeDM.Instance.GetCharacterUpgradeData(character_id);

        NextLevelText.text = levelupData.level.ToString();

        // 캐릭터 스파인 로드
        SkeletonDataAsset data_asset = Resources.Load<SkeletonDataAsset>(character_id.ToLower() + "_SkeletonData");
        // The skeleton asset is loaded from Resources under the lowercased id plus
        // "_SkeletonData"; when it is missing, an error is logged and the graphic keeps whatever
        // skeleton it had.
        if (data_asset != null)
        {
            skelGp.skeletonDataAsset = data_asset;
            skelGp.Initialize(true);
        }
        else
        {
            Debug.LogError(character_id + "의 SpineAssetData가 없습니다.!");
        }

        AtkIncBeforeText.text = CharacterUpgradeDM.Instance.GetObject(charData.DataID).GetAbilityByLevel(levelupData.level - 1).Atk.ToString();
        AtkIncResultText.text = CharacterUpgradeDM.Instance.GetObject(charData.DataID).GetAbilityByLevel(levelupData.level).Atk.ToString();

        HPIncBeforeText.text = CharacterUpgradeDM.Instance.GetObject(charData.DataID).GetAbilityByLevel(levelupData.level - 1).HP.ToString();
        HPIncResultText.text = CharacterUpgradeDM.Instance.GetObject(charData.DataID).GetAbilityByLevel(levelupData.level).HP.ToString();
        
        // 스킬 강화정보가 있는 경우
        int skillGroup = 0; int skillLevel = 0;
        // The skill upgrade lookup is for level + 1 and fills skillGroup and skillLevel by ref; a
        // false result hides the skill card.
        if (CharacterUpgradeDM.Instance.GetSkillUpgradeInfo(levelupData.level + 1, ref skillGroup, ref skillLevel))
        {
            // 스킬 강화 뷰를 보여줌.
            skillItem.gameObject.SetActive(true);

            // Groups 1 to 3 pick the character's first, second or third skill id.
            switch(skillGroup)
            {
                case 1:
                    currentLevelUpSkill = SkillRawDataManager.Instance.GetObject(charData.Skill_1_ID);
                    break;
                case 2:
                    currentLevelUpSkill = SkillRawDataManager.Instance.GetObject(charData.Skill_2_ID);
                    break;
                case 3:
                    currentLevelUpSkill = SkillRawDataManager.Instance.GetObject(charData.Skill_3_ID);
                    break;
            }

            skillItem.SetData(currentLevelUpSkill, skillLevel);            
            
            SkillNameText.text = currentLevelUpSkill.SkillName;
        }
        else
        {
            skillItem.gameObject.SetActive(false);
        }

        return this;
    }

    public void Show()
    {
        UIController.Instance.HideMenuBar();
        StartCoroutine(ShowProgress());
    }

    public void Close()
    {
        UIController.Instance.ShowMenuBar();
        UIController.Instance.CloseUI();
    }

    IEnumerator ShowProgress()
    {
        UIController.Instance.AddUI(pair);
        LevelUpCheckButton.gameObject.SetActive(false);
        // Back navigation is blocked and the confirm button hidden for the 2-second intro, then
        // both are restored.
        pair.IsCannotBack = true;
        
        // DOText animates the text toward its current content over one second; the From tweens
        // fade the image in from transparent and slide it in from local x -200.
        LevelUpUIText.DOText(LevelUpUIText.text, 1f);
        CharacterImage.DOFade(0, 0.5f).From();
        CharacterImage.transform.DOLocalMoveX(-200f, 0.5f).From();

        yield return new WaitForSeconds(2f);
        LevelUpCheckButton.gameObject.SetActive(true);
        pair.IsCannotBack = false;
    }
}
