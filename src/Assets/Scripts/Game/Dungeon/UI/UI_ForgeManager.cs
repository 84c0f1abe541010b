/*
 * Runs the forge screen, where a selected character's weapon is upgraded and its sockets are
 * recoloured. The selector's event sets currentCharacter and refreshes the view. The view reads
 * the upgrade state and weapon table to show level, attack bonus, extra stats, sockets and the
 * next cost. An upgrade must pass a forge-level cap and cost checks. It then consumes gold and
 * materials, raises the weapon level, plays the blacksmith animation, and shows a dialog whose
 * closing refreshes the view. Opening and closing the pair move the lobby camera to and from the
 * forge, as the dark portal screen does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Stores;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_ForgeManager : Singleton<UI_ForgeManager>
{
    [SerializeField]
    public UI_CanvasCameraPair pair;
    public Transform ForgeTransform;
    public UI_CharacterSelectManager selector;

    [Header("UI Elements")]
    public Image WeaponImage;
    public Image CharacterPortraitImage;
    public TextMeshProUGUI WeaponNameText;
    public TextMeshProUGUI WeaponLevelText;
    public TextMeshProUGUI WeaponAtkText;
    public TextMeshProUGUI AddStatusType_1_Text;
    public TextMeshProUGUI AddStatusValue_1_Text;
    public TextMeshProUGUI AddStatusType_2_Text;
    public TextMeshProUGUI AddStatusValue_2_Text;
    public Button UpgradeButton;
    public TextMeshProUGUI UpgradeCostText;
    /// <summary>
    /// Slots for up to two material requirements. The code indexes 0 and 1 directly, so the array
    /// needs at least two entries.
    /// </summary>
    public UI_ItemInfoItem[] UpgradeRequirements;
    /// <summary>
    /// Array order is the socket index used against the saved socket arrays and SetSocketColor.
    /// </summary>
    public UI_WeaponSocket[] Sockets;
    
    [Header("BlackSmith")]
    public SkeletonBlackSmith blacksmith;
    /// <summary>
    /// Hidden while the blacksmith animation plays.
    /// </summary>
    public GameObject[] HidableObjects;

    /// <summary>
    /// UpdateUI returns early while this is null.
    /// </summary>
    UI_CharacterSelectItem currentCharacter;

    /// <summary>
    /// Camera zoom while the screen is open; the reinforce animation zooms to this value minus 0.2,
    /// for example -3.2.
    /// </summary>
    public float OnAddZoomLevel = -3f;
    void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnAdded += OnPairAdded;
        pair.OnCloseEvent += OnPairClose;

        selector.OnCharacterSelect += OnCharacterSelect;

        // Each socket reports block changes back here so they can be saved.
        for (int i = 0; i < Sockets.Length; ++i)
        {
            Sockets[i].OnSocketBlockChanged += OnSocketBlockChanged;
        }
    }

    /// <summary>
    /// Finds the changed socket's array index by reference and stores its new block for the current
    /// character under that index.
    /// </summary>
    void OnSocketBlockChanged(UI_WeaponSocket socket, int block_id)
    {
        for (int i = 0; i < Sockets.Length; ++i)
        {
            if (Sockets[i] == socket)
            {
                GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.SetSocketColor(currentCharacter.CharacterId, i, block_id);
                break;
            }
        }
    }

    void OnCharacterSelect(UI_CharacterSelectItem item)
    {
        currentCharacter = item;
        UpdateUI();
    }

    void OnPairAdded()
    {
        Singleton<UI_MainMenuController>.Instance.Hide();
        Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(false);
        Singleton<LobbyManager>.Instance.SetMainCameraPosition(ForgeTransform);
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel, .5f);
        Singleton<DungeonNPCManager>.Instance.HideAllPets();
        UpdateUI();
    }
    void OnPairClose()
    {
        Singleton<UI_MainMenuController>.Instance.Show();
        Singleton<LobbyManager>.Instance.ResetCameraTarget();
        Singleton<LobbyManager>.Instance.ResetZoom(null);
        Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(true);
        Singleton<DungeonNPCManager>.Instance.ShowAllPets();
    }

    void UpdateUI() {
        if (currentCharacter == null)
        {
            return;
        }

        // The upgrade state and table entry are fetched fresh on every refresh.
        SD_CharacterUpgradeInfo info = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(currentCharacter.CharacterId);

        // Asset keys are built from the character ID. An ID of "abc" loads sprite "WP_abc",
        // portrait "Portrait_abc" and text "UI_TEXT_WP_ABC".
        WeaponImage.sprite = Singleton<SpriteData>.Instance.GetData("WP_" + currentCharacter.CharacterId);
        WeaponNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_WP_" + currentCharacter.CharacterId.ToUpper());
        CharacterPortraitImage.sprite = Singleton<SpriteData>.Instance.GetData("Portrait_" + currentCharacter.CharacterId);

        CharacterWeaponUpgradeData upgradeData = GameDatabase<CharacterWeaponUpgradeData, CharacterWeaponUpgradeTable>.Instance.GetObject(currentCharacter.CharacterId);

        // The table entry at the current weapon level supplies the attack bonus and extra stats
        // shown.
        WeaponLevelText.text = info.Weapon.level.ToString();
        WeaponAtkText.text = "+" + upgradeData.GetUpgradeItemByLevel(info.Weapon.level).AtkPercent + "%";
        AddStatusType_1_Text.text = upgradeData.GetUpgradeItemByLevel(info.Weapon.level).AddStatus1.ToString();
        AddStatusValue_1_Text.text = upgradeData.GetUpgradeItemByLevel(info.Weapon.level).AddStatus1_Value.ToString();
        AddStatusType_2_Text.text = upgradeData.GetUpgradeItemByLevel(info.Weapon.level).AddStatus2.ToString();
        AddStatusValue_2_Text.text = upgradeData.GetUpgradeItemByLevel(info.Weapon.level).AddStatus2_Value.ToString();
        // Saved socket level and block arrays are read by socket index, so they must be at least
        // as long as Sockets.
        for (int i = 0; i < Sockets.Length; ++i)
        {
            Sockets[i].SetTargetBlockLevel(info.Weapon.socketLevels[i]);
            Sockets[i].SetBlock(info.Weapon.socketBlocks[i]);
            // A socket unlocks once the weapon level reaches its UnlockLevel. For example, an
            // unlock level of 5 opens at weapon level 5 but not at 4.
            if (Sockets[i].UnlockLevel <= info.Weapon.level)
            {
                Sockets[i].Unlock();
            }
            else
            {
                Sockets[i].Lock();
            }
        }

        // At the maximum level, the upgrade button is disabled, the cost shows MAX, and both
        // requirement slots are hidden.
        if (info.Weapon.level >= SD_CharacterWeaponState.MaxUpgradeLevel)
        {
            UpgradeButton.interactable = false;
            UpgradeCostText.text = "MAX";
            if (UpgradeRequirements != null)
            {
                UpgradeRequirements[0].gameObject.SetActive(false);
                UpgradeRequirements[1].gameObject.SetActive(false);
            }
        }
        else
        {
            var upgradeItemData = GetUpgradeData();
            if (upgradeItemData != null)
            {
                UpgradeButton.interactable = true;
                // The n0 format adds group separators and no decimals; for example, 12500 shows as
                // 12,500 in an English culture.
                UpgradeCostText.text = string.Format("{0:n0}", upgradeItemData.GoldCost);

                // Both slots are hidden first and shown again only for the materials this level
                // needs.
                UpgradeRequirements[0].gameObject.SetActive(false);
                UpgradeRequirements[1].gameObject.SetActive(false);

                if (upgradeItemData.ItemId_1 != string.Empty)
                {
                    var inv_item_1 = Singleton<ItemInventory>.Instance.FindItemData(upgradeItemData.ItemId_1);
                    UpgradeRequirements[0].gameObject.SetActive(true);
                    UpgradeRequirements[0].SetItemData(upgradeItemData.ItemId_1, upgradeItemData.ItemId_1_count);
                    // Shows owned over required, for example 3/5; an item missing from the
                    // inventory shows 0/5.
                    UpgradeRequirements[0].SetItemCountText(((inv_item_1 != null) ? inv_item_1.Count : 0) + "/" + upgradeItemData.ItemId_1_count);
                }
                if (upgradeItemData.ItemId_2 != string.Empty)
                {
                    var inv_item_2 = Singleton<ItemInventory>.Instance.FindItemData(upgradeItemData.ItemId_2);
                    UpgradeRequirements[1].gameObject.SetActive(true);
                    UpgradeRequirements[1].SetItemData(upgradeItemData.ItemId_2, upgradeItemData.ItemId_2_count);
                    UpgradeRequirements[1].SetItemCountText(((inv_item_2 != null) ? inv_item_2.Count : 0) + "/" + upgradeItemData.ItemId_2_count);
                }
            }
            else
            {
                Debug.Log("업그레이드 정보가 없음!");
            }
        }
    }

    /// <summary>
    /// Returns the table entry for the current weapon level, which also holds the cost of the next
    /// upgrade, or null when there is none.
    /// </summary>
    CharacterWeaponUpgradeItem GetUpgradeData() {
        SD_CharacterUpgradeInfo info = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(currentCharacter.CharacterId);

        CharacterWeaponUpgradeData upgradeData = GameDatabase<CharacterWeaponUpgradeData, CharacterWeaponUpgradeTable>.Instance.GetObject(currentCharacter.CharacterId);

        var item = upgradeData.GetUpgradeItemByLevel(info.Weapon.level);
        if (item != null)
        {
            return item;
        }

        return null;
    }

    public void OnUpgradeButtonClick()
    {
        SD_CharacterUpgradeInfo info = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(currentCharacter.CharacterId);

        if (info.Weapon.level < SD_CharacterWeaponState.MaxUpgradeLevel)
        {
            // The forge structure's level caps which weapon levels can still be upgraded. Level 1
            // allows up to 7, level 2 up to 14 and level 3 up to 20; any other forge level blocks
            // all upgrades. For example, forge level 2 with weapon level 15 shows the toast.
            if ((GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.GetStructure("ds_forge").stateData.Level == 1 && info.Weapon.level <= 7)
                || (GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.GetStructure("ds_forge").stateData.Level == 2 && info.Weapon.level <= 14)
                || (GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.GetStructure("ds_forge").stateData.Level == 3 && info.Weapon.level <= 20))
            {
                var item = GetUpgradeData();

                bool consume = true;

                // Gold is checked first, then the first material, then the second. Only the first
                // shortfall gets a dialog, and nothing is consumed unless all checks pass.
                if (!Singleton<DataController>.Instance.assets.IsEnough(AssetType.GOLD, item.GoldCost))
                {
                    Singleton<UI_ModalDialog>.Instance.SetupDialog("무기 레벨업", "골드가 부족합니다.", UI_ModalDialog.ModalDialogType.CLOSE_ONLY)
                        .ShowDialog();
                    consume = false;
                }
                else if (item.ItemId_1 != string.Empty && !Singleton<ItemInventory>.Instance.IsItemEnough(item.ItemId_1, item.ItemId_1_count))
                {
                    Singleton<UI_ModalDialog>.Instance.SetupDialog("무기 레벨업", "재료[" + GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(item.ItemId_1).GetTranslatedItemName() + "]가 부족합니다.", UI_ModalDialog.ModalDialogType.CLOSE_ONLY)
                        .ShowDialog();
                    consume = false;
                }
                else if (item.ItemId_2 != string.Empty && !Singleton<ItemInventory>.Instance.IsItemEnough(item.ItemId_2, item.ItemId_2_count))
                {
                    Singleton<UI_ModalDialog>.Instance.SetupDialog("무기 레벨업", "재료[" + GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(item.ItemId_2).GetTranslatedItemName() + "]가 부족합니다.", UI_ModalDialog.ModalDialogType.CLOSE_ONLY)
                        .ShowDialog();
                    consume = false;
                }

                // Once past every check, gold and any listed materials are consumed, and then the
                // weapon gains one level.
                if (consume)
                {
                    Singleton<AudioManager>.Instance.PlaySFX(SFX.UI_BUTTON_CLICK_POSITIVE);
                    Singleton<DataController>.Instance.assets.Consume(AssetType.GOLD, item.GoldCost);
                    if (item.ItemId_1 != string.Empty)
                    {
                        Singleton<ItemInventory>.Instance.ReduceItem(item.ItemId_1, item.ItemId_1_count);
                    }
                    if (item.ItemId_2 != string.Empty)
                    {
                        Singleton<ItemInventory>.Instance.ReduceItem(item.ItemId_2, item.ItemId_2_count);
                    }

                    //level up

                    GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.WeaponLevelUp(currentCharacter.CharacterId, 1);

                    // The dialog is built after the animation ends and reads info.Weapon.level at
                    // that point, after WeaponLevelUp has run. Closing the dialog calls
                    // CheckBlockSocket, which refreshes the view.
                    StartCoroutine(ieReinforceEvent(() =>
                    {
                        Singleton<UI_ModalDialog>.Instance.SetupDialog("무기 레벨업", info.Weapon.level + "레벨로 업그레이드 되었습니다.",
                            UI_ModalDialog.ModalDialogType.CLOSE_ONLY)
                        .OnNegativeClick(CheckBlockSocket)
                        .ShowDialog();
                    }));

                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySFX(SFX.UI_BUTTON_CLICK_NEGATIVE);
                }
            }
            else
            {
                Singleton<ToastPopupManager>.Instance.Show("더 제련하려면 대장간을 업그레이드 해야 합니다.");
            }
        }
        else
        {
            Singleton<ToastPopupManager>.Instance.Show("최대 레벨입니다.");
        }
    }

    /// <summary>
    /// Blocks back navigation and hides the main UI, menu bar and HidableObjects while the
    /// blacksmith plays, polling each frame for its callback, with no skip. Everything is restored
    /// before OnComplete runs.
    /// </summary>
    IEnumerator ieReinforceEvent(System.Action OnComplete)
    {
        bool eventPlaying = true;
        pair.IsCannotBack = true;
        Singleton<UIController>.Instance.HideMainUI();
        Singleton<UIController>.Instance.HideMenuBar();
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel - 0.2f, 3f);

        foreach (var x in HidableObjects)
        {
            x.SetActive(false);
        }

        blacksmith.Reinforce(() =>
        {
            eventPlaying = false;
        });
        
        while (eventPlaying)
        {
            yield return null;
        }
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel, .5f);

        foreach (var x in HidableObjects)
        {
            x.SetActive(true);
        }

        Singleton<UIController>.Instance.ShowMainUI();
        Singleton<UIController>.Instance.ShowMenuBar();
        pair.IsCannotBack = false;

        if (OnComplete != null)
        {
            OnComplete();
        }
    }

    void CheckBlockSocket()
    {
        UpdateUI();
    }

    public void OnChangeSocketColors()
    {
        Singleton<UI_ModalDialog>.Instance.SetupDialog("대장간", "모든 소켓의 블록이 제거되고 색상이 변경됩니다. 계속하시겠습니까?", UI_ModalDialog.ModalDialogType.YES_NO)
            .OnPositiveClick(ProgressChangeSocket)
            .ShowDialog();
    }

    /// <summary>
    /// Clears the blocks of sockets 0, 1 and 2 before the colours change, then animates the
    /// sockets; only these three indexes are cleared.
    /// </summary>
    void ProgressChangeSocket()
    {
        GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.SetSocketColor(currentCharacter.CharacterId, 0, 0);
        GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.SetSocketColor(currentCharacter.CharacterId, 1, 0);
        GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.SetSocketColor(currentCharacter.CharacterId, 2, 0);

        GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.ChangeWeaponSocketColor(currentCharacter.CharacterId);
        StartCoroutine(ieSocketChangeEvent());
    }

    IEnumerator ieSocketChangeEvent()
    {
        // Reads the new socket state, then after a quarter second updates and punches each socket
        // in turn, 0.3 s apart.
        SD_CharacterUpgradeInfo info = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(currentCharacter.CharacterId);
        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < Sockets.Length; ++i)
        {
            Sockets[i].SetTargetBlockLevel(info.Weapon.socketLevels[i]);
            Sockets[i].SetBlock(info.Weapon.socketBlocks[i]);
            // DOComplete first finishes any running tween on the transform, so each new punch
            // starts from the resting rotation and scale.
            Sockets[i].MonsterBlockBGImage.transform.DOComplete();
            Sockets[i].MonsterBlockBGImage.transform.DOPunchRotation(new Vector3(0, 0, 30), .5f, 7, 1f);
            Sockets[i].MonsterBlockBGImage.transform.DOPunchScale(Vector3.one, .5f, 5, 1f);
            // Pitch rises per socket: 1.0, 1.2 and 1.4 for the first three.
            Singleton<AudioManager>.Instance.PlaySFX(SFX.SOCKET_CHANGE, 1 + (0.2f * i));
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Forwards to the selector; currentCharacter changes only through the OnCharacterSelect
    /// handler subscribed in Awake.
    /// </summary>
    public void SelectCharacter(string chrarcter_id)
    {
        selector.SetCharacter(chrarcter_id);
    }
}
