/*
 * Shows one of several game UI panels over a fading background. ShowPanel activates this object,
 * fades the background in over 1 s and turns on the first panel whose type matches. It returns
 * false if none matches. OnClosePanelComplete fades the background out and deactivates the object
 * after 1.1 s, just after the fade ends.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[Serializable]
public class PanelItem
{
    public GameUIPanels panelType;
    public GameObject panel;

}

public class UI_PanelManager : MonoBehaviour
{

    public Image background;
    [Header("Game UI Panels")]
    public PanelItem[] Panels;

    void Awake()
    {
        // Overwrites the inspector-assigned background with this object's own Image.
        background = GetComponent<Image>();

    }

    public bool ShowPanel(GameUIPanels panelType)
    {
        gameObject.SetActive(true);

        background.DOFade(1, 1f);

        for (int i = 0; i < Panels.Length; i++)
        {
            if (Panels[i].panelType == panelType)
            {
                Panels[i].panel.SetActive(true);
                return true;
            }
        }

        return false;
    }

    public void OnClosePanelComplete()
    {
        background.DOFade(0, 1f);
        Invoke("DisableObject", 1.1f);
    }

    void DisableObject()
    {
        gameObject.SetActive(false);
    }

}
