/*
 * Closes its window when both a press and the following release land on this object's own graphic
 * and nothing else. Taps count only after the window tweener reports its appear animation
 * complete, only while this window's pair is on top of the UI controller's stack, and only while
 * Enable is true. Closing the pair clears Closeable, so the next opening waits for its appear
 * tween again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UI_DialogCloser : MonoBehaviour
{
    public GraphicRaycaster gr;
    public UI_WindowTweener UITweener;
    public UI_CanvasCameraPair pair;
    public TextMeshProUGUI TouchToCloseText;

    /// <summary>
    /// Reused for every raycast; only its position is updated on each press or release.
    /// </summary>
    PointerEventData ped;
    bool Closeable;
    /// <summary>
    /// Records whether the last press hit this graphic alone; a release closes the window only if
    /// it did.
    /// </summary>
    bool MouseDown;

    /// <summary>
    /// Set false by the dark portal draw animation; while it is false, Update returns at once.
    /// </summary>
    public bool Enable = true;
    void Awake()
    {
        ped = new PointerEventData(null);

        UITweener.OnAppearComplete += () =>
        {
            if (TouchToCloseText != null)
            {
                TouchToCloseText.gameObject.SetActive(true);
            }
            Closeable = true;
        };

        pair.OnCloseEvent += OnClose;
    }

    void OnClose()
    {
        Closeable = false;
        if (TouchToCloseText != null)
        {
            TouchToCloseText.gameObject.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!Enable)
        {
            return;
        }

        if (Closeable)
        {
            if(pair == Singleton<UIController>.Instance.Peek())
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ped.position = Input.mousePosition;
                    List<RaycastResult> results = new List<RaycastResult>();
                    gr.Raycast(ped, results);

                    bool result = false;
                    // Exactly one result, and that result being this object, counts as a tap on
                    // it. Any other count fails, including a hit on another graphic alongside this
                    // one.
                    if (results.Count == 1)
                    {
                        foreach (var x in results)
                        {
                            if (x.gameObject == this.gameObject)
                            {
                                result = true;
                                break;
                            }
                        }
                    }

                    if (result)
                    {
                        MouseDown = true;
                    }
                    else
                    {
                        MouseDown = false;
                    }
                }
            }
            
            if (pair == Singleton<UIController>.Instance.Peek())
            {
                // A release closes only after a qualifying press, so pressing on content, dragging
                // onto the backdrop and releasing does not close.
                if (Input.GetMouseButtonUp(0) && MouseDown)
                {
                    ped.position = Input.mousePosition;
                    List<RaycastResult> results = new List<RaycastResult>();
                    gr.Raycast(ped, results);

                    bool result = false;
                    if (results.Count == 1)
                    {
                        foreach (var x in results)
                        {
                            if (x.gameObject == this.gameObject)
                            {
                                result = true;
                                break;
                            }
                        }
                    }

                    if (result)
                    {
                        UITweener.Close(false);
                    }
                }
            }
        }
    }
}
