/*
 * Binds a text label to a play-data value chosen in the inspector. For SCORE the label starts at 0
 * and updates on each score change, while GOLD_WALLET subscribes to nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayDataListener : MonoBehaviour
{
    public enum PlayDataAssetType
    {
        SCORE,
        GOLD_WALLET
    }

    public PlayDataAssetType type;
    public Text displayText;
    public Image iconImage;

    void Start()
    {
        switch (type)
        {
            case PlayDataAssetType.SCORE:
                {
                    displayText.text = "0";
                    Singleton<PlayDataController>.Instance.OnScoreChanged += OnScoreChange;
                    break;
                }
            case PlayDataAssetType.GOLD_WALLET:
                {
                    break;
                }
        }
    }

    void OnScoreChange(uint score)
    {
        displayText.text = score.ToString();
        // Completing any running tween first keeps repeated score changes from stacking shakes on
        // the icon's scale.
        iconImage.transform.DOComplete();
        iconImage.transform.DOShakeScale(.5f, .5f, 20, 45);
    }
}
