/*
 * Keeps the player's owned block monsters (level and piece count per monster id) and a party deck
 * of monster ids, each saved through ES3 under its own key. Awake loads the ownership map before
 * the deck, because a first-run deck creates ownership entries through UpdateData, and that needs
 * the map to exist. Every ownership change goes through UpdateData, which writes the whole map to
 * storage and then raises OnUpdated. Deck edits save the deck list and raise OnPlayerDeckUpdated
 * with the slot's grade.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Value type, so reading an entry from the dictionary gives a copy. Callers change that copy and
/// hand it back through UpdateData for the change to be stored.
/// </summary>
[System.Serializable]
public struct SD_MonsterInfo
{
    public int monster_id;
    public int level;
    public int count;

    public SD_MonsterInfo(int _id, int _level, int _count)
    {
        monster_id = _id;
        level = _level;
        count = _count;
    }

    /// <summary>
    /// A monster counts as present if it has any pieces or is above level 1. The default entry
    /// (level 1, 0 pieces) made for unseen monsters is therefore not enabled.
    /// </summary>
    public bool IsEnable()
    {
        return count > 0 || level > 1;
    }
}

public class BlockMonsterListDM : Singleton<BlockMonsterListDM>
{
    /// <summary>
    /// ES3 keys for the ownership map and for the deck list.
    /// </summary>
    public static string SaveKey = "BMLDM";
    public static string DeckSaveKey = "MonsterDeckKey";

    /// <summary>
    /// Set to true by LoadData once the monsters map exists, whether it was loaded or newly
    /// created.
    /// </summary>
    public bool DataLoaded;

    /// <summary>
    /// Monster id to its saved state. It is null until LoadData runs, so every other method depends
    /// on LoadData having run first.
    /// </summary>
    private Dictionary<int, SD_MonsterInfo> monsters;
    List<int> playerMonsterDeck = new List<int>();
    public List<int> defaultMonsterDeck;
    /// <summary>
    /// Used only to fill an empty deck with this many zero ids.
    /// </summary>
    public const int playerMonsterDeckSize = 7; // 파티 몬스터 덱 사이즈

    public System.Action<SD_MonsterInfo> OnUpdated;
    public System.Action<int> OnPlayerDeckUpdated;

    private void Awake()
    {
        LoadData();
        LoadPlayerMonsterDeck();

        // Any deck monster whose saved level is at or above MAX_LEVEL is set to exactly MAX_LEVEL
        // and saved. Levels below the cap are left alone.
        for (int i = 0; i < playerMonsterDeck.Count; i++)
        {
            if(monsters.ContainsKey(playerMonsterDeck[i]) && monsters[playerMonsterDeck[i]].level >= BlockMonsterData.MAX_LEVEL)
            {
                SD_MonsterInfo info = monsters[playerMonsterDeck[i]];
                info.level = BlockMonsterData.MAX_LEVEL;
                UpdateData(info);
            }
        }
    }

    public void LoadPlayerMonsterDeck()
    {
        if (ES3.KeyExists(DeckSaveKey))
        {
            playerMonsterDeck = ES3.Load<List<int>>(DeckSaveKey);
            Debug.Log("플레이어 덱 정보 로드");
        }
        else
        {
            Debug.Log("플레이어 덱 정보 초기화");

            // First run: the deck becomes the defaultMonsterDeck list object itself. Each of its
            // monsters gets an entry at level 1 with 1 piece, and each UpdateData call saves the
            // map.
            playerMonsterDeck = defaultMonsterDeck;
            for (int i = 0; i < playerMonsterDeck.Count; i++)
            {
                UpdateData(new SD_MonsterInfo(playerMonsterDeck[i], 1, 1));
            }

            SavePlayerMonsterDeck();
        }

        // If either path leaves the list empty, it is filled with playerMonsterDeckSize zero ids,
        // so UpdatePlayerDeck can index slots 0 to 6.
        if(playerMonsterDeck.Count == 0)
        {
            for (int i = 0; i < playerMonsterDeckSize; i++)
            {
                playerMonsterDeck.Add(0);
            }
        }
    }

    /// <summary>
    /// Returns the live list. Changes made through it alter the deck in memory but are saved only
    /// by SavePlayerMonsterDeck.
    /// </summary>
    public List<int> GetPlayerMonsterDeck()
    {
        return playerMonsterDeck;
    }

    public void SavePlayerMonsterDeck()
    {
        ES3.Save(DeckSaveKey, playerMonsterDeck);
        Debug.Log("플레이어 덱 정보 저장");
    }

    public void LoadData()
    {
        if (ES3.KeyExists(SaveKey))
        {
            monsters = ES3.Load<Dictionary<int, SD_MonsterInfo>>(SaveKey);
            Debug.Log("몬스터 보유 정보 로드");
        }
        else
        {
            Debug.Log("저장된 몬스터 보유 정보 없음. 초기화.");
            monsters = new Dictionary<int, SD_MonsterInfo>();
        }

        DataLoaded = true;
    }

    public void SaveData()
    {
        ES3.Save(SaveKey, monsters);
        Debug.Log("몬스터 보유 정보 저장!");
    }

    /// <summary>
    /// A known id returns a copy of its stored entry. An unknown id that exists in the
    /// BlockMonsterData database gets a level 1, 0-piece entry added to the map in memory, which is
    /// written only by a later SaveData. Any other id gets the same default, which is not stored.
    /// </summary>
    public SD_MonsterInfo GetMonsterSD(int _id)
    {
        if (monsters.ContainsKey(_id))
        {
            return monsters[_id];
        }
        else
        {
            if (GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(_id.ToString()) != null)
            {
                monsters.Add(_id, new SD_MonsterInfo(_id, 1, 0));
                return monsters[_id];
            }
            else
            {
                Debug.Log("찾고자하는 몬스터의 정보가 없습니다.");
                return new SD_MonsterInfo(_id, 1, 0);
            }
        }
    }

    /// <summary>
    /// Inserts or replaces the entry by monster_id, saves the whole map, then notifies listeners
    /// with the new value.
    /// </summary>
    public void UpdateData(SD_MonsterInfo _data)
    {
        if (!monsters.ContainsKey(_data.monster_id))
        {
            Debug.Log("정보를 새로 추가합니다.");
            monsters.Add(_data.monster_id, _data);
        }
        else
        {
            monsters[_data.monster_id] = _data;
        }

        SaveData();

        OnUpdated?.Invoke(_data);
    }

    /// <summary>
    /// Subtracts the piece cost for the monster's grade at its current level, then raises the level
    /// by one. Example: level 2 with 30 pieces and a cost of 20 becomes level 3 with 10 pieces. At
    /// MAX_LEVEL nothing changes. Whether enough pieces exist is checked separately, by
    /// CheckCanLevelup.
    /// </summary>
    public void MonsterLevelUp(int _id)
    {
        if (monsters.ContainsKey(_id))
        {
            SD_MonsterInfo info = monsters[_id];
            BlockMonsterData data = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(_id.ToString());

            if (info.level < BlockMonsterData.MAX_LEVEL)
            {
                Debug.Log(_id + " 레벨업!");
                info.count -= GameDatabase<BlockMonsterUpgradeData, BlockMonsterUpgradeTable>.Instance.GetPieceRequireCount(data.grade, info.level);
                info.level++;

                UpdateData(info);
            }
            else
            {
                Debug.LogWarning("최대 레벨입니다.");
            }

        }
        else
        {
            // A monster not in the map starts from level 1 with 0 pieces, has the level 1 cost
            // subtracted, and is stored at level 2.
            Debug.Log(_id + " 레벨업 - 신규 몬스터!");
            SD_MonsterInfo info = new SD_MonsterInfo(_id, 1, 0);
            BlockMonsterData data = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(_id.ToString());

            info.count -= GameDatabase<BlockMonsterUpgradeData, BlockMonsterUpgradeTable>.Instance.GetPieceRequireCount(data.grade, info.level);
            info.level++;

            UpdateData(info);
        }
    }

    /// <summary>
    /// Adds count to the monster's pieces. If the monster is not in the map, it first creates a
    /// level 1 entry with 0 pieces, then stores and saves the result through UpdateData.
    /// </summary>
    public void AddMonsterBlockPiece(int _id, int count)
    {
        if (monsters.ContainsKey(_id))
        {
            Debug.Log(_id + " 조각 추가!");
            SD_MonsterInfo info = monsters[_id];

            info.count += count;
            UpdateData(info);
        }
        else
        {
            Debug.Log(_id + " 조각 추가!222");
            SD_MonsterInfo info = new SD_MonsterInfo(_id, 1, 0);

            info.count += count;
            UpdateData(info);
        }
    }

    /// <summary>
    /// True only when the monster is in the map, is below MAX_LEVEL, and holds at least the piece
    /// cost for its grade and current level. For example, a cost of 20 with exactly 20 pieces
    /// returns true.
    /// </summary>
    public bool CheckCanLevelup(int _id)
    {
        if (!monsters.ContainsKey(_id))
        {
            return false;
        }

        if (monsters[_id].level >= BlockMonsterData.MAX_LEVEL)
        {
            return false;
        }

        if (monsters.ContainsKey(_id))
        {
            BlockMonsterData data = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(_id.ToString());
            int requireCount = GameDatabase<BlockMonsterUpgradeData, BlockMonsterUpgradeTable>.Instance.GetPieceRequireCount(data.grade, monsters[_id].level);

            if (requireCount <= monsters[_id].count)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The grade picks slot grade - 1, so grade 1 writes slot 0 and grade 7 writes slot 6. Grades
    /// outside the deck's range throw.
    /// </summary>
    public void UpdatePlayerDeck(SD_MonsterInfo info, int grade)
    {
        playerMonsterDeck[grade - 1] = info.monster_id;
        SavePlayerMonsterDeck();

        OnPlayerDeckUpdated?.Invoke(grade);
    }
}
