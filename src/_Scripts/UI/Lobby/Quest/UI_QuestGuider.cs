/*
 * Shows a collapsible quest list: the button toggles the list panel and swaps its sprite. Items
 * are created from quest ids through AddItem(string), which takes an item from the base MakeItem,
 * shows it and appends it to ItemList.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_QuestGuider : BaseListView<UI_QuestGuiderListItem>
{
    public GameObject QuestListPanel;
    public Button ExpandButton;
    public Sprite ButtonExpandedSprite;
    public Sprite ButtonCollapsedSprite;

    /// <summary>
    /// Starts expanded; Start applies this state once.
    /// </summary>
    bool Expanded = true;

    protected override void Start()
    {
        base.Start();
        UpdateUI();
    }

    public void OnExpandButtonClick()
    {
        Expanded = !Expanded;
        UpdateUI();
    }

    private void UpdateUI()
    {
        QuestListPanel.SetActive(Expanded);

        // While expanded the button shows the collapse sprite, and while collapsed it shows the
        // expand sprite.
        if(Expanded)
        {
            ExpandButton.image.sprite = ButtonCollapsedSprite;
        }
        else
        {
            ExpandButton.image.sprite = ButtonExpandedSprite;
        }
    }

    public override void BuildList()
    {
    }

    public override void AddItem(UI_QuestGuiderListItem item)
    {
    }

    public override void AddItem(UI_QuestGuiderListItem item, int count)
    {
    }

    public override void AddItem(string item_id, int count)
    {
    }

    public override void AddItem(string item_id)
    {
        UI_QuestGuiderListItem go = MakeItem(item_id);
        go.gameObject.SetActive(true);
        ItemList.Add(go);
    }
}
