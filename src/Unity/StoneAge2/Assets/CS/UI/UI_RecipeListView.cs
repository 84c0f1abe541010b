/// <summary>
/// 식당의 레시피 리스트
/// </summary>
public class UI_RecipeListView : BaseListView<UI_RecipeListItem>
{
    /// <summary>
    /// Adds one entry per key of the recipe database, each through AddItem(string) and so with a
    /// count of one.
    /// </summary>
    public override void BuildList()
    {
        foreach (var recipe in GameDatabase<RecipeData, RecipeDatabase>.Instance.GetDataBase())
        {
            AddItem(recipe.Key);
        }
    }

    public override void AddItem(UI_RecipeListItem item)
    {
        ItemList.Add(item);
    }

    /// <summary>
    /// The count is ignored; the item is added as given.
    /// </summary>
    public override void AddItem(UI_RecipeListItem item, int count)
    {
        ItemList.Add(item);
    }

    public override void AddItem(string item_id)
    {
        AddItem(item_id, 1);
    }

    public override void AddItem(string item_id, int count)
    {
        UI_RecipeListItem item = MakeItem(item_id, count);
        // Replaces the id the item was made from with the id held in its item data.
        item.ItemId = item.ItemData.ItemId;     // 조리하면 얻는 요리 아이템
        item.Count = count;
        item.SetPopupParent(transform);
        ItemList.Add(item);
    }
}
