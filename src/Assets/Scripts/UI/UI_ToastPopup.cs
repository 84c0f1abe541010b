/*
 * Shows a short toast that pops in, then after 2 s drifts up and fades out. Initialize records the
 * spawn position and hides the toast. Each Show first completes any running sequence. It then
 * moves the toast to the top sibling at that position and builds a new DOTween sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UI_ToastPopup : MonoBehaviour
{
    public Image background;
    public TextMeshProUGUI content;

    Vector3 InitPosition;

    Sequence s;

    public void Initialize(Transform _InitPosition)
    {
        transform.localScale = Vector3.zero;
        InitPosition = _InitPosition.position;
    }

    public void Complete()
    {
        if(s != null && s.active && s.IsPlaying())
        {
            s.Complete();
        }
    }

    public void Show(string _content, float duration = 3f)
    {
        content.text = _content;

        // Jumping an active sequence to its end before building the next one keeps two sequences
        // from animating the same toast.
        Complete();

        gameObject.transform.SetAsLastSibling();
        gameObject.transform.position = InitPosition;

        s = DG.Tweening.DOTween.Sequence();

        s.Append(transform.DOScale(0, 0));
        s.Insert(0.01f, transform.DOScale(1, 0.15f));
        s.Insert(0.01f, background.DOFade(1, 0.1f));
        s.Insert(0.01f, content.DOFade(1, 0.1f));

        // duration sets how long the 10-unit upward move takes after the 2 s delay. The fades last
        // 1 s, so with the default 3 s the toast is transparent at about 3 s while the move keeps
        // running until about 5 s.
        s.Insert(0.01f, transform.DOLocalMoveY(10f, duration).SetRelative().SetDelay(2f)); //올리기
        s.Insert(0.01f, background.DOFade(0, 1f).SetDelay(2f));
        s.Insert(0.01f, content.DOFade(0, 1f).SetDelay(2f));

        s.Play();
    }

}
