/*
 * Skill step that turns randomly chosen board blocks into stone, rolling a target count from the
 * level's min/max range. A candidate is rejected without using up an attempt if it is empty while
 * the board has minimumEmptyBlockCount or fewer empty blocks. It is also rejected if it already
 * holds a stone buffer. Otherwise the block is cleared, broken and given a pooled stone buffer.
 * Every picked block leaves the list, so the loop stops at the count or when candidates run out.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MakeStoneBlock", menuName = "Skill/BaseSkills/MakeStoneBlock")]
public class SkillMakeStoneBlock : BaseSkill
{
    public GameObject StoneBlockPrefab;
    public Vector2Int[] TargetMinMaxCountByLevel;
    public Vector2Int currentMinMaxCount;
    [SerializeField]
    List<HexagonBlock> blockTargets = new List<HexagonBlock>();

    /// <summary>
    /// With the default of 5, an empty block is converted only while at least 6 empty blocks exist.
    /// </summary>
    public int minimumEmptyBlockCount = 5;

    public void SetTargets(Vector2Int minMax)
    {
        currentMinMaxCount = minMax;
    }

    public override void Run(Action callback, int skill_id, int skill_level)
    {
        blockTargets.Clear();
        blockTargets = BlockStageManager.Instance.GetAllBlockList();
        Debug.Log("Make Stone block :: BlockTargets Count = " + blockTargets.Count);

        currentMinMaxCount = TargetMinMaxCountByLevel[skill_level - 1];
        // The maximum is exclusive, and skill_level 1 reads index 0.
        int makeCount = UnityEngine.Random.Range(currentMinMaxCount.x, currentMinMaxCount.y);

        for (int i = 0; i < makeCount; ++i)
        {
            if (blockTargets.Count == 0)
            {
                break;
            }
            HexagonBlock block = blockTargets[UnityEngine.Random.Range(0, blockTargets.Count)];

            if( block.IsEmptyBlock() )
            {
                // The empty count is read for each empty candidate, not once before the loop.
                int emptyCount = BlockStageManager.Instance.GetAllEmptyBlock().Count;
                if ( emptyCount <= minimumEmptyBlockCount)
                {
                    blockTargets.Remove(block);
                    // Undoing the increment keeps rejections from consuming the target count.
                    i--;
                    continue;
                }
            }

            if (block.currentBuffer != null)
            {
                if( block.currentBuffer.GetComponent<StoneBlock>() != null)
                {
                    blockTargets.Remove(block);
                    i--;
                    continue;
                }                
            }

            block.ForceClearImmediate();
            
            // The stone buffer is attached only after the block has been force-cleared and broken.
            block.BreakBlock();

            GameObject stoneObj = ObjectPool.current.GetObject(StoneBlockPrefab);
            block.AddBlockBuffer(stoneObj.GetComponent<BlockBuffer>());
            blockTargets.Remove(block);
        }
        callback();
    }

}
