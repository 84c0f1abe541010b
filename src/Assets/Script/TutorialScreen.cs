/*
 * Drives the shared tutorial overlay: a dim image, a pointer, a mini dialogue box and two buttons
 * that both end the current screen. Steps set it up through the Set methods and register a finish
 * action, which the screen calls once in Finish before closing. Finish can come from either
 * button, from a step directly, or from the end of a mini dialogue after SetCloseByDialogueEnd.
 * Awake hides the buttons and pointer and closes the canvas, so the overlay stays hidden until
 * Show or PlayMiniDialogue.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreen : Singleton<TutorialScreen>
{
    public Camera camera;
    public Canvas canvas;
    public Image DimImage;
    public Button DelegateButton;
    public Button FinishButton;
    public Image TutorialImage;
    public Image CharacterImage;

    [SerializeField]
    private GameObject TargetPointer;

    [SerializeField]
    private MiniDialoguePlayer MiniDialogueBox;

    public TextMeshProUGUI CharacterName;
    public TextMeshProUGUI DialogueText;

    public Transform[] MiniDialogueBoxPosition;

    private Action OnFinish;

    private Action OnDialogueEndAction;

    private bool finishByDialogueEnd;

    private void Awake()
    {
        FinishButton.onClick.AddListener(() =>
        {
            Finish();
        });
        DelegateButton.onClick.AddListener(() =>
        {
            Finish();
        });
        FinishButton.gameObject.SetActive(false);
        DelegateButton.gameObject.SetActive(false);
        TargetPointer.gameObject.SetActive(false);
        Close();
    }

    public void Show()
    {
        Debug.Log("Tutorial Screen Show");
        canvas.gameObject.SetActive(true);
    }

    public void Close()
    {
        DelegateButton.gameObject.SetActive(false);
        canvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Places the delegate button over the target, and pressing it then finishes the screen. The
    /// target's position goes to screen space through the target's own camera and back to world
    /// space through this overlay's camera, so the button lines up even when the two cameras
    /// differ.
    /// </summary>
    public void SetTouchListener(Camera targetCamera, Transform touchTargetTr)
    {
        DelegateButton.gameObject.SetActive(true);

        var btnRect = DelegateButton.GetComponent<RectTransform>().rect;
        var targetRect = touchTargetTr.GetComponent<RectTransform>().rect;

        var c = camera;
        var screenPoint = RectTransformUtility.WorldToScreenPoint(targetCamera, touchTargetTr.position);

        var worldPoint = c.ScreenToWorldPoint(screenPoint);

        DelegateButton.transform.position = worldPoint;
    }

    public void SetDimValue(float alpha)
    {
        DimImage.DOFade(alpha, 0.1f);
    }

    //타겟과 포인터 객체의 카메라가 다를 경우 포인터의 위치에 변화가 일어납니다
    //이를 해결하기 위해 포인터와 타겟의 카메라를 각각 기입받고 타겟의 위치를 포인터 카메라에 맞추어 변경한 타겟위치를 포인터 오브젝트의 위치로 적용합니다
    public void SetPointer(Camera targetCamera, Transform pointTarget)
    {
        TargetPointer.gameObject.SetActive(true);

        Debug.Log("TargetPoint position" + pointTarget.position);
        var c = camera;
        var screenPoint = RectTransformUtility.WorldToScreenPoint(targetCamera, pointTarget.position);
        var worldPoint = c.ScreenToWorldPoint(screenPoint);
        
        Debug.Log($"targetPosition {worldPoint}");

        // z is set to zero so the pointer sits at depth zero whatever depth the conversion gives.
        TargetPointer.transform.position = new Vector3(worldPoint.x, worldPoint.y, 0);
    }

    public void SetFinishAction(Action _OnFinish)
    {
        OnFinish = _OnFinish;
    }

    public void SetFinishButton()
    {
        FinishButton.gameObject.SetActive(true);
    }

    public void SetTouchButton()
    {
        DelegateButton.gameObject.SetActive(true);
    }

    public void SetMiniDialogueSkipLast()
    {
        MiniDialogueBox.SetUseLastSkip();
    }

    /// <summary>
    /// positionNo indexes MiniDialogueBoxPosition directly, so it must be a valid index into that
    /// array.
    /// </summary>
    public void SetMiniDialoguePosition(int positionNo)
    {
        Debug.Log("미니 다이얼로그 위치 조정 : " + positionNo);
        // DOComplete snaps any move still in progress to its end first, so the new move starts
        // from a settled position.
        MiniDialogueBox.transform.DOComplete();
        MiniDialogueBox.transform.DOMove(MiniDialogueBoxPosition[positionNo].position, 0.5f);
    }

    public void HideMiniDialogue()
    {
        MiniDialogueBox.HideDialogue();
    }

    /// <summary>
    /// Clears every per-step setting (buttons, pointer, dialogue-end flag, dim raycast) so the next
    /// step starts from a known state. OnFinish is set to null after it runs, so a second Finish
    /// does not call it again.
    /// </summary>
    public void Finish()
    {
        Debug.Log("튜토리얼 스크린 끝!");
        FinishButton.gameObject.SetActive(false);
        DelegateButton.gameObject.SetActive(false);
        TargetPointer.gameObject.SetActive(false);
        finishByDialogueEnd = false;
        DimImage.raycastTarget = true;
        MiniDialogueBox.CloseDialogue();
        if (OnFinish != null)
        {
            OnFinish();
            OnFinish = null;
        }

        Close();
    }

    public void SetDimRaycastTarget(bool useRaycast)
    {
        Debug.Log("레이케스트 설정 : " + useRaycast);
        DimImage.raycastTarget = useRaycast;
    }

    public MiniDialoguePlayer GetMiniDialoguePlayer()
    {
        return MiniDialogueBox;
    }

    public void PlayMiniDialogue(int dialogue_id, Action OnComplete)
    {
        Debug.Log("다이얼로그 시작 : " + dialogue_id);
        OnDialogueEndAction = OnComplete;
        Show();
        MiniDialogueBox.PlayDialogue(dialogue_id, OnDialogueEnd);
    }

    /// <summary>
    /// The step's own callback runs first, then the screen finishes if the step asked for that;
    /// Finish in turn runs the stored finish action.
    /// </summary>
    private void OnDialogueEnd()
    {
        if (OnDialogueEndAction != null)
        {
            OnDialogueEndAction();
        }

        if (finishByDialogueEnd)
        {
            Finish();
        }
    }

    public void SetCloseByDialogueEnd()
    {
        finishByDialogueEnd = true;
    }
}
