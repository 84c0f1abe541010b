/*
 * Switches a guide image between the preview and guide sprites, tints it, and can make it blink by
 * looping an alpha fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class GuideBlock : MonoBehaviour
{
    private Image blockImage;

    public Sprite PreviewBlockSprite;
    public Sprite GuideSprite;

    public enum GuideBlockType
    {
        PreivewBlock,
        GuideBlock,
        
    }

    private GuideBlockType type;

    private void Awake()
    {
        blockImage = GetComponent<Image>();
    }

    public void ChangeType(GuideBlockType _type)
    {
        type = _type;

        switch (type)
        {
            case GuideBlockType.PreivewBlock:
                blockImage.sprite = PreviewBlockSprite;
                break;
            case GuideBlockType.GuideBlock:
                blockImage.sprite = GuideSprite;
                break;
        }
    }

        public void SetColor(Color color)
        {
            blockImage.color = color;
        }


    /// <summary>
    /// Kills running tweens and snaps alpha back to 1 first, so repeated calls don't stack fades.
    /// With use set, alpha swings between 1 and maxFade forever after delay; with the defaults that
    /// is 1 to 0.5, every 0.3 seconds.
    /// </summary>
    public void SetTwinkle(bool use , float maxFade = 0.5f, float duration = 0.3f, float delay = 0.3f)
    {
        blockImage.DOKill();
        blockImage.DOFade(1, 0);

        if (use)
        {
            blockImage.DOFade(maxFade, duration).SetLoops(-1, LoopType.Yoyo).SetDelay(delay);
        }
    }
}
