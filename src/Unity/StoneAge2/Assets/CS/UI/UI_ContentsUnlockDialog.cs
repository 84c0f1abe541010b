/*
 * Singleton dialog announcing unlocked content. Setup fills the image and three translated texts
 * and returns itself so Show can be chained. Show pushes the dialog onto the UI stack before
 * playing its particle effect and sound.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_ContentsUnlockDialog : Singleton<UI_ContentsUnlockDialog>
{
    public UI_CanvasCameraPair pair;

    public Image ContentsImage;
    public TextMeshProUGUI ContentsTypeText;
    public TextMeshProUGUI ContentsTitleText;
    public TextMeshProUGUI DescriptionText;

    public ParticleSystem DialogEffect;
    public Button CloseButton;
    public AudioSource ShowingSFX;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();        
    }

    public UI_ContentsUnlockDialog Setup(Sprite contentsImage, string contentsTypeTextId, string TitleTextId, string DescriptionTextId)
    {
        ContentsImage.sprite = contentsImage;
        // Each argument is a translation key, not display text.
        ContentsTypeText.text = TranslateTextDataManager.Instance.GetNonParamText(contentsTypeTextId);
        ContentsTitleText.text = TranslateTextDataManager.Instance.GetNonParamText(TitleTextId);
        DescriptionText.text = TranslateTextDataManager.Instance.GetNonParamText(DescriptionTextId);

        return this;
    }

    public void Show()
    {
        UIController.Instance.AddUI(pair);

        DialogEffect.Play();
        ShowingSFX.Play();
    }
}
