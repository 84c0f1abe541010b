/*
 * Puzzle skills that act only when IsUsable passes, call base.Run first and finish with
 * SkillExecute. Downgrader, Extract and Upgrader share a targeting flow: show the prepare panel
 * with guide text and OnCancel, open BLOCK_SELECT for one block, and on selection either apply the
 * effect, close the panel and execute, or re-open selection for a block that does not qualify.
 * Downgrader and Upgrader hand the changed block to PuzzleProcessManager after its animation. Fury
 * clears up to three random blocks and ManaPotion adds a share of max mana, both without
 * targeting.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleSkill_Downgrader : BasePuzzleSkill
{
    public TranslateTextData SkillGuideTextData;

    /// <summary>
    /// Block picked in OnBlockSelected, read back when the animation ends.
    /// </summary>
    private HexagonBlock currentBlock;

    public override void Run()
    {
        if (IsUsable())
        {
            base.Run();

            Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ShowPanel(GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(SkillGuideTextData), OnCancel);
            // A call count of 1 means one block is picked, read below as block[0].
            Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_SELECT, 1, OnBlockSelected);
        }
    }

    public void OnCancel()
    {
        // Ends the selection and resumes puzzle play before the skill's own Cancel.
        Singleton<BlockInterfaceManager>.Instance.CancelLast();
        Cancel();
    }

    private void OnBlockSelected(bool selected, List<HexagonBlock> block)
    {
        if (selected)
        {
            // A level-1 block cannot go lower: the pick is refused and selection re-opens with the
            // panel still shown.
            if (block[0].BlockLevel > 1)
            {
                currentBlock = block[0];
                block[0].DowngradeBlockLevelImmediate();
                // Animates to the new level; OnUpgradeComplete runs when it ends.
                block[0].monsterBlock.StartUpgradeAnimation(block[0].BlockLevel, OnUpgradeComplete);
                Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ClosePanel();
                SkillExecute();
            }
            else
            {
                // Re-opening goes through SetInterfaceState, which clears the old subscription
                // before setting this callback again.
                Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_SELECT, 1, OnBlockSelected);
            }
        }
    }

    private void OnUpgradeComplete()
    {
        List<HexagonBlock> blocks = new List<HexagonBlock>();
        Queue<int> queue = new Queue<int>();
        blocks.Add(currentBlock);
        queue.Enqueue(currentBlock.BlockLevel);
        // Sends the one block with its level as a queue of one, passing false where
        // TempBlockUpgrader passes true.
        Singleton<PuzzleProcessManager>.Instance.SetBlocks(blocks, queue, false);
    }
}

public class PuzzleSkill_Extract : BasePuzzleSkill
{
    public TranslateTextData SkillGuideTextData;

    /// <summary>
    /// Bonus per level, read at skillLevel - 1, so level 1 uses entry 0.
    /// </summary>
    public float[] addDamageByLevel;
    public Buff_Extract atkIncreaseBuffPrefab;

    public override void Run()
    {
        if (IsUsable())
        {
            base.Run();

            Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ShowPanel(GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(SkillGuideTextData), OnCancel);
            Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_SELECT, 1, OnBlockSelected);
        }
    }

    public void OnCancel()
    {
        Singleton<BlockInterfaceManager>.Instance.CancelLast();
        Cancel();
    }

    private void OnBlockSelected(bool selected, List<HexagonBlock> block)
    {
        if (selected)
        {
            // Counts the chosen block plus each neighbour that is actually cleared.
            int extractCount = 0;
            block[0].ClearImmediate();
            block[0].ClearBlock(block[0].BlockLevel);
            extractCount++; // ①-선택된 블록 추출 블록 수 증가

            for (int i = 0; i < block[0].neighbors.Count; i++)
            {
                // Empty neighbours (level 0) are skipped and not counted.
                if (block[0].neighbors[i].block.BlockLevel == 0)
                    continue;

                // A buffed neighbour is cleared and counted only if its buff is breakable;
                // otherwise it is left as it is.
                if (block[0].neighbors[i].block.IsBuffExist()) // 버프여부확인-있으면 풀기 가능한지 판별
                {
                    if (block[0].neighbors[i].block.IsBufferBreakable())
                    {
                        extractCount++; // ②-선택된 블록 주변른 블록 중 버프가 있으면서 풀 수 있으면 추출 블록 수 증가
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    extractCount++; // ②-선택된 블록 주변른 블록 중 버프가 없으면 추출 블록 수 증가
                }

                block[0].neighbors[i].block.ClearImmediate();
                block[0].neighbors[i].block.ClearBlock(block[0].neighbors[i].block.BlockLevel);
            }

            Debug.Log("추출된 블록 수 = " + extractCount);
            // The buff object comes from ObjectPool and is activated before it is given to the
            // player.
            HXBaseBuff buff = ObjectPool.current.GetObject(atkIncreaseBuffPrefab.gameObject).GetComponent<HXBaseBuff>();
            buff.gameObject.SetActive(true);
            // Rate is bonus times count, e.g. 0.1 at level 1 with 4 cleared blocks gives 0.4.
            buff.GetComponent<Buff_Extract>().atkIncreaseRate = (addDamageByLevel[skillLevel - 1]) * extractCount;
            player.skillController.AddBuff(buff, buff.skill_id, skillLevel);

            Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ClosePanel();
            SkillExecute();
        }
    }
}

public class PuzzleSkill_Fury : BasePuzzleSkill
{
    /// <summary>
    /// Candidate list; each Run replaces it with the stage's block list.
    /// </summary>
    private List<HexagonBlock> blockTargets = new List<HexagonBlock>();

    public override void Run()
    {
        if (IsUsable())
        {
            base.Run();

            blockTargets.Clear();
            blockTargets = Singleton<BlockStageManager>.Instance.GetAllBlockList();
            Debug.Log("Puzzle Skill Fury... block :: BlockTargets Count = " + blockTargets.Count);
            // At most three picks, stopping early when candidates run out, e.g. two blocks on the
            // board give two picks.
            for (int i = 0, max = 3; i < max; i++)
            {
                if (blockTargets.Count == 0)
                    break;

                // Each picked block is removed below, so no block is picked twice.
                var block = blockTargets[UnityEngine.Random.Range(0, blockTargets.Count)];
                ParticleSystem ps = Singleton<Effects>.Instance.GetEffect(EffectType.BLOCK_CLEAR);
                ps.transform.position = block.transform.position;
                ps.Play();
                // The effect plays on every pick, but a block with an unbreakable buff is not
                // cleared and still uses up a pick.
                if (block.IsBuffExist())
                {
                    if (block.IsBufferBreakable())
                    {
                        block.ClearImmediate();
                        block.ClearBlock(block.BlockLevel);
                    }
                }
                else
                {
                    block.ClearImmediate();
                    block.ClearBlock(block.BlockLevel);
                }
                blockTargets.Remove(block);
            }

            SkillExecute();
        }
    }
}

public class PuzzleSkill_ManaPotion : BasePuzzleSkill
{
    /// <summary>
    /// Share of max mana, held to 0.01..1 in the Inspector.
    /// </summary>
    [Range(0.01f, 1.0f)]
    public float FillingRate = 0.33f;

    public override void Run()
    {
        if (IsUsable())
        {
            base.Run();

            // The amount is truncated to int, e.g. a max of 100 at 0.33 adds 33.
            Singleton<ArcanaSystem>.Instance.GenerateMana((int)(ArcanaSystem.MAX_MANA * FillingRate));

            SkillExecute();
        }
    }
}

public class PuzzleSkill_Upgrader : BasePuzzleSkill
{
    public TranslateTextData SkillGuideTextData;

    private HexagonBlock currentBlock;

    public override void Run()
    {
        if (IsUsable())
        {
            base.Run();

            Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ShowPanel(GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(SkillGuideTextData), OnCancel);
            Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_SELECT, 1, OnBlockSelected);
        }
    }

    public void OnCancel()
    {
        Singleton<BlockInterfaceManager>.Instance.CancelLast();
        Cancel();
    }

    private void OnBlockSelected(bool selected, List<HexagonBlock> block)
    {
        if (selected)
        {
            // A block below level 7 is raised one level; a level-7 pick re-opens selection with
            // the panel still shown.
            if (block[0].BlockLevel < 7)
            {
                currentBlock = block[0];
                block[0].UpgradeBlockLevelImmediate();
                block[0].monsterBlock.StartUpgradeAnimation(block[0].BlockLevel, OnUpgradeComplete);
                Singleton<GameUIManager>.Instance.puzzleSkillPreparePanel.ClosePanel();
                SkillExecute();
            }
            else
            {
                Singleton<BlockInterfaceManager>.Instance.SetInterfaceState(true, BlockInterfaceManager.Mode.BLOCK_SELECT, 1, OnBlockSelected);
            }
        }
    }


    private void OnUpgradeComplete()
    {
        List<HexagonBlock> blocks = new List<HexagonBlock>();
        Queue<int> queue = new Queue<int>();
        blocks.Add(currentBlock);
        queue.Enqueue(currentBlock.BlockLevel);
        Singleton<PuzzleProcessManager>.Instance.SetBlocks(blocks, queue, false);
    }

}
