using System.Collections.Generic;
/// <summary>
/// 플레이 중 획득하는 데이터
/// </summary>
[System.Serializable]
public struct GamePlayData{

    public uint Score;
    public int GoldWallet;
    /// <summary>
    /// 처치한 적 데이터 리스트
    /// </summary>
    public List<int> KilledEnemyList;
    /// <summary>
    /// 획득한 아이템 리스트
    /// </summary>
    public List<InventoryItemData> LootedItems;

    /// <summary>
    /// Score and GoldWallet always start at 0 whatever is passed. The lists are created so callers
    /// can add to them at once.
    /// </summary>
    public GamePlayData(uint score, int _goldWallet) {
        Score = 0;
        GoldWallet = 0;
        KilledEnemyList = new List<int>();
        LootedItems = new List<InventoryItemData>();
    }
}
