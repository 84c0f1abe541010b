/*
 * Keeps the stage's hexagon blocks in a dictionary keyed by coordinate and answers grid queries
 * over it. Initialize has to run first. It rebuilds the board through the builder, registers each
 * child block, and links every block to whichever blocks lie one step away in the six hex
 * directions. The flood fill, the list getters and the lock helpers all read that dictionary. Save
 * and load persist only each block's level per coordinate, through ES3 under a single key.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockStageManager : Singleton<BlockStageManager>
{
    /// <summary>
    /// ClearScenarioBlockStageData deletes this same key, which drops every saved level at once.
    /// </summary>
    public const string ScenarioModeBlocksSaveKey = "HXD_SCENARIO_BLOCKS";

    public Vector3Int blockMaxCoordinate;
    public Vector3Int blockMinCoordinate;

    public BlockBuilder blockBuilder;

    /// <summary>
    /// Filled only by Initialize, so every query below sees an empty board until it has run.
    /// </summary>
    private Dictionary<Vector3, HexagonBlock> blocks = new Dictionary<Vector3, HexagonBlock>();

    protected override void Start()
    {
        base.Start();
    }


    public static void ClearScenarioBlockStageData()
    {
        ES3.DeleteKey(ScenarioModeBlocksSaveKey);
    }

    /// <summary>
    /// Stores levels only, keyed by each block's own coordinate; buffers, neighbors and other block
    /// state are not saved.
    /// </summary>
    public void SaveScenarioBlocks()
    {
        var saveData = new Dictionary<Vector3, int>();

        foreach(KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            saveData.Add(pair.Value.coordnates, pair.Value.BlockLevel);
        }

        ES3.Save<Dictionary<Vector3, int>>(ScenarioModeBlocksSaveKey, saveData);
    }

    /// <summary>
    /// Applies saved levels only to blocks that already exist, so Initialize must run first. Saved
    /// coordinates with no matching block are skipped, and nothing happens when the key is missing.
    /// </summary>
    public void LoadScenarioBlocks()
    {
        if(ES3.KeyExists(ScenarioModeBlocksSaveKey))
        {
            Dictionary<Vector3, int> loadData = ES3.Load<Dictionary<Vector3, int>>(ScenarioModeBlocksSaveKey);

            foreach(KeyValuePair<Vector3, int> pair in loadData)
            {
                if(blocks.ContainsKey(pair.Key))
                {
                    blocks[pair.Key].SetBlockLevel(pair.Value);
                    blocks[pair.Key].monsterBlock.SetLevel(pair.Value);
                }
            }
        }
    }

    /// <summary>
    /// Only direct children of this object that carry a HexagonBlock are registered; two blocks
    /// sharing a coordinate make Add throw.
    /// </summary>
    public void Initialize()
    {
        blockBuilder.Clear();
        blockBuilder.Build();

        blocks.Clear();
        // 블럭 아이템 세팅
        for (int i = 0; i < transform.childCount; i++)
        {
            HexagonBlock block = transform.GetChild(i).GetComponent<HexagonBlock>();

            if (block != null)
            {
                blocks.Add(block.coordnates, block);
            }
        }

        foreach (var pair in blocks)
        {
            var center = pair.Value;
            center.neighbors.Clear();

            // Index i is cast to BlockDirection, so the order of NeighborDirectionNormal has to
            // match that enum. Blocks on the edge of the board get fewer than six neighbors.
            for (int i = 0; i < 6; i++)
            {
                Vector3 targetDir = pair.Value.coordnates + HexagonCoordiates.NeighborDirectionNormal[i];

                if (blocks.ContainsKey(targetDir))
                {
                    center.neighbors.Add(new NeighborBlock((BlockDirection)i, blocks[targetDir]));
                }
            }
        }
    }

    /// <summary>
    /// Returns the size of the largest connected group of empty blocks. Visited flags are cleared
    /// once rather than per start, so each region is counted by the first block that reaches it and
    /// later starts inside it return 0. Example: empty regions of 3 and 5 blocks give 5.
    /// </summary>
    public int GetMaxLengthOfContinousEmptyBlock()
    {
        int length = 0;

        ClearVisited();

        foreach (KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            int newLen = GetEmptyBlockLength(pair.Value, 0);
            if (newLen > length)
            {
                length = newLen;
            }
        }

        return length;
    }

    /// <summary>
    /// 모든 블럭의 텍스트 UI를 갱신합니다.
    /// </summary>
    public void UpdateAllBlocks()
    {
        foreach (var pair in blocks)
        {
            pair.Value.UpdateUI();
        }
    }

    /// <summary>
    /// Depth-first count that threads the running total through the recursion. A visited or
    /// non-empty block returns the total unchanged, and non-empty blocks are still marked visited
    /// so they are not tested again. Each visited block's text color is reset to white, and
    /// recursion depth can reach the region size.
    /// </summary>
    private int GetEmptyBlockLength(HexagonBlock block, int length)
    {
        if (block.visited)
        {
            return length;
        }

        block.blockDataText.color = Color.white;

        block.visited = true;
        if (block.IsEmptyBlock())
        {
            length += 1;
        }
        else
        {
            return length;
        }

        for (int i = 0; i < block.neighbors.Count; i++)
        {
            HexagonBlock neighbor = block.neighbors[i].block;

            if (neighbor.visited || !neighbor.IsEmptyBlock()) continue;

            length = GetEmptyBlockLength(neighbor, length);
        }

        return length;
    }

    public List<HexagonBlock> GetNonEmptyBlockList()
    {
        List<HexagonBlock> list = new List<HexagonBlock>();

        foreach (KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            if (!pair.Value.IsEmptyBlock())
            {
                list.Add(pair.Value);
            }
        }

        return list;
    }

    public List<HexagonBlock> GetAllBlockList()
    {
        List<HexagonBlock> list = new List<HexagonBlock>();

        foreach (KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            list.Add(pair.Value);
        }

        return list;
    }

    public void ClearVisited()
    {
        foreach (KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            pair.Value.visited = false;
        }
    }

    public void ClearRelativeDepth()
    {
        foreach (KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            pair.Value.relativeDepth = 0;
        }
    }

    public List<HexagonBlock> GetAllEmptyBlock()
    {
        List<HexagonBlock> list = new List<HexagonBlock>();

        foreach (KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            if (pair.Value.IsEmptyBlock())
            {
                list.Add(pair.Value);
            }
        }

        return list;
    }

    /// <summary>
    /// Matches on the exact runtime type name from GetType().ToString(), which includes any
    /// namespace, so subclasses of the named type are not included.
    /// </summary>
    public List<HexagonBlock> GetAllBuffedBlock(string objectTypeString)
    {
        List<HexagonBlock> list = new List<HexagonBlock>();

        foreach (KeyValuePair<Vector3, HexagonBlock> pair in blocks)
        {
            if(pair.Value.currentBuffer.GetType().ToString() == objectTypeString)
            {
                list.Add(pair.Value);
            }
        }

        return list;
    }

    public int TotalBlockCount()
    {
        return blocks.Count;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a coordinate that has no block.
    /// </summary>
    public HexagonBlock GetBlock(Vector3 coord)
    {
        return blocks[coord];
    }

    /// <summary>
    /// Only disables buttons. With IsReverse, every block not in lockTargets is disabled;
    /// otherwise, listed coordinates that exist are disabled. Nothing is re-enabled here; UnlockAll
    /// does that.
    /// </summary>
    public void LockBlockStageBlock(List<Vector3> lockTargets, bool IsReverse = false)
    {
        if(IsReverse)
        {
            foreach(var pair in blocks)
            {
                if(!lockTargets.Contains(pair.Key))
                {
                    pair.Value.button.IsEnable = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < lockTargets.Count; i++)
            {
                if (blocks.ContainsKey(lockTargets[i]))
                {
                    blocks[lockTargets[i]].button.IsEnable = false;
                }
            }
        }
    }

    public void UnlockAll()
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            foreach (var pair in blocks)
            {
                pair.Value.button.IsEnable = true;
            }
        }
    }
}
