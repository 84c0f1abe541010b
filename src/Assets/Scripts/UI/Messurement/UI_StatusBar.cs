/*
 * Status bar variant that adds a portrait image, a name label and a background chosen by index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CharacterPortraitStatusBar : CharacterStatusBar
{
    public Image PortraitImage;
    public Image PortraitBG;
    public TextMeshProUGUI NameText;

    public Sprite[] PortraitBGTypes;

    public void SetSprite(Sprite sprite)
    {
        PortraitImage.sprite = sprite;
    }

    public void SelectBG(int order)
    {
        // Leaves the background unchanged when no sprite array is set or order is past its end.
        if (PortraitBGTypes != null && PortraitBGTypes.Length > order)
        {
            PortraitBG.sprite = PortraitBGTypes[order];
        }
    }
}
