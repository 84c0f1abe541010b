/*
 * Scales a title-and-content popup in and out with DOTween. Show activates the object and grows
 * the popup from zero over 0.15 s. Close shrinks it over 0.15 s, while CloseImmediately zeroes it
 * at once; both then raise OnClosed. Neither close path deactivates the GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UI_MiniPopup : MonoBehaviour
{
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI ContentText;

    public Image Popup;

    void Awake()
    {
        Popup.transform.localScale = Vector3.zero;
    }
    
    public void Show()
    {
        gameObject.SetActive(true);

        // Resetting to zero first makes a repeated Show restart the grow animation instead of
        // continuing from the current size.
        Popup.transform.localScale = Vector3.zero;
        Popup.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.InOutSine);
    }

    public void Show(string title, string content)
    {
        SetData(title, content);

        Show();
    }

    public void SetData(string title, string content)
    {
        TitleText.text = title;
        ContentText.text = content;
    }

    /// <summary>
    /// Raised after either close finishes; when it is null no one is notified.
    /// </summary>
    public Action OnClosed;

    public void Close()
    {
        Popup.transform.DOScale(0f, 0.15f).SetEase(Ease.InOutBack).OnComplete(() =>
        {
            OnClose();
        });
    }

    public void CloseImmediately()
    {
        Popup.transform.localScale = Vector3.zero;
        OnClose();

    }

    void OnClose()
    {
        if (OnClosed != null)
        {
            OnClosed();
        }
    }
}
