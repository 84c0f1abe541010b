/*
 * Serializable loot entry holding an item id, a count range and a weight; each roll is kept in
 * LastItemCount.
 */
using UnityEngine;

[System.Serializable]
public class GotchaItemData
{
    public string ItemId;
    public int MinCount;
    public int MaxCount;
    public float Weight;
    public int LastItemCount = 0;

    public GotchaItemData()
    { }

    public GotchaItemData(string id, int min, int max, float w)
    {
        ItemId = id;
        MinCount = min;
        MaxCount = max;
        Weight = w;
    }

    public int GetCount()
    {
        // Integer Random.Range excludes its max, so min 1 and max 3 rolls only 1 or 2.
        LastItemCount = Random.Range(MinCount, MaxCount);
        return LastItemCount;
    }
}
