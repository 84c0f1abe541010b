/*
 * Skill step that places ice buffers on randomly chosen non-empty board blocks. It reads the
 * level's min/max range, rolls a target count, and picks random candidates, skipping blocks that
 * already carry a buffer without using up an attempt. Every picked block leaves the candidate
 * list, so the loop ends at the count or when candidates run out.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MakeIceBlock", menuName = "Skill/BaseSkills/MakeIceBlock")]
public class SkillMakeIceBlock : BaseSkill
{
    public GameObject IceBlockPrefab;
    //얼릴수 있는 블럭의 수
    public Vector2Int[] TargetMinMaxCountByLevel;
    public Vector2Int currentMinMaxCount;
    [SerializeField]
    List<HexagonBlock> blockTargets = new List<HexagonBlock>();

    public void SetTargets( Vector2Int minMax )
    {
        currentMinMaxCount = minMax;
    }

    public override void Run(Action callback, int skill_id, int skill_level)
    {
        blockTargets.Clear();
        blockTargets = BlockStageManager.Instance.GetNonEmptyBlockList();
        Debug.Log("BlockTargets Count = " + blockTargets.Count);

        // skill_level is 1-based, so level 1 reads index 0.
        currentMinMaxCount = TargetMinMaxCountByLevel[skill_level - 1];
        // The integer Random.Range excludes its maximum, so (2,5) yields 2, 3 or 4.
        int makeCount = UnityEngine.Random.Range(currentMinMaxCount.x, currentMinMaxCount.y);
        Debug.Log("아이스블럭 생성 목표 : " + makeCount);

        for (int i=0;i< makeCount; ++i)
        {
            if (blockTargets.Count == 0)
            {
                break;
            }
            HexagonBlock block = blockTargets[UnityEngine.Random.Range(0, blockTargets.Count)];

            if (block.IsBuffExist())
            {
                Debug.Log("이미 버퍼가 있는 블록 : " + block.gameObject.name);
                blockTargets.Remove(block);
                // Undoing the increment keeps a rejected block from counting; the loop still ends
                // because the list shrinks every pass.
                i--;
                continue;
            }

            GameObject iceObj = ObjectPool.current.GetObject(IceBlockPrefab);
            block.AddBlockBuffer(iceObj.GetComponent<BlockBuffer>());
            blockTargets.Remove(block);
        }
        // The callback is invoked without a null check, so it must be non-null here.
        callback();
    }

}
