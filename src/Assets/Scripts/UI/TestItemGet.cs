/*
 * Button handler that fills an item panel with the same item entry added twice, then shows it.
 */
using UnityEngine;


public class TestItemGet : MonoBehaviour {
    public string item_id;
    public int count;
    public UI_GetItemEventPanel panel;

    public void OnClick()
    {
        panel.ClearItemList();
        panel.AddItemData(item_id, count);
        panel.AddItemData(item_id, count);
        panel.Show(null);
    }
    
}
