/*
 * One slot in the character selection list. SetData stores the id and, for a non-empty id, marks
 * the slot initialized and fills it from upgrade and raw data. UpdateUI then reruns on enable and
 * on every level-up event, locking characters whose upgrade data is not enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UI_CharacterSelectItem : ISlotItem
{
    // Runtime Data
    public string CharacterId;
    public SD_CharacterUpgradeInfo upgradedata;
    public CharacterRawData rawData;
    public bool IsPlayable;
    public UI_ItemLocker itemLocker;

    [Header("UI Elements")]
    public Image CharacterIconImage;
    public TextMeshProUGUI LevelText;

    public string CharacterIllustResourceName;
    bool Init = false;

    private void Awake()
    {
        CharacterUpgradeDM.Instance.OnLevelUp += UpdateUI;
    }

	protected override void OnSelected()
	{
		base.OnSelected();

        if(IsSelected)
        {
            // Selected slots pulse the marker between full and half alpha indefinitely;
            // deselecting kills the tween and snaps alpha back to 1.
            ImageSelectedMarker.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            ImageSelectedMarker.DOKill();
            ImageSelectedMarker.DOFade(1f, 0f);
        }
	}

	public void SetData(string character_id)
    {
        CharacterId = character_id;

        // An empty id leaves Init false, so the slot stays blank and UpdateUI ignores it.
        if (CharacterId != string.Empty)
        {
            Init = true;

            // UpdateUI must run first because it loads rawData, which supplies the icon and
            // illustration names.
            UpdateUI();            

            CharacterIconImage.sprite = SpriteData.Instance.GetData(rawData.IconResourceName);
            CharacterIllustResourceName = rawData.IllustResourceName;
        }
    }

    private void OnDestroy()
    {
        if(CharacterUpgradeDM.Instance != null)
            CharacterUpgradeDM.Instance.OnLevelUp -= UpdateUI;
    }

    private void OnEnable()
    {
        UpdateUI();
    }

    public override void UpdateUI()
    {
        if (Init == false)
            return;

        upgradedata = CharacterUpgradeDM.Instance.GetCharacterUpgradeData(CharacterId);
        rawData = PlayerCharacterRawDM.Instance.GetObject(CharacterId);

        IsPlayable = upgradedata.enable;
        itemLocker.gameObject.SetActive(!IsPlayable);
        IsClickable = IsPlayable;
        if (IsPlayable)
        {
            CharacterIconImage.color = Color.white;
        }
        else
        {
            CharacterIconImage.color = Color.black;
        }

        LevelText.text = "LV " + upgradedata.level;
    }
}
