/*
 * Fills and animates a level-up dialog. Setup writes the new level and, for arcana power,
 * accumulated attack and accumulated HP, shows the previous level's value beside the new one in
 * green. It returns this so Show can be chained. Show resets the dim, dialog and OK button and
 * pushes the canvas pair onto UIController. It then fades and scales the dialog in and reveals the
 * OK button only once the dialog has opened, or after a story dialogue when the new level is 2.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sirenix.OdinInspector;
using DG.Tweening;

[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_LevelupDialog : MonoBehaviour
{
    public Image DimImage;
    public Image DialogImage;

    public TextMeshProUGUI LevelText;
    public TextMeshProUGUI ArcanaPowerText;
    public TextMeshProUGUI AddAtkText;
    public TextMeshProUGUI AddHPText;

    public Button OkButton;

    public AudioSource LevelUpEventSFX;

    UI_CanvasCameraPair pair;
    int ASLevel;
    public int DialogueIdOnFirstLevelUp = 49;
    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
    }

    public UI_LevelupDialog Setup(int level)
    {
        LevelText.text = "LEVEL " + level.ToString();

        // Reads level - 1 as the "before" column, so level 3 shows level 2's values against level
        // 3's.
        PlayerLevelData prev = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData(level - 1);
        PlayerLevelData now = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData(level);

        ArcanaPowerText.text = prev.ArcanaPower + " <sprite=38> <color=green>" + now.ArcanaPower + "</color>";
        AddAtkText.text = prev.atkIncAcc + " <sprite=38> <color=green>" + now.atkIncAcc + "</color>";
        AddHPText.text = prev.hpIncAcc + " <sprite=38> <color=green>" + now.hpIncAcc + "</color>";

        // Kept for Show, which checks it to decide whether to play the story before the OK button
        // appears.
        ASLevel = level;

        return this;
    }

    public void Show()
    {
        // Starting from alpha 0, zero width and a zero-size button makes every Show replay the
        // same opening animation.
        DimImage.color = new Color(DimImage.color.r, DimImage.color.g, DimImage.color.b, 0f);
        DialogImage.transform.localScale = new Vector3(0, 1, 1);
        OkButton.transform.localScale = Vector3.zero;

        Singleton<UIController>.Instance.AddUI(pair);

        DimImage.DOFade(0.5f, 1f).SetDelay(0.1f);

        DialogImage.transform.DOScaleX(1f, 0.5f).SetDelay(0.3f).OnComplete(() =>
        {
            // At level 2 the OK button waits for the story dialogue's completion callback before
            // it scales in after 1 s.
            if(ASLevel == 2)
            {
                Singleton<DialoguePlayer>.Instance.PlayStory(DialogueIdOnFirstLevelUp, false, () =>
                {
                    OkButton.transform.DOScale(1f, 0.1f).SetDelay(1f);
                }, false);
            }
            else
            {
                OkButton.transform.DOScale(1f, 0.1f).SetDelay(1f);
            }
        });

        LevelUpEventSFX.Play();
    }
}
