using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// 메인화면의 하단 메뉴바를 컨트롤 하는 클래스
/// </summary>
public class UI_MainMenuController : Singleton<UI_MainMenuController>
{
    public GameObject MenuRoot;

    /// <summary>
    /// Overrides the base Start with an empty body, so the base startup logic does not run here.
    /// </summary>
    protected override void Start()
    {
    }

    public void Hide()
    {
        MenuRoot.SetActive(false);
    }

    public void Show()
    {
        MenuRoot.SetActive(true);
    }
}
