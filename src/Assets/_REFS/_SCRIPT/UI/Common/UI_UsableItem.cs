using UnityEngine;

/// <summary>
/// 인게임 인벤토리 칸. 아이템을 사용하면 그 아이템의 스킬을 플레이어가 쓰고 하나 줄인다.
/// </summary>
public class UI_UsableItem : UI_ItemInfoItem
{
    public System.Action<UI_UsableItem> OnItemUse;

    /// <summary>
    /// 빈 칸으로 (사용 콜백도 비운다)
    /// </summary>
    public new void SetEmpty()
    {
        base.SetEmpty();
        OnItemUse = null;
    }

    /// <summary>
    /// 아이템 사용 (칸의 OnClick에 연결)
    /// </summary>
    public void Use()
    {
        BaseItemData data = GetItemData();
        if (data == null)
            return;

        Singleton<ItemInventory>.Instance.ReduceItem(data.DataID, 1);
        Singleton<PlayManager>.Instance.itemUseCount++;
        Singleton<SkillManager>.Instance.UseItemSkill(null, Singleton<BattleManager>.Instance.player.controller, data.SkillId, 1);

        if (OnItemUse != null)
            OnItemUse(this);
    }
}
