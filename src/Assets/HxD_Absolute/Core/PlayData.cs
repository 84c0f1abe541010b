using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 플레이 씬에서 사용하는 변수들 관리
/// </summary>
public class PlayDataController : Singleton <PlayDataController>{
    /// <summary>
    /// 점수 변경시 호출
    /// </summary>
    public Action <uint> OnScoreChanged;
    /// <summary>
    /// 게임 플레이 중 획득하는 데이터
    /// </summary>
    GamePlayData playData = new GamePlayData(0, 0);
	/// <summary>
	/// 어둠의 별 갯수
    /// - 이번 게임 플레이 중 획득한 갯수 / 누적 보유량 아님
	/// </summary>
    public int DarkStarCount;
    /// <summary>
    /// 플레이 점수
    /// </summary>
    public uint Score {
        get {
            return playData.Score;
        }

        // The event fires after the value is stored and passes the stored score, so listeners
        // always see the new value.
        set {
            playData.Score = value;
            if (OnScoreChanged != null) {
                OnScoreChanged(playData.Score);
            }
        }
    }

    public int GoldWallet {
        get { return playData.GoldWallet; }
        set { playData.GoldWallet = value; }
    }
    /// <summary>
    /// 보상계수
    /// </summary>
    public float BonusRate;
    /// <summary>
    /// 레벨 별 골드 획득 설정값
    /// </summary>
    public Vector2Int[] GoldCreateMinMaxByLevel = new Vector2Int[PlayerDataManager.MaxLevel];
    /// <summary>
    /// 레벨 별 영혼석 획득 설정값
    /// </summary>
    public Vector2Int[] SoulCrystalCreateMinMaxByLevel = new Vector2Int[PlayerDataManager.MaxLevel];

    /// <summary>
    /// Rates add up rather than compound: two calls with 0.1 give 0.2.
    /// </summary>
    public void AddBonusRate(float rate) {
        BonusRate += rate;
    }

    /// <summary>
    /// The bonus part is cut toward zero before adding. For example, 100 gold at 0.25 gives 125,
    /// and 10 gold at 0.15 gives 11.
    /// </summary>
    public int GetGoldWalletResult () {

        return GoldWallet + (int)(GoldWallet*BonusRate);
    }

    public void AddLootedItem (InventoryItemData item) { playData.LootedItems.Add(item); }

    public List<InventoryItemData> GetLootedItemList () {

        return playData.LootedItems;
    }
    /// <summary>
    /// 아이템 드랍 여부 체크하는 함수
    /// </summary>
    public BaseItemData ItemDropCheck (string monster_id, Vector3 position) {
        BlockMonsterData monster = BlockMonsterDataManager.Instance.GetObject(monster_id);
        if (monster != null) {
            // An empty DropItemId means the monster has no drop.
            if (!monster.DropItemId.Equals(string.Empty)) {
                // 몬스터 아이템 드랍 id 값을 가지고 있으면 아이템 정보를 받아온다.
                BaseItemData dropItem = ItemDatabase.Instance.GetObject(monster.DropItemId);

                // 아이템 드랍 찬스 확률 판정 ( 0.3 = 30% )
                if (UnityEngine.Random.value <= dropItem.DropChance)
                {
                    // 아이템 드랍 콘솔 출력
                    Debug.Log("아이템 드랍 됨 : " + TranslateTextDataManager.Instance.GetNonParamText(dropItem.NameTextId));
                    // The drop is recorded in the looted list with count 1 before it is returned.
                    AddLootedItem(new InventoryItemData(dropItem.DataID, 1));
                    return dropItem;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// 레벨 별 골드 생성
    /// </summary>
    public void CreateGold (int monsterLevel) {
        // Only the upper bound is clamped. Levels past the table use the last entry.
        if (monsterLevel >= GoldCreateMinMaxByLevel.Length) {
            Debug.LogWarning("몬스터 레벨이 골드 획득 MinMax 설정값 보다 큽니다.");
            monsterLevel = GoldCreateMinMaxByLevel.Length - 1;
        }
        Vector2Int minMax = GoldCreateMinMaxByLevel[monsterLevel];
        // Integer Random.Range excludes the max. A (5, 10) entry yields 5 to 9, and equal x and y
        // yield x.
        int gold = UnityEngine.Random.Range(minMax.x, minMax.y);
        Debug.Log("골드 획득 : " +  gold);
        GoldWallet += gold;
    }
    /// <summary>
    /// 레벨 별 영혼석 생성
    /// </summary>
    public void CreateSoulCrystal (int monsterLevel) {
        if (monsterLevel >= SoulCrystalCreateMinMaxByLevel.Length) {
            Debug.LogWarning("몬스터 레벨이 영혼석 획득 MinMax 설정값 보다 큽니다.");
            monsterLevel = SoulCrystalCreateMinMaxByLevel.Length - 1;
        }
        Vector2Int minMax = SoulCrystalCreateMinMaxByLevel[monsterLevel];
        int soul = UnityEngine.Random.Range(minMax.x, minMax.y);
        Debug.Log("영혼석 획득 : " +  soul);
        // Soul crystals go into the looted item list, not into a wallet.
        AddLootedItem(new InventoryItemData(Prefixes.AssetItemIds[2], soul));
    }
}
