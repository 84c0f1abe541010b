/*
 * Dungeon menu opened from the main screen. When its UI_CanvasCameraPair is added, a coroutine
 * switches the lobby view and waits for the transition's exit duration. It then turns on a blur
 * camera at the main camera's depth and plays a staggered intro on the content buttons. Closing
 * reverses this: the UI is closed, the lobby switches back, and the dialog and blur camera are
 * hidden.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// 메인화면에서 던전을 선택했을 때 띄우는 메뉴
/// </summary>
public class UI_MainContentsMenus : MonoBehaviour
{
    public UI_CanvasCameraPair pair;
    public Camera BlurCamera;
    public UI_WindowTweener tweener;
    public Image[] ContentsButtons;

    [Header("던전 모드")]
    public UI_ItemLocker DungeonModeLocker;

    [Header("방어전")]
    public UI_ItemLocker DefenceModeLocker;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        tweener = GetComponent<UI_WindowTweener>();

        // The blur camera stays off until the opening transition has finished.
        BlurCamera.gameObject.SetActive(false);

        pair.OnAdded += () => { StartCoroutine(AddEvent()); };
        pair.OnCloseEvent += () => { CloseButtonClick(); };   
    }

    IEnumerator AddEvent()
    {
        //몇가지 오브젝트가 지속적으로 움직이는게 보기 좋지 않으므로 임시로 비활성.
        tweener.DialogObject.SetActive(false);
        Singleton<LobbyManager>.Instance.ChangeUI(Singleton<LobbyManager>.Instance.cnFromDungeon);
        // Waits exactly the transition's exit time before showing the menu contents.
        yield return new WaitForSeconds(Singleton<UIController>.Instance.transitionsFx.DurationExit);

        BlurCamera.gameObject.SetActive(true);
        // Takes the main camera's depth at the moment the menu appears.
        BlurCamera.depth = Singleton<LobbyManager>.Instance.MainCamera.GetComponent<Camera>().depth;
        OnAppearComplete();
    }

    void OnAppearComplete()
    {
        tweener.DialogObject.SetActive(true);

        for (int i = 0; i < ContentsButtons.Length; i++)
        {
            // DOComplete finishes any running tweens first, so From() starts from the final scale
            // and alpha rather than a half-played value.
            ContentsButtons[i].transform.DOComplete();
            // Button i starts i × 0.1 s later, so the third button (i = 2) begins at 0.2 s and
            // ends at 0.4 s.
            ContentsButtons[i].transform.DOScale(0f, 0.2f).From().SetDelay(i * 0.1f).SetEase(Ease.OutBack);
            ContentsButtons[i].DOComplete();
            ContentsButtons[i].DOFade(0f, 0.2f).SetDelay(i * 0.1f).From();
            Graphic[] gs = ContentsButtons[i].GetComponentsInChildren<Graphic>();
            foreach(Graphic g in gs)
            {
                g.DOComplete();
                // Child graphics animate from alpha 1 back to their own current alpha.
                g.DOFade(1f, 0.2f).SetDelay(i * 0.1f).From();
            }
        }
    }

    public void CloseButtonClick()
    {
        Singleton<UIController>.Instance.CloseUI();
        Singleton<LobbyManager>.Instance.ChangeUI(Singleton<LobbyManager>.Instance.cnToDungeon);
        tweener.DialogObject.SetActive(false);
        BlurCamera.gameObject.SetActive(false);
    }
}
