/*
 * Shows a dungeon structure's info and its build button. Setup stores the structure and has it
 * refresh its own state. It then looks up the structure's DungeonStructureData and fills in the
 * button and panels. Show pushes the canvas pair onto UIController. Setup must run before Show or
 * any click, since every other method reads targetStructure and structureData. A click either
 * unseals or builds/upgrades. While that runs, the dialog is hidden with back navigation blocked,
 * and a callback refreshes and reshows it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Guarantees the UI_CanvasCameraPair that Awake fetches with GetComponent.
/// </summary>
[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_DungeonStructureInfoDialog : Singleton<UI_DungeonStructureInfoDialog>
{
    public UI_CanvasCameraPair pair;

    public Image StructureImage;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI StructureNameText;
    public TextMeshProUGUI DescriptionText;
    
    public GameObject CostInfoPanel;
    public TextMeshProUGUI GoldText;
    public Button BuildButton;
    public TextMeshProUGUI BuildButtonText;

    public GameObject GoldCostInfo;

    public GameObject ArtifactPanel;
    public Image ArtifactImage;
    public TextMeshProUGUI ArtifactDescriptionText;

    public UI_ItemInfoItem BuildCostItemInfo;

    BaseDungeonStructure targetStructure;
    DungeonStructureData structureData;

    void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
    }

    public UI_DungeonStructureInfoDialog Setup(BaseDungeonStructure data)
    {
        targetStructure = data;
        // The structure refreshes its stateData before SetState and UpdateUI read it.
        data.CheckUnsealable();
        data.SetState();

        structureData = GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.GetObject(data.StructureId);
        SetState();
        UpdateUI();
        // Returns this so calls can chain, as in Setup(structure).Show().
        return this;
    }

    public UI_DungeonStructureInfoDialog Show()
    {
        UIController.Instance.AddUI(pair);
        return this;
    }

    /// <summary>
    /// Maps the state to button text, colour and interactivity. SEALED and UPGRADE_MAX give a grey,
    /// disabled button; the other listed states give a white, enabled one. Any state not listed
    /// leaves the button as it was.
    /// </summary>
    public void SetState()
    {
        switch (targetStructure.stateData.currentState)
        {
            case StructureState.SEALED:
                BuildButtonText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_SEALED");
                BuildButtonText.color = Color.gray;
                BuildButton.interactable = false;
                break;
            case StructureState.UNSEALABLE:
                BuildButtonText.color = Color.white;
                // A zero first gold cost means OnButtonClick goes straight from unsealing into
                // building, so the label offers unseal-and-build.
                if(structureData.GoldCostArr[0] == 0)
                {
                    BuildButtonText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_UNSEAL_AND_BUILD");
                }
                else
                {
                    BuildButtonText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_UNSEAL");
                }
                BuildButton.interactable = true;
                break;
            case StructureState.BUILDABLE:
                BuildButtonText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_BUILDABLE");
                BuildButtonText.color = Color.white;
                BuildButton.interactable = true;
                break;
            case StructureState.UPGRADABLE:
                BuildButtonText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_UPGRADABLE");
                BuildButtonText.color = Color.white;
                BuildButton.interactable = true;
                break;
            case StructureState.UPGRADE_MAX:
                BuildButtonText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_BUILD_FINISH");
                BuildButtonText.color = Color.gray;
                BuildButton.interactable = false;
                break;
        }
    }

    public void UpdateUI()
    {
        // Relies on the enum order: every state whose value is at most UNSEALABLE gets the sealed
        // thumbnail, name and description.
        if(targetStructure.stateData.currentState <= StructureState.UNSEALABLE)
        {
            StructureImage.sprite = Singleton<SpriteData>.Instance.GetData("thumbnail_sealed");
            StructureNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TXT_NAME_SEALED_STRUCTURE");
            if (structureData.UpgradeSteps > 1 && targetStructure.stateData.Level > 0)
            {
                // Appended with no separator. For example, Level 2 on a multi-step structure adds
                // "Level 2" directly after the name.
                StructureNameText.text += "Level " + targetStructure.stateData.Level;
            }
            DescriptionText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TXT_DESC_SEALED_STRUCTURE");
        }
        else
        {
            string levelName = "1";
            // The thumbnail shows the next level while the structure is below level 3 and not
            // maxed; otherwise it shows UpgradeSteps. For example, Level 0 gives
            // "thumbnail_<id>_1", and Level 3 gives "thumbnail_<id>_" followed by UpgradeSteps.
            if (targetStructure.stateData.currentState != StructureState.UPGRADE_MAX && targetStructure.stateData.Level < 3)
            {
                levelName = (targetStructure.stateData.Level + 1).ToString();
            }
            else
            {
                levelName = structureData.UpgradeSteps.ToString();
            }
            StructureImage.sprite = Singleton<SpriteData>.Instance.GetData("thumbnail_" + targetStructure.StructureId + "_" + levelName);
            StructureNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(structureData.StructureNameTextId);
            if (structureData.UpgradeSteps > 1 && targetStructure.stateData.Level > 0)
            {
                StructureNameText.text += "Level " + targetStructure.stateData.Level;
            }

            DescriptionText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(structureData.StructureDescTextId);
        }

        if(targetStructure.stateData.currentState <= StructureState.UNSEALABLE)
        {
            ArtifactPanel.SetActive(false);
            CostInfoPanel.SetActive(true);
            GoldCostInfo.SetActive(false);
            BuildCostItemInfo.gameObject.SetActive(true);
            
            // The unseal cost is one UnlockItemId, shown under that item's translated name.
            BuildCostItemInfo.SetItemData(structureData.UnlockItemId, 1);
            BuildCostItemInfo.UseCustomName = true;
            BuildCostItemInfo.SetCustomName(GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(structureData.UnlockItemId).GetTranslatedItemName());
        }
        else
        {
            BuildCostItemInfo.gameObject.SetActive(false);
            if (targetStructure.stateData.currentState!=StructureState.UPGRADE_MAX && targetStructure.stateData.Level < 3)
            {
                GoldCostInfo.SetActive(true);
                // The gold cost is indexed by the current level. Level 0 shows GoldCostArr[0] and
                // Level 2 shows GoldCostArr[2], so the array needs an entry for each level below
                // 3.
                GoldText.text = structureData.GoldCostArr[targetStructure.stateData.Level].ToString();
                ArtifactPanel.SetActive(false);
                CostInfoPanel.SetActive(true);
            }
            else
            {
                // At max level the gold cost is hidden, but the cost panel itself stays active.
                GoldCostInfo.SetActive(false);

                ArtifactPanel.SetActive(false);
                CostInfoPanel.SetActive(true);
            }
        }
    }

    public void OnButtonClick()
    {
        if (targetStructure.stateData.currentState == StructureState.UNSEALABLE)
        {
            // IsCannotBack is set before hiding and stays set until the unseal or build callback
            // clears it and reshows the dialog.
            pair.IsCannotBack = true;
            pair.Hide();
            if (structureData.GoldCostArr[0] == 0)
            {
                // With a zero first cost, the unseal callback is StartBuild, which moves straight
                // into building without reshowing.
                targetStructure.Unseal(StartBuild);
            }
            else
            {
                // Otherwise the dialog refreshes to the new state and reappears once unsealing
                // finishes.
                targetStructure.Unseal(delegate
                {
                    UpdateUI();
                    SetState();
                    pair.IsCannotBack = false;
                    pair.Show();
                },true);
            }
        }
        else
        {
            StartBuild();
        }
    }

    void StartBuild()
    {
        // When StructureBuilable returns false, nothing is hidden or requested.
        if (GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.StructureBuilable(targetStructure))
        {
            pair.IsCannotBack = true;
            pair.Hide();
            GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.RequestStructureBuild(targetStructure, OnClickEventEnd);
        }
    }

    void OnClickEventEnd()
    {
        UpdateUI();
        SetState();
        pair.IsCannotBack = false;
        pair.Show();

        // Level 1 after a build marks the first construction. It reuses the thumbnail that
        // UpdateUI just set above, so UpdateUI must run first.
        if (targetStructure.stateData.Level == 1)
        {
            UI_ContentsUnlockDialog.Instance.Setup(StructureImage.sprite, "UI_TEXT_STRUCTURE_CONSTRUCTED", structureData.StructureNameTextId, structureData.StructureIntroduceTextId).Show();
        }
    }
}
