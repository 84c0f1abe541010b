/*
 * Pairs a canvas with the camera that renders it so that both are shown, hidden or closed
 * together. Closed is cleared by Show and set by Close; Hide turns both objects off without
 * changing it. RequestClose lets the caller ask whether the screen may close, or hand the request
 * to a handler set in the inspector.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UI_CanvasCameraPair : MonoBehaviour
{
    public string PairKey = string.Empty;

    public Camera PairCamera;
    public Canvas PairCanvas;

    //기본으로 켜지는 시스템인가?
    public bool Default;

    //뒤로 갈 수 없는 시스템인가?
    public bool IsCannotBack;

    public bool IsModalDialog;

    public bool UseTransition;

    private bool Closed = true;

    //부모 콜백
    public System.Action OnAdded;

    //새로운 윈도우가 열릴때 닫히도록하기 (옵션은 SpecialScene)
    public bool HideOnOtherPairAdded = true;

    //취소 요구(백버튼 누름 같은거)에 대한 함수 호출!
    public UnityEvent OnCancelRequest;

    //닫히는 스타트가 호출 됨!
    public System.Action OnCloseEvent;

    void Start()
    {
    }

    public void OnCanCamAdded()
    {
        if (OnAdded != null)
            OnAdded();
    }

    #region 공개 메서드
    public bool IsClosed()
    {
        return Closed;
    }

    public bool RequestClose()
    {
        // If the inspector has cancel handlers, they run and false tells the caller not to close.
        // With none, true allows the close. Only persistent listeners are counted.
        if(OnCancelRequest.GetPersistentEventCount() > 0)
        {
            OnCancelRequest.Invoke();
        }
        else{ 
            return true;
        }

        return false;
    }

    public void Close()
    {
        // A Default pair is never closed, so the call does nothing for it.
        if (!Default)
        {
            PairCanvas.gameObject.SetActive(false);
            PairCamera.gameObject.SetActive(false);
            // Jumps any tween on the canvas's first child to its end, so the canvas must have at
            // least one child.
            PairCanvas.transform.GetChild(0).DOComplete();
            Closed = true;

            if (OnCloseEvent != null)
                OnCloseEvent();
        }
    }

    public void Show()
    {
        PairCanvas.gameObject.SetActive(true);
        PairCamera.gameObject.SetActive(true);
        Closed = false;
    }

    public void Show(int depth)
    {
        Show();
        // A camera with higher depth renders later, on top of lower ones.
        PairCamera.depth = depth;
    }

    public void Hide()
    {
        PairCanvas.gameObject.SetActive(false);
        PairCamera.gameObject.SetActive(false);
        PairCanvas.transform.GetChild(0).DOComplete();
    }
    #endregion
}
