/*
 * Large illustration view for the selected character. LoadIllustImage sets the illustration
 * sprite, mirroring, name and level, while Next and Prev only forward clicks to whoever set the
 * callbacks.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class UI_CharacterSelectIllust : MonoBehaviour
{
    public Image CharacterImage;
    public TextMeshProUGUI CharacterNameText;
    public TextMeshProUGUI LevelText;

    public System.Action OnNextClick;
    public System.Action OnPreviewClick;

    UI_CharacterSelectItem currentItem;

    public void LoadIllustImage(UI_CharacterSelectItem item, bool FlipX)
    {
        // 투명아이템 걸러내기
        if (item.CharacterId == string.Empty)
            return;

        currentItem = item;
        CharacterImage.sprite = Resources.Load<Sprite>(item.CharacterIllustResourceName);

        if (FlipX)
        {
            // A negative x scale mirrors the illustration horizontally.
            CharacterImage.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            CharacterImage.transform.localScale = Vector3.one;
        }

        // Without raw data, the name text keeps the previous character's name.
        if (item.rawData != null)
        {
            CharacterNameText.text = item.rawData.GetTranslatedNameText();
        }

        UpdateUI();
    }

    public void UpdateUI()
    {
        // Before any item is loaded, this does nothing.
        if(currentItem != null)
        {
            // The level is read fresh from upgrade data, so it reflects level-ups made since
            // loading.
            LevelText.text = CharacterUpgradeDM.Instance.GetCharacterUpgradeData(currentItem.CharacterId).level.ToString();
        }
    }

    public void Next()
    {
        if (OnNextClick != null)
            OnNextClick();
    }

    public void Prev()
    {
        if (OnPreviewClick != null)
            OnPreviewClick();
    }
}
