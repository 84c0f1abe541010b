/*
 * A slot button for a puzzle skill: it runs the skill when unlocked and reports clickability
 * through OnItemClickable. Initialize binds the skill, shows its cost, locks it at skill level 0
 * or below, then subscribes to whichever resource pays the cost: DataController asset changes for
 * gold, gem and soul crystal, the player's SP listener, or ArcanaSystem mana. Each resource
 * callback recomputes SkillEnabled as cost <= amount. AP and HP costs get no listener or
 * SkillEnabled update here.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleSkillItem : ISlotItem
{
    public bool Locked
    {
        get;
        set;
    }
    public bool SkillEnabled
    {
        get;
        set;
    }

    public BasePuzzleSkill puzzleSkill;
    public CostType costType;
    public Image costTypeImage;
    public Text consumptionAmountText;
    public Image LockImage;

    public HXCharacterBehaviour player;

    public override void OnClick()
    {
        if (Locked == false && puzzleSkill != null)
        {
            // Only the base click event is gated on SkillEnabled; puzzleSkill.Run is called
            // whenever the slot is unlocked, and the skill's own IsUsable decides whether it acts.
            if (SkillEnabled)
                base.OnClick(); // 슬롯 아이템은 해당 방식으로 이벤트 실행이 된다?

            puzzleSkill.Run();
        }
    }

    private void Awake()
    {
        // Cost, label and icon stay hidden until Initialize supplies a skill.
        costTypeImage.enabled = false;
        consumptionAmountText.enabled = false;
        SlotItemImage.enabled = false;
    }

    public void Initialize(BasePuzzleSkill skill)
    {
        puzzleSkill = skill;
        player = Singleton<BattleManager>.Instance.player;

        costType = puzzleSkill.costType;
        costTypeImage.enabled = true;
        consumptionAmountText.enabled = true;
        SlotItemImage.enabled = true;
        consumptionAmountText.text = puzzleSkill.GetConsumptionAmount().ToString();
        // Keeps the cost label current when the skill's consumption changes.
        puzzleSkill.OnChangeConsumption += OnChangeConsumption;

        // The lock image and flag follow the level, e.g. level 0 locks and level 1 unlocks.
        LockItem(skill.skillLevel <= 0);

        this.SlotItemImage.sprite = puzzleSkill.skillIcon;
        switch (costType)
        {
            case CostType.GOLD:
                // The listener receives every asset type; OnAssetValueChange filters down to the
                // cost's own type.
                Singleton<DataController>.Instance.AddAssetValueChangeListener(OnAssetValueChange);

                // Primes clickability with the current balance; the next line then sets
                // SkillEnabled from the same amount.
                OnAssetValueChange(AssetType.GOLD, Singleton<DataController>.Instance.assets[AssetType.GOLD]);
                SkillEnabled = puzzleSkill.GetConsumptionAmount() <= Singleton<DataController>.Instance.assets[AssetType.GOLD];
                break;
            case CostType.GEM:
                Singleton<DataController>.Instance.AddAssetValueChangeListener(OnAssetValueChange);
                OnAssetValueChange(AssetType.GEM, Singleton<DataController>.Instance.assets[AssetType.GEM]);
                SkillEnabled = puzzleSkill.GetConsumptionAmount() <= Singleton<DataController>.Instance.assets[AssetType.GEM];
                break;
            case CostType.SOUL_CRYSTAL:
                Singleton<DataController>.Instance.AddAssetValueChangeListener(OnAssetValueChange);
                OnAssetValueChange(AssetType.SOUL_CRYSTAL, Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL]);
                SkillEnabled = puzzleSkill.GetConsumptionAmount() <= Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL];
                break;
            case CostType.AP:
                break;
            case CostType.HP:
                break;
            case CostType.SP:
                player.ability.AddPointListener(CharacterAbility.CharacterPointType.SP, OnTargetCostChanged);
                OnTargetCostChanged(player.ability.currentSP, player.ability.maxSP);
                SkillEnabled = puzzleSkill.GetConsumptionAmount() <= player.ability.currentSP;
                break;
            case CostType.MANA:
                Singleton<ArcanaSystem>.Instance.OnManaChange += OnTargetCostChanged;
                OnTargetCostChanged(Singleton<ArcanaSystem>.Instance.CurrentMana, ArcanaSystem.MAX_MANA);
                SkillEnabled = puzzleSkill.GetConsumptionAmount() <= Singleton<ArcanaSystem>.Instance.CurrentMana;
                break;
        }
    }

    private void OnAssetValueChange(AssetType type, int amount)
    {
        // Ignores changes to other assets, e.g. a gem change while costType is GOLD.
        if ((costType == CostType.GOLD && type != AssetType.GOLD) ||
            (costType == CostType.GEM && type != AssetType.GEM) ||
            (costType == CostType.SOUL_CRYSTAL && type != AssetType.SOUL_CRYSTAL))
            return;
        // E.g. a cost of 50 with 40 gold disables the skill, and with 50 gold enables it.
        this.SkillEnabled = this.puzzleSkill.GetConsumptionAmount() <= amount;
        if(OnItemClickable != null)
        {
            // Clickable needs both enough resource and an unlocked slot.
            OnItemClickable(this.SkillEnabled && Locked == false);
        }
    }

    private void OnTargetCostChanged(float current, float max)
    {
        // The max is ignored; only the current SP or mana is compared with the cost.
        this.SkillEnabled = this.puzzleSkill.GetConsumptionAmount() <= current;
        if(OnItemClickable != null)
        {
            OnItemClickable(this.SkillEnabled && Locked == false);
        }
    }

    public void LockItem(bool isLock)
    {
        // Updates the image and flag but raises no OnItemClickable.
        this.LockImage.enabled = isLock;
        this.Locked = isLock;
    }

    private void OnChangeConsumption()
    {
        consumptionAmountText.text = puzzleSkill.GetConsumptionAmount().ToString();
    }

    public override void UpdateUI() { }
}
