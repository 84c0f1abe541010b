/*
 * Shows one skill or buff icon in a slot, with its remaining duration. SetSkillData binds the
 * skill data and buff, picks the lock icon or the skill icon tinted by buff type, and refreshes
 * the duration. UpdateUI also runs at every turn start through the PlayManager event subscribed in
 * Start. A click opens a close-only dialog with the buff's current skill name and description.
 */
using UnityEngine;
using TMPro;

//던전 진행 중 스킬 버프 리스트에서 보여지는 스킬 UI
public class SlotItem_Skill : ISlotItem {

    public Sprite IconSprite;
    public Sprite LockIcon;
    public TextMeshProUGUI DurationText;

    private SkillRawData data;

    public string SkillId
    {
        get { return data.DataID;}
    }

    public HXBaseBuff targetBuff;
    public bool Locked = false;

	// Use this for initialization
	void Start () {
        Singleton<PlayManager>.Instance.OnTurnStartEvent += UpdateUI;
    }

    public void SetSkillData( SkillRawData rawData, bool isLocked, HXBaseBuff buff)
    {
        data = rawData;
        targetBuff = buff;
        // A locked slot shows only LockIcon; color and duration are left as they were, and buff is
        // not read.
        if (isLocked)
        {
            SlotItemImage.sprite = LockIcon;
        }
        else
        {
            IconSprite = Singleton<SpriteData>.Instance.GetSkillIcon(data.SkillIconResName);
            SlotItemImage.sprite = IconSprite;

            // Only BUFF and DEBUFF get their own tint; every other type is white.
            switch (buff.buffType)
            {
                case BuffType.BUFF:
                    this.SlotItemImage.color = Prefixes.BuffIconColor;
                    break;
                case BuffType.DEBUFF:
                    this.SlotItemImage.color = Prefixes.DebuffIconColor;
                    break;
                case BuffType.PASSIVE:
                    this.SlotItemImage.color = Color.white;
                    break;
                case BuffType.CHARACTER_SKILL:
                    this.SlotItemImage.color = Color.white;
                    break;
                default:
                    this.SlotItemImage.color = Color.white;
                    break;
            }

            UpdateUI();
        }
    }

    public override void OnClick()
    {
        base.OnClick();
        // Name and description come from GetUpdatedSkillData, so the dialog reflects the buff's
        // current state; the button label is the UI_TXT_CLOSE text.
        Singleton<UI_ModalDialog>.Instance
            .SetupDialog(targetBuff.GetUpdatedSkillData().SkillName, targetBuff.GetUpdatedSkillData().SkillDesc,
            UI_ModalDialog.ModalDialogType.CLOSE_ONLY, string.Empty, GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TXT_CLOSE"), TextAlignmentOptions.Center)
            .ShowDialog();
    }

    public override void UpdateUI()
    {
        if (targetBuff == null)
            return;

        if (DurationText == null)
            return;

        // The text is set before the visibility check, so it stays current even while hidden.
        DurationText.text = targetBuff.GetCurrentDuration().ToString();

        // A negative initial duration hides the count.
        if (targetBuff.InitBuffDuration < 0)
        {
            DurationText.gameObject.SetActive(false);
        }
        else
        {
            DurationText.gameObject.SetActive(true);
        }

        return;

    }
}
