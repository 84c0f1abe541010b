/*
 * Shows a full-screen title card. Awake caches every Graphic under contentParent and makes them
 * and the dim background transparent. Play runs one sequence at a time: it dims the screen, fades
 * the content in, holds it, fades it out, then clears the dim and calls the caller's callback.
 * Holding the mouse button while a title is showing sets Skip, which cuts each wait short by
 * completing the running tweens.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UI_GameTitlePanel : Singleton<UI_GameTitlePanel>
{
    UI_CanvasCameraPair pair;
    Graphic[] ImageObjects;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI SubTitleText;
    public Image dimBG;
    public Transform contentParent;
    bool IsTitleShowing;
    public bool Skip;
    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        dimBG.DOFade(0f, 0f);
        ImageObjects = contentParent.GetComponentsInChildren<Graphic>();
        foreach(Graphic image in ImageObjects)
        {
            image.DOFade(0f, 0f);
        }
    }

    public void SetTitle(string title, string subTitle)
    {
        TitleText.text = title;
        SubTitleText.text = subTitle;
    }

    public void SetQuestItemData(QuestItemData data)
    {
        TitleText.text = data.GetTitleText();
        SubTitleText.text = data.GetDescText();
    }

    public void Play(System.Action OnEndCallback)
    {
        // A call made while a title is still showing is ignored, and its callback is never run.
        if(!IsTitleShowing)
        {
            IsTitleShowing = true;
            StartCoroutine(iePlay(OnEndCallback));
        }
    }

    IEnumerator iePlay(System.Action OnEndCallback)
    {
        dimBG.DOFade(0.8f, 0.3f);
        yield return new WaitForSeconds(0.5f);
        bool fading = true;
        foreach(Graphic image in ImageObjects)
        {
            // Resets alpha to zero so that a card skipped midway starts its fade-in from
            // transparent.
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
            // All graphics share one flag, so the first fade to finish ends the wait. If
            // contentParent has no graphics, only Skip ends it.
            image.DOFade(1.0f, 0.5f).OnComplete(() => {
                fading = false;
            });
        }
        while(fading && !Skip)
        {
            yield return null;
        }
        foreach(Graphic image in ImageObjects)
        {
            // Jumps any unfinished fade to its end value, so a skip leaves the content fully shown
            // before the fade-out is queued.
            image.DOComplete();
        }
        fading = true;
        foreach(Graphic image in ImageObjects)
        {
            // The 2s delay is how long the card stays fully visible before fading.
            image.DOFade(0f, 0.5f).SetDelay(2f).OnComplete(() => {
                fading = false;
            });
        }
        while(fading && !Skip)
        {
            yield return null;
        }
        foreach(Graphic image in ImageObjects)
        {
            image.DOComplete();
        }
        dimBG.DOFade(0f, 0.25f).OnComplete(() => {
            // Both flags are cleared only after the dim has faded. A click during that last fade
            // therefore does not carry over to the next title, and Play stays blocked until then.
            IsTitleShowing = false;
            Skip = false;
            if(OnEndCallback != null) OnEndCallback();
        });
    }

    private void Update()
    {
        if(Input.GetMouseButton(0) && IsTitleShowing && !Skip)
        {
            Skip = true;
        }
    }
}
