/*
 * Shows one puzzle skill in either of two modes. In UPGRADE mode it shows the level and gold cost
 * and, after a confirmation dialog, spends gold and raises the stored level up to 3. In CHOOSE
 * mode it offers the skill once it has a level above 0 and reports the id through OnChoose.
 * SetSkillInfo loads the skill's raw data and icon, then UpdateUI re-reads the level from player
 * data and shows or hides the lock panel based on the library structure's level. UpdateUI runs
 * again on enable and after an upgrade, so the display follows changes made elsewhere.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_SkillItem
    : BasePopupableListItem
{
    public enum State
    {
        DISABLE = 0,
        READY,
        ACTIVE,
        CANNOT_UPGRADE,
        MAX_LEVEL,
    }
    
    public enum UseType
    {
        UPGRADE,
        CHOOSE
    }

    public UseType InfoButtonUseFor;
    public bool UseSelectable;

    /// <summary>
    /// Set in the inspector for CHOOSE items, which load it in Start; otherwise it is overwritten
    /// by SetSkillInfo.
    /// </summary>
    [SerializeField] private int SkillId;

    //<버튼 배경, 스킬 아이템 Locked 배경, 스킬 Icon Image, 갱신해 주어야 하는 곳, Transition 중, 최고 레벨 체크>
    //<LV1, LV2, LV3, LV3(MAX)>
    public int SkillLevel;

    public Image SkillIconImage;
    public TextMeshProUGUI SkillLevelText;
    public TextMeshProUGUI SkillNameText;
    public TextMeshProUGUI SkillDescText;
    public Image LockImage;
    public TextMeshProUGUI UnlockLevelText;
    /// <summary>
    /// Minimum level of the ds_library structure; below it the lock panel covers the item and shows
    /// this number.
    /// </summary>
    public int RequireStructureLevel;
    public GameObject LockPanel;
    public TextMeshProUGUI RequirementStructureText;
    public TextMeshProUGUI CostText;
    public Button CostButton;
    public TextMeshProUGUI MaxLevelText;

    public bool Selected;
    public Action<int> OnChoose;

    private SkillRawData skillData;

    /// <summary>
    /// Only CHOOSE items set themselves up here; UPGRADE items stay empty until SetSkillInfo is
    /// called from outside.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (InfoButtonUseFor == UseType.CHOOSE)
        {
            Initialize();
            SetSkillInfo(SkillId);
        }
    }

    /// <summary>
    /// Refreshes level, cost and lock state each time the item is shown again, but only once
    /// Initialize has run.
    /// </summary>
    private void OnEnable()
    {
        if (Initialized)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Guards against running the base initialization twice.
    /// </summary>
    protected override void Initialize()
    {
        if (Initialized)
        {
            return;
        }
        base.Initialize();
    }

    public void SetSkillInfo(int skill_id)
    {
        SkillId = skill_id;
        selectable.interactable = UseSelectable;
        if (!UseSelectable)
        {
            selectable.transition = Selectable.Transition.None;
        }
        skillData = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(SkillId.ToString());
        SkillIconImage.sprite = Singleton<SpriteData>.Instance.GetSkillIcon(skillData.SkillIconResName);
        if (SkillNameText != null)
        {
            SkillNameText.text = skillData.SkillName;
        }

        // UpdateUI has to run before the description is built, because it loads SkillLevel, which
        // GetDescriptionText uses to pick the per-level text.
        UpdateUI();
        if (SkillDescText != null)
        {
            SkillDescText.text = GetDescriptionText();
        }

        LockImage.enabled = false;
        UnlockLevelText.enabled = false;
    }

    public void SetItemState(State state)
    {
    }

    public void UpdateUI()
    {
        if (GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.GetStructure("ds_library")
            .stateData.Level >= RequireStructureLevel)
        {
            LockPanel.SetActive(false);
        }
        else
        {
            LockPanel.SetActive(true);
            RequirementStructureText.GetComponent<TranslateUITextMeshPro>().textData.UpdateParam($"{RequireStructureLevel}");
            RequirementStructureText.GetComponent<TranslateUITextMeshPro>().Refresh();
        }
        // Levels run from 0 to 3; CHOOSE mode treats 0 as not yet researched, and UPGRADE mode
        // shows 3 as MAX LV.
        SkillLevel = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetPuzzleSkillLevel(SkillId);
        if (InfoButtonUseFor == UseType.UPGRADE)
        {
            if (SkillLevel < 3)
            {
                SkillLevelText.text = "LEVEL " + SkillLevel;
                MaxLevelText.gameObject.SetActive(false);
                CostText.gameObject.SetActive(true);
                // The cost table is indexed by the current level, so at level 1 it shows entry 1,
                // the price of reaching level 2; n0 adds group separators and drops decimals, e.g.
                // 12500 becomes 12,500 in an English culture.
                CostText.text = string.Format("{0:n0}", GameDatabase<SkillRawData, SkillRawDataManager>.Instance.PuzzleSkillCostByLevel[SkillLevel]);
            }
            else
            {
                SkillLevelText.text = "MAX LV";
                CostButton.interactable = false;
                CostText.gameObject.SetActive(false);
                MaxLevelText.gameObject.SetActive(true);
            }
        }else if (InfoButtonUseFor == UseType.CHOOSE)
        {
            CostText.gameObject.SetActive(false);
            MaxLevelText.gameObject.SetActive(true);
            // A level above 0 is needed to choose; a skill that is already chosen stays visible
            // but its button is disabled.
            if (SkillLevel > 0)
            {
                if (Singleton<GameParameter>.Instance.IsChoosenPuzzleSkill(SkillId))
                {
                    CostButton.interactable = false;
                    MaxLevelText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_CHOOSEN");
                }
                else
                {
                    CostButton.interactable = true;
                    MaxLevelText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_CHOOSE");
                }
            }
            else
            {
                CostButton.interactable = false;
                MaxLevelText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_RESEARCH_NEEDS");
            }
        }
    }

    public void Upgrade()
    {
        // Gold is checked before the dialog opens, and the confirm callback reads the cost again
        // using SkillLevel at the moment of the click.
        if (SkillLevel < 3)
        {
            if (!Singleton<DataController>.Instance.assets.IsEnough(AssetType.GOLD,
                GameDatabase<SkillRawData, SkillRawDataManager>.Instance.PuzzleSkillCostByLevel[SkillLevel]))
            {
                Singleton<ToastPopupManager>.Instance.NotEnoughToasts(AssetType.GOLD);
                return;
            }
            Singleton<UI_ModalDialog>.Instance.SetupDialog( GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TITLE_SKILL_MANAGER"),GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText("UI_TEXT_SKILL_UPGRADE_CONFIRM",GetTitleText()), UI_ModalDialog.ModalDialogType.YES_NO)
                .OnPositiveClick(() =>
                {
                    
                    Singleton<DataController>.Instance.assets.Consume(AssetType.GOLD,
                        GameDatabase<SkillRawData, SkillRawDataManager>.Instance.PuzzleSkillCostByLevel[SkillLevel]);
                    // Incremented before UpdatePuzzleSkillLevel and the event dialog so both
                    // receive the new level, e.g. 1 becomes 2.
                    SkillLevel++;
                    GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.UpdatePuzzleSkillLevel(SkillId, SkillLevel);
                    Singleton<UI_SkillUpgradeEventDialog>.Instance.SetUp(SkillIconImage.sprite, SkillLevel,
                        GetTitleText(), GetDescriptionText()).Show();
                    UpdateUI();
                }).ShowDialog();
        }
    }

    public void Choose()
    {
        if (SkillLevel > 0)
        {
            if (OnChoose != null)
                OnChoose.Invoke(SkillId);
        }
    }

    /// <summary>
    /// Level 0 uses the base text id; other levels append a suffix, e.g. level 2 reads the base id
    /// followed by _LV_2.
    /// </summary>
    public override string GetDescriptionText()
    {
        if (SkillLevel == 0)
        {
            return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(skillData.SkillDescriptionTextID);
        }
        return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(skillData.SkillDescriptionTextID + "_LV_" + SkillLevel);
    }
    
    public override string GetTitleText()
    {
        return skillData.SkillName;
    }

    /// <summary>
    /// Routes the single info button to Upgrade or Choose according to InfoButtonUseFor.
    /// </summary>
    public void OnInfoButtonClick()
    {
        switch (InfoButtonUseFor)
        {
            case UseType.UPGRADE:
                Upgrade();
                break;
            case UseType.CHOOSE:
                Choose();
                break;
        }
    }
}
