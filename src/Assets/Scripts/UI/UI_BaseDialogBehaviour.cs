/*
 * Plays a dialog's entry animation. Awake records the background colour and the dialog's local
 * position. ShowDialog fades the background from transparent to its recorded alpha over 0.15 s. At
 * the same time, it slides the dialog in from one panel width to the left over 0.3 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BaseDialogBehaviour : MonoBehaviour
{
    public Image backgroundImage;
    public GameObject dialog;
    public UI_CanvasCameraPair ccPair;

    Vector3 dialogOriginalLocalPosition;

    Color defBackgroundColor;
    void Awake()
    {
        defBackgroundColor = backgroundImage.color;
        dialogOriginalLocalPosition = dialog.transform.localPosition;
    }

    public void FadeDialog(bool isIn, TweenCallback callback)
    {
        if (backgroundImage != null)
        {
            backgroundImage.DOKill();
            // DOKill stops earlier fades, and the zero-duration fade snaps to the start alpha so
            // every fade begins from a fixed value.
            backgroundImage.DOFade(isIn? 0f : defBackgroundColor.a, 0f);
            backgroundImage.DOFade(isIn ? defBackgroundColor.a : 0f, 0.15f).OnComplete(callback);
        }
    }

    public virtual void MoveDialog(TweenCallback onEndCallback = null)
    {
        dialog.transform.DOKill();
        // Snaps the dialog left by this object's RectTransform width, placing it a full panel
        // width off its resting x before the slide back.
        dialog.transform.DOLocalMoveX(dialogOriginalLocalPosition.x - gameObject.GetComponent<RectTransform>().rect.width,0f, false);
        dialog.transform.DOLocalMoveX(dialogOriginalLocalPosition.x, 0.3f).OnComplete(onEndCallback);
    }

    public void DialogMove()
    {
        MoveDialog();
    }

    public virtual void ShowDialog()
    {
        FadeDialog(true, null);
        DialogMove();
    }
}
