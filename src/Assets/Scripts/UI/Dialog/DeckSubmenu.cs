/*
 * Shows one block monster as a selectable slot. Setup combines the static BlockMonsterData with
 * the player's SD_MonsterInfo to fill the grade dots, colour, name, level, attack, portrait, piece
 * gauge and socket text, and grays out monsters whose info is not enabled. Both objects are kept
 * so that Refresh and the OnUpdated handler can rebuild the slot later; the handler only does so
 * when the update carries this slot's monster_id. Selecting the slot either punches its scale and
 * opens the shared monster submenu or opens the info dialog, depending on UseForSubmenu.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BlockUIItem : ISlotItem
{
    public enum ItemState
    {
        NONE,
        USING,
        EMPTY
    }

    public enum ShowType
    {
        CHARACTER_FULL, CHARACTER_SIMPLE
    }


    /// <summary>
    /// Empty sets this to EMPTY; the submenu's second flag is only true while the slot is NONE.
    /// </summary>
    public ItemState itemState;
    public ShowType showType;

    public Image BMGradeImage;

    private BlockMonsterData monsterData;
    private SD_MonsterInfo savedInfo;
        
    /// <summary>
    /// Selection opens nothing unless this is true; BlockMonsterListView sets it false when listing
    /// monsters for block choice.
    /// </summary>
    public bool UsePopupMenu = true;
    public bool UseForSubmenu = true;

    public UI_GageBar BMPieceGageBar;

    public TMPro.TextMeshProUGUI BMLevelText;
    public TMPro.TextMeshProUGUI BMNameText;
    public TMPro.TextMeshProUGUI BMPieceCountText;
    public TMPro.TextMeshProUGUI SocketDescriptionText;
    public TMPro.TextMeshProUGUI AtkText;
    public UI_DotNumber DotNumber;

    public bool UseSocketDescription;

    void Start()
    {
        Singleton<BlockMonsterListDM>.Instance.OnUpdated += OnSDUpdated; // instance : SD_MonsterInfo

        if(BMPieceGageBar != null)
            BMPieceGageBar.ShowText = true;
    }

    private void OnDestroy()
    {
        // The null check skips unsubscribing when the singleton is no longer available.
        if (Singleton<BlockMonsterListDM>.Instance != null)
            Singleton<BlockMonsterListDM>.Instance.OnUpdated -= OnSDUpdated; // instance : SD_MonsterInfo
    }

    private void OnSDUpdated(SD_MonsterInfo data)
    {
        // Updates for other monsters are ignored; a match rebuilds the slot with the fresh info
        // and the stored static data.
        if (data.monster_id == savedInfo.monster_id)
        {
            Setup(monsterData, data);
        }
    }

    public void Setup(BlockMonsterData _data, SD_MonsterInfo sd_data)
    {
        monsterData = _data;
        savedInfo = sd_data;

        DotNumber.Number = monsterData.grade;

        // The colour table is indexed by the raw grade, whereas the attack coefficient table below
        // uses grade - 1.
        BMGradeImage.color = Prefixes.LevelColors[monsterData.grade];

        if(BMNameText != null )
            BMNameText.text = monsterData.GetTranslatedNameText();
        if (BMLevelText != null)
            BMLevelText.text = "LV " + sd_data.level;
        // Grade and level are both 1-based here. For grade 3 at level 5 the code reads
        // AttackCoeffients[2].Coefiient[4], so a power of 1000 with a coefficient of 1.25 shows
        // ATK 1250 after rounding.
        if (AtkText != null)
            AtkText.text = "ATK " + Mathf.RoundToInt((GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().ArcanaPower) * // 플레이어 전투력
                GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.AttackCoeffients[_data.grade - 1].Coefiient[sd_data.level - 1]).ToString() ;

        Sprite sprite = null;

        // Full art is loaded from Resources by data ID, and the simple portrait comes from the
        // sprite table; if either lookup fails, a fixed fallback image is used.
        if (showType == ShowType.CHARACTER_FULL)
        {
            sprite = Resources.Load<Sprite>("MonsterImage/MI_" + monsterData.DataID);
        }
        else if(showType == ShowType.CHARACTER_SIMPLE)
        {
            sprite = Singleton<SpriteData>.Instance.GetData(monsterData.portraitImageName);
        }

        if (sprite != null)
        {
            SlotItemImage.sprite = sprite;
        }
        else
        {
            SlotItemImage.sprite = Resources.Load<Sprite>("MonsterImage/MI_700");
        }

        // Monsters whose info is not enabled are tinted gray on both the portrait and the slot
        // background, and their level text and gauge are hidden.
        SlotItemImage.color = (savedInfo.IsEnable()) ? Color.white : Color.gray;

        GetComponent<Image>().color = (savedInfo.IsEnable()) ? Color.white : Color.gray;

        if (BMLevelText)
        {
            BMLevelText.gameObject.SetActive(savedInfo.IsEnable());
        }

        if (BMPieceGageBar)
        {
            BMPieceGageBar.gameObject.SetActive(savedInfo.IsEnable());

            // At or above the max level the gauge is pinned full. Otherwise it shows the pieces
            // owned against the piece requirement for this grade and level, for example 3 of 10.
            if (savedInfo.level >= BlockMonsterData.MAX_LEVEL)
            {
                BMPieceGageBar.gageBarType = UI_GageBar.GageBarType.CUSTOM;
                BMPieceGageBar.SetData(1.0f, 1.0f, "Lv " + sd_data.level);
            }

            else
            {
                BMPieceGageBar.gageBarType = UI_GageBar.GageBarType.CUSTOM;
                BMPieceGageBar.SetData(savedInfo.count, GameDatabase<BlockMonsterUpgradeData, BlockMonsterUpgradeTable>.Instance.GetPieceRequireCount(_data.grade, savedInfo.level), "Lv " + sd_data.level);
            }
        }

        if (UseSocketDescription && SocketDescriptionText != null)
        {
            BlockMonsterSocketData socketData = GameDatabase<BlockMonsterSocketData, BlockMonsterSocketDataTable>.Instance.GetObject(monsterData.socketAbilityID);
            // The socket value is picked from the ability's value list by level - 1 and
            // substituted into its translated description.
            SocketDescriptionText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(socketData.SocketDescTextId, socketData.ValueList[savedInfo.level - 1].ToString());
        }
    }

    /// <summary>
    /// Clears the slot for an empty deck position by writing into the stored data objects instead
    /// of replacing them.
    /// </summary>
    public void Empty()
    {
        itemState = ItemState.EMPTY;
        monsterData.DataID = "0";
        savedInfo.monster_id = 0;


        BMNameText.text = string.Empty;
        BMLevelText.text = string.Empty;

        SlotItemImage.sprite = null;

        BMPieceGageBar.SetData(0, 0);
    }

    public void Refresh()
    {
        // Fetches the latest info by the stored monster_id, so Setup must have run before this.
        savedInfo = Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(savedInfo.monster_id);
        Setup(monsterData, savedInfo);
    }

    protected override void OnSelected()
    {
        base.OnSelected();

        if (UsePopupMenu && IsSelected)
        {

            if (UseForSubmenu)
            {
                // When the tween completes, the scale is reset to exactly one so the punch leaves
                // no leftover scale.
                transform.DOPunchScale(Vector3.one * 0.1f, 0.25f, 10, 1).OnComplete(() =>
                {
                    transform.localScale = Vector3.one;
                });

                // The first flag is true only for an enabled monster that CheckCanLevelup accepts;
                // the second is true only for an enabled monster in a NONE-state slot.
                Singleton<UI_MonsterItemSubmenu>.Instance
                    .SetData(this, (savedInfo.IsEnable() && Singleton<BlockMonsterListDM>.Instance.CheckCanLevelup(savedInfo.monster_id)),                        
                        itemState == ItemState.NONE && savedInfo.IsEnable(), monsterData.DataID)
                    .Show();
            }

            else
            {
                Singleton<UI_BlockMonsterInfoDialog>.Instance.Setup(monsterData.DataID);
                Singleton<UI_BlockMonsterInfoDialog>.Instance.Show();
            }
        }
    }

    void OnDisable()
    {
        // A hidden slot gives up its selection so that it does not come back selected.
        if (IsSelected)
        {
            Deselect();
        }
    }

    public void OnInformationButtonClick()
    {
        Deselect();

        // Peek is expected to return the dialog that AddUI just opened, so these two calls must
        // stay in this order.
        Singleton<UIController>.Instance.AddUI("dialog_blockdata");
        Singleton<UIController>.Instance.Peek().GetComponent<UI_BlockMonsterInfoDialog>().Setup(monsterData, savedInfo);
    }

    public void LevelUp()
    {
    }

    public void UseBlock()
    {
        // The grade is passed along with the info; SelectedBlockListManager.DeckUpdated receives a
        // grade and uses grade - 1 to pick its slot.
        Singleton<BlockMonsterListDM>.Instance.UpdatePlayerDeck(savedInfo, monsterData.grade);
    }

    public override void UpdateUI()
    {
        
    }

    public BlockMonsterData GetMonsterData()
    {
        return monsterData;
    }
}
