/*
 * Slide-in panel for puzzle skill targeting. Awake stores the resting position and moves the panel
 * down by its own height; ShowPanel tweens up from there to rest and ClosePanel slides back down.
 * The cancel button runs the stored callback, then closes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PuzzleSkillPreparePanel : MonoBehaviour
{
    public TextMeshProUGUI ExplainText;
    private System.Action OnCancel;

    private Vector3 localPosition;
    private float rectHeight;

    private void Awake()
    {
        localPosition = transform.localPosition;
        rectHeight = GetComponent<RectTransform>().rect.height;
        // A zero-length tween jumps to the lowered spot at once.
        transform.DOLocalMoveY(localPosition.y - rectHeight, 0.0f);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void ShowPanel(string explainString, System.Action onCancelCallback)
    {
        ExplainText.text = explainString;
        OnCancel = onCancelCallback;
        
        transform.localPosition = localPosition;
        // Kills running tweens so a close still in progress does not fight the show.
        transform.DOKill();
        // From() animates from the lowered y up to the resting y just set.
        transform.DOLocalMoveY(localPosition.y - rectHeight, 0.2f).From();
    }

    public void ClosePanel()
    {
        transform.DOKill();
        transform.DOLocalMoveY(localPosition.y - rectHeight, 0.2f);
    }

    public void OnCancelButtonClick()
    {
        if(OnCancel != null)
        {
            OnCancel();
        }
        ClosePanel();
    }
}
