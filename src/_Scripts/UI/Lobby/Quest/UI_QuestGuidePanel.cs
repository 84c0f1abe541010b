/*
 * Opens the quest guide screen through UIController, optionally switching to a given tab first;
 * the canvas pair is fetched in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_QuestGuidePanel : Singleton<UI_QuestGuidePanel>
{
    UI_CanvasCameraPair pair;

    public TabPanel tabPanel;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
    }

    public void Show(int tabIndex)
    {
        tabPanel.TabSelect(tabIndex);
        Show();
    }

    public void Show()
    {
        Singleton<UIController>.Instance.AddUI(pair);
    }
}
