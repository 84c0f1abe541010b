/*
 * Drives the GameScene puzzle through the running program. Each test starts the program, sets the
 * character level, stage and sortie, loads the scene and polls until the first puzzle turn. It
 * then drags chains of hexagon cells and checks board levels, the current and next block groups,
 * SP, mana, HP and interface modes. Merges are laid out before a drag by setting the levels of
 * cells around Center, so the chain is decided by the board rather than by chance. Stones and ice
 * come from enemy skills cast straight from the preloaded skill list. Every helper but ToPuzzle
 * expects a scene already at its puzzle turn.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test runs as one sequence of real frames advanced by Do waits, so the order of setup,
    /// drag and waits in a test decides which game phase its assertions see.
    /// </summary>
    public class PuzzleTests : GameTest
    {
        /// <summary>The program's start (with setScene run once the GameScene is built), then the sortie's stage setting and the GameScene, up to the first puzzle turn.</summary>
        static void ToPuzzle(System.Action setScene = null, int level = 1, int episode = 1, int order = 2, System.Action sortie = null)
        {
            Commands.Start();
            Do("wait 1");
            // The level goes to the character currently chosen in the save; tests pass 6 where SP
            // is needed, since at the default level 1 a turn gives no SP.
            CharacterUpgradeDM.Instance.SetCharacterLevel(PlayerDataManager.Instance.GetCurrentPlayCharacterId(), level);
            // The default stage is episode 1, order 2; the orb and save tests use episode 3, order
            // 1.
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(episode, order).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            // sortie runs after the stage and mode are set but before the scene load, so puzzle
            // skills it learns and slots it fills are in place when the GameScene is built.
            sortie?.Invoke();
            LoadingSceneManager.LoadScene("GameScene");
            for (int i = 0; i < 40 && setScene != null && AttackBlockManager.Instance == null; i++) Do("wait 0.1");
            setScene?.Invoke();
            // Polls every half second, at most 40 times, until the play state is PUZZLE; the
            // null-conditional keeps the loop going while no PlayManager exists yet. On timeout it
            // stops without failing and leaves the following assertions to catch it.
            for (int i = 0; i < 40 && PlayManager.Instance?.currentState != GameState.PUZZLE; i++) Do("wait 0.5");
            Do("wait 0.5");
        }

        /// <summary>A level-6 stage with these puzzle skills learnt and put in slots 1 and 2 (0 leaves a slot as it is).</summary>
        static void ToPuzzleWithSkills(int slot1, int slot2 = 0) => ToPuzzle(level: 6, sortie: () =>
        {
            // Zero ids are filtered out, so ToPuzzleWithSkills(0, 302) learns only 302 at level 1
            // and leaves slot 1 as the save has it.
            foreach (var id in new[] { slot1, slot2 }.Where(id => id > 0)) PlayerDataManager.Instance.UpdatePuzzleSkillLevel(id, 1);
            if (slot1 > 0) GameParameter.Instance.puzzleSkillId_1 = slot1;
            if (slot2 > 0) GameParameter.Instance.puzzleSkillId_2 = slot2;
        });

        /// <summary>A chain of n empty neighbouring cells from start, avoiding the cells in skip.</summary>
        static List<HexagonBlock> Path(HexagonBlock start, int n, params HexagonBlock[] skip)
        {
            // The chain begins at start whether or not that cell is empty; the stone test relies
            // on this to start a drag on a stone.
            var list = new List<HexagonBlock> { start };
            // Greedy walk without backtracking: each step takes, in the neighbours' list order,
            // the first empty neighbour of the last cell that is neither in the chain nor in skip,
            // and First throws InvalidOperationException when there is none. For n = 3 from the
            // centre with its first five neighbours in skip, the second cell can only be the sixth
            // neighbour, and the third is the first free neighbour of that one.
            while (list.Count < n)
                list.Add(list.Last().neighbors.Select(x => x.block).First(b => b.IsEmptyBlock() && !list.Contains(b) && !skip.Contains(b)));
            return list;
        }

        /// <summary>Places the current group, then does setBoard and runs the battle up to the next puzzle turn.</summary>
        static void ToNextPuzzle(System.Action setBoard)
        {
            // The chain is as long as the current group, one cell per block. setBoard runs right
            // after the drop while the turn is still resolving, so a Fill here is already on the
            // board when the next group is fitted to it.
            Drag(Path(Center, NextBlockManager.Instance.currentNumbers.Count));
            setBoard();
            ToTurn2();
        }

        /// <summary>
        /// Waits up to 30 half-second polls for the second turn to begin, then for that turn's
        /// puzzle state; neither loop fails on timeout, so callers assert the state themselves.
        /// </summary>
        static void ToTurn2()
        {
            for (int i = 0; i < 30 && PlayManager.Instance.turnCount < 2; i++) Do("wait 0.5");
            WaitFor(GameState.PUZZLE);
        }

        /// <summary>
        /// At most 30 polls at half-second intervals, 15 seconds of waits in all.
        /// </summary>
        static void WaitFor(GameState state)
        {
            for (int i = 0; i < 30 && PlayManager.Instance.currentState != state; i++) Do("wait 0.5");
        }

        /// <summary>
        /// Read anew from BlockStageManager on each use, so after a scene reload it gives the new
        /// board's cells.
        /// </summary>
        static List<HexagonBlock> Cells => BlockStageManager.Instance.GetAllBlockList();

        /// <summary>Fills every cell but those given with levels that make no match (1 and 2 in alternate rows).</summary>
        static void Fill(params HexagonBlock[] keep)
        {
            // The level depends only on the parity of x and z: 1 + (|z| mod 2) + 2 × (|x| mod 2),
            // so (0, 0, 0) gets 1, (0, 1, −1) gets 2, (1, −1, 0) gets 3 and (1, 0, −1) gets 4. A
            // step to any neighbour flips the parity of x, of z or of both, so no two neighbours
            // share a level and no merge can start; cells in keep stay as they are.
            foreach (var c in Cells.Where(c => !keep.Contains(c))) c.SetBlockLevel(1 + (int)Mathf.Abs(c.coordnates.z) % 2 + (int)Mathf.Abs(c.coordnates.x) % 2 * 2);
        }

        /// <summary>The cell beyond a neighbour of the centre, in the same direction.</summary>
        static HexagonBlock Out(HexagonBlock b) => b.neighbors.Select(x => x.block).First(c => c.coordnates == b.coordnates * 2);


        /// <summary>
        /// Checks the slots right after the first puzzle turn begins, with nothing dragged yet.
        /// </summary>
        [Fact]
        public void TheCurrentAndNextGroupsAreShownOnTheirSlots()
        {
            ToPuzzle();
            var nbm = NextBlockManager.Instance;
            Assert.InRange(nbm.currentNumbers.Count, 1, 3);
            Assert.Equal(nbm.currentNumbers.Count, nbm.currentNumbers.Distinct().Count());
            // Only the first Count current slots are compared, so slots beyond a shorter group are
            // not checked.
            Assert.Equal(nbm.currentNumbers, nbm.currentBlocks.Take(nbm.currentNumbers.Count).Select(b => b.monsterBlock.LevelTextDot.Number));
            // The next slots always show three levels: a next group {4, 2} is padded with zeros to
            // {4, 2, 0}, so an unused slot reads level 0.
            Assert.Equal(nbm.blockQueue.Peek().Concat(new[] { 0, 0, 0 }).Take(3), nbm.nextBlocks.Select(b => b.Level));
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
        }

        [Fact]
        public void DraggingTheGroupOverEmptyCellsPlacesItAndTheTurnGoesThroughBattleToTheNext()
        {
            ToPuzzle();
            // Both groups are copied with ToArray before the drag, since the drag and the turn
            // change replace them.
            var levels = NextBlockManager.Instance.currentNumbers.ToArray();
            var next = NextBlockManager.Instance.blockQueue.Peek().ToArray();
            var cells = Path(Center, levels.Length);
            // The levels go down in order along the chain, the first one on the centre.
            Drag(cells);
            Assert.Equal(levels, cells.Select(c => c.BlockLevel));
            // After the battle the former next group is the current one, and each placed cell
            // shows its level on its monster block.
            ToTurn2();
            Assert.Equal(2, PlayManager.Instance.turnCount);
            Assert.Equal(next, NextBlockManager.Instance.currentNumbers);
            Assert.Equal(levels, cells.Select(c => c.monsterBlock.LevelTextDot.Number));
        }

        [Fact]
        public void ADragReleasedAwayFromTheLastCellOrTooShortPlacesNothing()
        {
            ToPuzzle();
            var levels = NextBlockManager.Instance.currentNumbers.ToArray();
            var cells = Path(Center, levels.Length);
            // The drag passes over the whole chain and ends over the cell farthest from the
            // chain's last cell (the last one when ordered by squared distance), so the drop is
            // not on the chain's end.
            Drag(cells.Append(Cells.OrderBy(c => (c.coordnates - cells.Last().coordnates).sqrMagnitude).Last())); // released away, over a far cell
            // A drag one cell short of the group; a group of one has no shorter drag, so it is
            // skipped then.
            if (levels.Length > 1) Drag(cells.Take(levels.Length - 1).ToList());
            Do("wait 1");
            // Neither drag may change anything: the cells stay empty, the same group stays current
            // and the turn stays in PUZZLE; the full drag afterwards shows the chain itself was
            // valid.
            Assert.All(cells, c => Assert.Equal(0, c.BlockLevel));
            Assert.Equal(levels, NextBlockManager.Instance.currentNumbers);
            Assert.Equal(GameState.PUZZLE, PlayManager.Instance.currentState);
            Drag(cells);
            Assert.Equal(levels, cells.Select(c => c.BlockLevel));
        }

        [Fact]
        public void ThreeOfALevelMergeIntoTheBaseOneLevelUpAndAChainCountsAsACombo()
        {
            ToPuzzle();
            // Peek gives the group's first level, the one placed on the centre where the chain
            // begins.
            var level = NextBlockManager.Instance.currentNumbers.Peek();
            var baseCell = Center;
            var around = baseCell.neighbors.Select(x => x.block).ToList();
            // A two-step chain: neighbours 0 and 1 at L make three of L with the placed block,
            // which merge into the centre as L+1; with neighbours 3 and 4 at L+1 that makes three
            // of L+1, merging into L+2. For L = 2 the combo list begins 2, 3 and the centre ends
            // at 4.
            around[0].SetBlockLevel(level); around[1].SetBlockLevel(level);
            around[3].SetBlockLevel(level + 1); around[4].SetBlockLevel(level + 1);
            // The rest of the group is kept off the first five neighbours so it can't land on the
            // set-up cells; [..5] is a range over the array.
            var cells = Path(baseCell, NextBlockManager.Instance.currentNumbers.Count, around.ToArray()[..5]);
            Drag(cells);
            Assert.Equal(new List<int> { level, level + 1 }, PuzzleProcessManager.Instance.comboList.Take(2));
            Assert.Equal(level + 2, baseCell.BlockLevel);
            Assert.All(new[] { around[0], around[1], around[3], around[4] }, b => Assert.Equal(0, b.BlockLevel));
            // After three seconds the summons from the merges are in battle, at least two
            // monsters.
            Do("wait 3");
            Assert.True(BattleManager.Instance.BattleMonsterList.Count >= 2);
        }
    
        /// <summary>A chain of four merges in one move summons four monsters, each at its own summoning point, and the turn comes back.</summary>
        [Fact]
        public void AChainOfFourMergesSummonsEachMonsterAtItsPointAndTheTurnComesBack()
        {
            ToPuzzle();
            var group = NextBlockManager.Instance.currentNumbers.Count;
            // Forces the group to begin with level 1 and to hold 6 and 7 after it, cut to the
            // group's length: a group of two becomes {1, 6}.
            NextBlockManager.Instance.ChangeCurrentNumbers(new[] { 1, 6, 7 }.Take(group).ToArray());
            var around = Center.neighbors.Select(x => x.block).ToList();
            // For l = 1 to 4, neighbour l−1 and the cell beyond it in line get level l. Placing 1
            // on the centre makes three 1s merging to 2, which meets the two 2s, and so on up to
            // 5: four merges in one move.
            for (int l = 1; l <= 4; l++) { around[l - 1].SetBlockLevel(l); Out(around[l - 1]).SetBlockLevel(l); }
            // The tail of the group is kept off the first four neighbours, and no set-up cell
            // holds 6 or 7, so it adds no merge.
            Drag(Path(Center, group, around.Take(4).ToArray()));
            var bm = BattleManager.Instance;
            // Waits until all four summons have finished before their positions are compared.
            Until(() => bm.BattleMonsterList.Count == 4 && bm.CheckAllMonsterSummoned());
            Assert.Equal(4, bm.BattleMonsterList.Count);
            // Monster i must stand at summoning point i; the cast to Vector2 drops z, so only x
            // and y are compared.
            for (int i = 0; i < 4; i++) Assert.Equal((Vector2)bm.GetSummonigPosition(i), (Vector2)bm.BattleMonsterList[i].monster.transform.position);
            ToTurn2();
            Assert.Equal(GameState.PUZZLE, PlayManager.Instance.currentState);
        }

        [Fact]
        public void TwoOfALevelDoNotMerge()
        {
            ToPuzzle();
            var level = NextBlockManager.Instance.currentNumbers.Peek();
            // Only one neighbour holds the first level, so with the placed block there are two of
            // it, one short of a merge. The pair cell is filled, so Path never picks it.
            var pair = Center.neighbors[0].block;
            pair.SetBlockLevel(level);
            Drag(Path(Center, NextBlockManager.Instance.currentNumbers.Count));
            Assert.Empty(PuzzleProcessManager.Instance.comboList);
            Assert.Equal(level, Center.BlockLevel);
            Assert.Equal(level, pair.BlockLevel);
        }

        [Fact]
        public void TheNextGroupIsTrimmedToTheLargestFreeSpace()
        {
            ToPuzzle();
            var next = NextBlockManager.Instance.blockQueue.Peek().ToArray();
            // A next group of one would make the trimming invisible, so the group must hold at
            // least two blocks.
            Assert.True(next.Length > 1);
            // After the drop every cell but (3, −3, 0) gets a non-matching level, so the largest
            // free space for the next group is that one cell.
            ToNextPuzzle(() => Fill(Cells.First(c => c.coordnates == new Vector3(3, -3, 0))));
            Assert.Equal(GameState.PUZZLE, PlayManager.Instance.currentState);
            // The next group is cut to one block and the drag limit to one cell.
            Assert.Single(NextBlockManager.Instance.currentNumbers);
            Assert.Equal(1, BlockInterfaceManager.Instance.DragLengthLimit);
        }

        [Fact]
        public void WithNoFreeCellThePlayerLosesHalfItsHPAndHalfTheBoardIsCleared()
        {
            ToPuzzle();
            var ability = BattleManager.Instance.player.ability;
            // Fill with nothing kept leaves no free cell when the next group arrives.
            ToNextPuzzle(() => Fill());
            var hp = ability.CurrentHP;
            // Six seconds covers the penalty: HP falls by half of max HP, checked to one decimal
            // place. Exactly half the cells, rounded down, become empty, and putting mode comes
            // back.
            Do("wait 6");
            Assert.Equal(hp - ability.maxHP / 2, ability.CurrentHP, 1);
            Assert.Equal(Cells.Count / 2, Cells.Count(c => c.IsEmptyBlock()));
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
        }
    
        [Fact]
        public void MergingEveryAttackLevelBreaksItsSlotAndOpensThePlayersAttack()
        {
            ToPuzzle();
            var abm = AttackBlockManager.Instance;
            // The levels of the attack slots shown at the start; the highest must be 1 to 3 so a
            // chain from 1 through the neighbours set below can reach it.
            var targets = abm.AttackBlocks.Where(a => a.gameObject.activeSelf).Select(a => a.Level).ToList();
            Assert.NotEmpty(targets);
            Assert.False(abm.CanPlayerAttack());
            Assert.InRange(targets.Max(), 1, 3);
            var group = NextBlockManager.Instance.currentNumbers.ToArray();
            // Moves level 1 to the front and keeps the others in order at the same length: {3, 1,
            // 5} becomes {1, 3, 5}, and a group with no 1 such as {2, 4} becomes {1, 2}.
            NextBlockManager.Instance.ChangeCurrentNumbers(new[] { 1 }.Concat(group.Where(l => l != 1)).Take(group.Length).ToArray());
            var around = Center.neighbors.Select(x => x.block).ToList();
            // In-line pairs for each level up to the highest target: with a top target of 3,
            // placing 1 on the centre merges 1, 2 and 3 into it in turn, so each target level
            // appears in the chain.
            for (int l = 1; l <= targets.Max(); l++)
            {
                around[l - 1].SetBlockLevel(l);
                Out(around[l - 1]).SetBlockLevel(l);
            }
            // The tail of the group is kept off neighbours 0 to 3 and neighbour 5.
            Drag(Path(Center, group.Length, around[0], around[1], around[2], around[3], around[5]));
            WaitFor(GameState.BATTLE);
            // By the battle phase every attack slot is hidden and the player may attack.
            Assert.All(abm.AttackBlocks, a => Assert.False(a.gameObject.activeSelf));
            Assert.True(abm.CanPlayerAttack());
        }
    
        /// <summary>A level-6 player earns SP at its turn's end; the SP button then takes a tapped block.</summary>
        [Fact]
        public void TheSPBreakerClearsATappedBlockForItsSP()
        {
            // At level 6 one full turn, with no board change in setBoard, leaves the player 5 SP
            // and the breaker button usable.
            ToPuzzle(level: 6);
            ToNextPuzzle(() => { });
            var sp = BattleManager.Instance.player.ability;
            var button = Object.FindObjectOfType<TempBlockBreaker>();
            Assert.Equal(5, sp.currentSP);
            Assert.True(button.thisButton.interactable);
            // The click arms the breaker and shows its ready marker; a one-cell drag then serves
            // as a tap that empties a filled cell, spends all 5 SP and shuts the button.
            Do("click GameUI/TempBlockBreaker");
            Assert.True(button.SkillReadyUI.gameObject.activeSelf);
            var cell = Cells.First(c => !c.IsEmptyBlock());
            Drag(new[] { cell });
            Assert.Equal(0, cell.BlockLevel);
            Assert.Equal(0, sp.currentSP);
            Assert.False(button.thisButton.interactable);
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
        }

        [Fact]
        public void TheSPUpgraderRaisesABlockToSevenAndThreeSevensClearTheirNeighbours()
        {
            ToPuzzle(level: 6);
            ToNextPuzzle(() => { });
            var around = Center.neighbors.Select(x => x.block).ToList();
            // Centre 6 beside two 7s in line (neighbour 0 and the cell beyond) and a 3 on
            // neighbour 2. Upgrading the centre to 7 makes three 7s, whose clearing empties the
            // centre, every neighbour, the 3 included, and the 7 beyond.
            Center.SetBlockLevel(6);
            around[0].SetBlockLevel(7); Out(around[0]).SetBlockLevel(7); around[2].SetBlockLevel(3);
            Do("click GameUI/TempBlockUpgrader");
            Drag(new[] { Center });
            Do("wait 3");
            Assert.All(around.Append(Center), b => Assert.True(b.IsEmptyBlock()));
            Assert.Equal(0, Out(around[0]).BlockLevel);
            Assert.Equal(0, BattleManager.Instance.player.ability.currentSP);
        }

        [Fact]
        public void BelowLevelSixThePlayerEarnsNoSPAndTheSPButtonsStayShut()
        {
            // At the default level 1 a full turn gives no SP, the upgrader button is not
            // interactable and a click on it leaves putting mode as it was.
            ToPuzzle();
            ToNextPuzzle(() => { });
            Assert.Equal(0, BattleManager.Instance.player.ability.currentSP);
            Assert.False(Object.FindObjectOfType<TempBlockUpgrader>().thisButton.interactable);
            Do("click GameUI/TempBlockUpgrader");
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
        }
    
        [Fact]
        public void OnAnOrbStageEachSummonAndComboFillsTheGaugeAndAFullOrbKillsTheEnemiesAndWins()
        {
            // Stage 3-1 is played with the summoning-mode interface and the orb gauge.
            ToPuzzle(episode: 3, order: 1);
            var gauge = GameUIManager.Instance.OrbOfDestructionGageBar;
            Assert.True(GameUIManager.Instance.SummoningModeUIRoot.gameObject.activeSelf);
            var level = NextBlockManager.Instance.currentNumbers.Peek();
            var around = Center.neighbors.Select(x => x.block).ToList();
            // The same two-step chain as the merge test; its summons and combo fill the gauge by
            // the battle phase.
            around[0].SetBlockLevel(level); around[1].SetBlockLevel(level);
            around[3].SetBlockLevel(level + 1); around[4].SetBlockLevel(level + 1);
            Drag(Path(Center, NextBlockManager.Instance.currentNumbers.Count, around.ToArray()[..5]));
            WaitFor(GameState.BATTLE);
            // The enemies are copied before the orb acts; the test then polls up to 30 half-second
            // waits for the clear of STG_0301, after which the orb is shown and every copied enemy
            // is dead.
            var enemies = BattleManager.Instance.enemies.ToList();
            Assert.True(gauge.IsFull());
            Assert.NotEmpty(enemies);
            for (int i = 0; i < 30 && !PlayerDataManager.Instance.IsStageCleared("STG_0301"); i++) Do("wait 0.5");
            Assert.True(PlayManager.Instance.orbManager.Orb.activeSelf);
            Assert.All(enemies, e => Assert.Equal(CharacterState.DEAD, e.controller.CurrentState));
            Assert.True(PlayerDataManager.Instance.IsStageCleared("STG_0301"));
        }
    
        /// <summary>A story stage won with a chain up to level L+3 raises the highest level the blocks are drawn from to L+3; the clear saves it
        /// and the board, and the next story stage starts from both; a stage of another mode starts afresh.</summary>
        [Fact]
        public void AClearedStoryStageSavesItsBoardAndTopLevelAndTheNextStageStartsFromThem()
        {
            ToPuzzle(episode: 3, order: 1);
            var level = NextBlockManager.Instance.currentNumbers.Peek();
            var around = Center.neighbors.Select(x => x.block).ToList();
            around[0].SetBlockLevel(level); around[1].SetBlockLevel(level);
            around[3].SetBlockLevel(level + 1); around[4].SetBlockLevel(level + 1);
            // A third step: neighbour 2 and the cell beyond it at L+2 join the centre once it
            // reaches L+2, so the chain ends with the centre at L+3.
            around[2].SetBlockLevel(level + 2); Out(around[2]).SetBlockLevel(level + 2);
            Drag(Path(Center, NextBlockManager.Instance.currentNumbers.Count, around.ToArray()[..5]));
            Assert.Equal(level + 3, Center.BlockLevel);
            // The stage is then played out to the result screen.
            Until(() => PlayManager.Instance.currentState == GameState.RESULT, 900);
            // A snapshot of every cell's level by coordinates, compared after the reload.
            var board = Cells.ToDictionary(c => c.coordnates, c => c.BlockLevel);
            // The number limit reads L+4, one above the top level made.
            Assert.Equal(level + 4, NextBlockManager.Instance.GetNumberLimit());
            // The mode is still STORY_MODE from ToPuzzle, so stage 1-2 loads as the next story
            // stage and must bring back the saved board and limit.
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 2).ToStageItemData();
            LoadingSceneManager.LoadScene("GameScene");
            Do("wait 1");
            Until(() => PlayManager.Instance?.currentState == GameState.PUZZLE, 900);
            Assert.Equal(board, Cells.ToDictionary(c => c.coordnates, c => c.BlockLevel));
            Assert.Equal(level + 4, NextBlockManager.Instance.GetNumberLimit());
            // Only the mode changes before this reload, and the board comes back empty with the
            // limit at 4.
            GameParameter.Instance.selectedMode = GameMode.EXPLORATION_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            Do("wait 1");
            Until(() => PlayManager.Instance?.currentState == GameState.PUZZLE, 900);
            Assert.All(Cells, c => Assert.Equal(0, c.BlockLevel));
            Assert.Equal(4, NextBlockManager.Instance.GetNumberLimit());
        }

        /// <summary>The sortie's puzzle skill in slot 1 (learnt at level 1 in the save): too little SP turns the click away, then it breaks a tapped block for its cost.</summary>
        [Fact]
        public void APuzzleSkillInItsSlotBreaksATappedBlockForItsCost()
        {
            ToPuzzleWithSkills(301);
            var slot = PlayManager.Instance.skillManager.puzzleSkillSlot1;
            Assert.Equal(301, slot.puzzleSkill.SkillID);
            // Slot 1 shows a cost of 5, and SP is 0 at the start, so the click is turned away with
            // a toast and the mode stays as it was.
            Assert.Equal("5", slot.consumptionAmountText.text);
            Assert.False(slot.Locked);
            Do("click GameUI/PuzzleSkillSlot1");
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
            Assert.Equal("SP가부족합니다.", ToastPopupManager.Instance.Popups[0].content.text);
            // One turn at level 6 gives the 5 SP the skill needs.
            ToNextPuzzle(() => { });
            Assert.True(slot.SkillEnabled);
            Do("click GameUI/PuzzleSkillSlot1");
            // The click enters block-select mode with the skill's explanation in the prepare
            // panel; a one-cell drag on a filled cell is the tap that breaks it.
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_SELECT, BlockInterfaceManager.Instance.currentMode);
            Assert.Equal("Breaks a chosen block.", GameUIManager.Instance.puzzleSkillPreparePanel.ExplainText.text);
            var cell = Cells.First(c => !c.IsEmptyBlock());
            Drag(new[] { cell });
            Assert.Equal(0, cell.BlockLevel);
            Assert.Equal(0, BattleManager.Instance.player.ability.currentSP);
            Assert.False(slot.SkillEnabled);
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
        }
    
        /// <summary>Upgrader in slot 1, downgrader in slot 2: each raises or lowers a tapped block one level for its cost, and the changed block is resolved as a placement (the turn goes on to battle).</summary>
        [Fact]
        public void TheUpgraderAndDowngraderMoveATappedBlockOneLevel()
        {
            ToPuzzleWithSkills(303, 304);
            ToNextPuzzle(() => { });
            // Each of the two skills costs 5, so 10 SP pays for both.
            BattleManager.Instance.player.ability.currentSP = 10;
            // An empty cell whose neighbours are all empty or missing, so its level 3, or 4 after
            // the upgrade, can't match anything.
            var cell = Cells.First(c => c.IsEmptyBlock() && c.neighbors.All(n => n.block == null || n.block.IsEmptyBlock()));
            cell.SetBlockLevel(3);
            Do("click GameUI/PuzzleSkillSlot1");
            Assert.Equal("Raises a chosen block by one level.", GameUIManager.Instance.puzzleSkillPreparePanel.ExplainText.text);
            Drag(new[] { cell });
            // SP is paid at the tap; the new level shows a second later.
            Assert.Equal(5, BattleManager.Instance.player.ability.currentSP);
            Do("wait 1");
            Assert.Equal(4, cell.BlockLevel);
            // The changed block goes through placement and the turn goes on, so the test waits for
            // the next puzzle turn before the downgrade.
            WaitFor(GameState.PUZZLE);
            // SP is read again since the turn between may have changed it; the downgrade takes 5
            // more and brings the cell from 4 back to 3.
            float sp = BattleManager.Instance.player.ability.currentSP;
            Do("click GameUI/PuzzleSkillSlot2");
            Drag(new[] { cell });
            Assert.Equal(sp - 5, BattleManager.Instance.player.ability.currentSP);
            Do("wait 1");
            Assert.Equal(3, cell.BlockLevel);
        }

        /// <summary>An upgrade that sets off a chain of two merges is resolved like a placement: the chain's combo pays its SP when the puzzle ends.</summary>
        [Fact]
        public void AnUpgradeThatChainsTwoMergesEarnsTheComboSP()
        {
            ToPuzzleWithSkills(303);
            ToNextPuzzle(() => { });
            // Every cell is emptied first so no other block can join the chain.
            foreach (var c in Cells) c.SetBlockLevel(0);
            var ring = Center.neighbors.Select(n => n.block).ToList();
            // Centre 3 upgraded to 4 meets the two 4s and merges to 5, which meets the two 5s and
            // merges to 6. The 5 SP pay the upgrade, and the two-step combo adds 2 when the puzzle
            // ends.
            Center.SetBlockLevel(3);
            ring[0].SetBlockLevel(4); ring[1].SetBlockLevel(4);
            ring[3].SetBlockLevel(5); ring[4].SetBlockLevel(5);
            BattleManager.Instance.player.ability.currentSP = 5;
            Do("click GameUI/PuzzleSkillSlot1");
            Drag(new[] { Center });
            // Polls the puzzle process up to 40 times at a tenth of a second until its state is
            // END.
            for (int i = 0; i < 40 && PuzzleProcessManager.Instance.State != PuzzleState.END; i++) Do("wait 0.1");
            Assert.Equal(6, Center.BlockLevel);
            Assert.True(ring.All(b => b.IsEmptyBlock()));
            Assert.Equal(2, BattleManager.Instance.player.ability.currentSP);
        }

        /// <summary>Block cutter in slot 1, block copy in slot 2: the cutter takes one block off the current group and the drag's limit; the copy makes the next group the current one.</summary>
        [Fact]
        public void TheCutterShortensTheCurrentGroupAndTheCopyRepeatsItAsTheNext()
        {
            ToPuzzleWithSkills(308, 307);
            ToNextPuzzle(() => { });
            BattleManager.Instance.player.ability.currentSP = 10;
            var nbm = NextBlockManager.Instance;
            nbm.ChangeCurrentNumbers(new[] { 2, 0, 0 });
            Do("click GameUI/PuzzleSkillSlot1");   // a group of one: turned away with a toast, free, and the skill stays usable
            Assert.Equal(new[] { 2, 0, 0 }, nbm.currentNumbers);
            Assert.Equal(10f, BattleManager.Instance.player.ability.currentSP);
            // With {2, 3, 4} the cutter drops the first block, leaving {3, 4} and a drag limit of
            // 2.
            nbm.ChangeCurrentNumbers(new[] { 2, 3, 4 });
            Do("click GameUI/PuzzleSkillSlot1");
            Assert.Equal(new[] { 3, 4 }, nbm.currentNumbers);
            Assert.Equal(2, BlockInterfaceManager.Instance.DragLengthLimit);
            // The copy puts {3, 4} at the head of the next-group queue; the two skills took all 10
            // SP between them.
            Do("click GameUI/PuzzleSkillSlot2");
            Assert.Equal(new[] { 3, 4 }, nbm.blockQueue.Peek());
            Assert.Equal(0, BattleManager.Instance.player.ability.currentSP);
        }

        /// <summary>Fury in slot 1 and the mana potion in slot 2 need no tap: fury clears three random blocks, the potion adds a third of the mana, each for its cost.</summary>
        [Fact]
        public void FuryClearsThreeRandomBlocksAndTheManaPotionFillsMana()
        {
            ToPuzzleWithSkills(305, 309);
            ToNextPuzzle(() => { });
            BattleManager.Instance.player.ability.currentSP = 10;
            // The board is full of Fill's non-matching levels, so only the fury's clearing changes
            // the count.
            Fill();
            // Fury needs no tap: right after the click exactly three cells are empty.
            Do("click GameUI/PuzzleSkillSlot1");
            Assert.Equal(Cells.Count - 3, Cells.Count(c => !c.IsEmptyBlock()));
            int mana = ArcanaSystem.Instance.CurrentMana;
            Do("click GameUI/PuzzleSkillSlot2");
            // The potion adds 33 mana capped at 100: from 80 it gives 100, from 50 it gives 83.
            Assert.Equal(System.Math.Min(100, mana + 33), ArcanaSystem.Instance.CurrentMana);
            Assert.Equal(0, BattleManager.Instance.player.ability.currentSP);
        }

        /// <summary>Extract in slot 1: a tapped block and its filled neighbours are cleared, and the player's next attack gets a buff of 0.1 a block.</summary>
        [Fact]
        public void ExtractClearsATappedBlockWithItsNeighboursForAnAttackBuffThatTheNextAttackSpends()
        {
            ToPuzzleWithSkills(310);
            ToNextPuzzle(() => { });
            foreach (var c in Cells) c.SetBlockLevel(0);
            var ring = Center.neighbors.Select(n => n.block).ToList();
            // Centre 3, neighbour 0 at 2, neighbour 3 at 5, the cell beyond neighbour 0 at 4. The
            // tap clears the centre and its two filled neighbours, three blocks for a buff of 0.3,
            // while the cell beyond is no neighbour and stays at 4.
            Center.SetBlockLevel(3); ring[0].SetBlockLevel(2); ring[3].SetBlockLevel(5); Out(ring[0]).SetBlockLevel(4);
            Do("click GameUI/PuzzleSkillSlot1");
            Assert.StartsWith("Extract effect 1", GameUIManager.Instance.puzzleSkillPreparePanel.ExplainText.text);
            Drag(new[] { Center });
            var player = BattleManager.Instance.player;
            Assert.True(ring.Append(Center).All(b => b.IsEmptyBlock()));
            Assert.Equal(4, Out(ring[0]).BlockLevel);
            // Single also requires exactly one extract buff on the player.
            Assert.Equal(0.3f, player.skillController.buffs.OfType<Buff_Extract>().Single().atkIncreaseRate, 3);
            Assert.Equal(0, player.ability.currentSP);
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
            BattleTests.OpenAttack();
            // With the attack open, a placement runs the turn to its end, and by then the buff has
            // been spent and removed.
            Drag(Path(Center, NextBlockManager.Instance.currentNumbers.Count));
            WaitFor(GameState.TURN_END);
            Assert.Empty(player.skillController.buffs.OfType<Buff_Extract>());
        }

        [Fact]
        public void AnEnemysStoneSkillTurnsBlocksToStoneThatBlockTheDragAndBreakAfterSevenTurns()
        {
            ToPuzzle();
            // The stone skill makes two or three stones, each counting down from 7 and not counted
            // as empty.
            var stones = Stones();
            Assert.InRange(stones.Count, 2, 3);
            Assert.All(stones, c => Assert.Equal("7", c.currentBuffer.GetComponent<StoneBlock>().TurnRemainText.text));
            Assert.All(stones, c => Assert.False(c.IsEmptyBlock()));
            // A chain starting on a stone: the drag places nothing, so every cell of it, the stone
            // included, reads level 0.
            var path = Path(stones[0], NextBlockManager.Instance.currentNumbers.Count);
            Drag(path);
            Assert.All(path, c => Assert.Equal(0, c.BlockLevel));
            // Seven turn ends called directly run the count down; half a second later every stone
            // has broken and its cell is empty.
            for (int i = 0; i < 7; i++) PlayManager.Instance.OnTurnEndAction();
            Do("wait 0.5");
            Assert.All(stones, c => Assert.True(c.IsEmptyBlock()));
        }
    
        /// <summary>
        /// Casts the stone skill and returns every cell that then has a buffer, in board order.
        /// </summary>
        static List<HexagonBlock> Stones()
        {
            EnemySkill(415);
            return Cells.Where(c => c.IsBuffExist()).ToList();
        }

        /// <summary>
        /// Takes the preloaded skill with this id, makes the first enemy its caster and applies it
        /// with no end callback, then waits half a second for the board to show the effect.
        /// </summary>
        static void EnemySkill(int id)
        {
            var skill = SkillManager.Instance.PreLoadedSkills.First(s => s.SkillID == id);
            skill.caster = BattleManager.Instance.enemies[0].controller;
            skill.ApplySkill(null, 1);
            Do("wait 0.5");
        }

        /// <summary>Dispel in slot 2: a tap on a block without a buffer asks again; on a stone it breaks the stone.</summary>
        [Fact]
        public void TheDispelSkillBreaksTheStoneOfATappedBlock()
        {
            ToPuzzleWithSkills(0, 302);
            ToNextPuzzle(() => { });
            var stones = Stones();
            Do("click GameUI/PuzzleSkillSlot2");
            // A tap on a cell without a buffer leaves the skill waiting in select-anywhere mode
            // and takes no SP.
            Drag(new[] { Cells.First(c => !c.IsBuffExist()) });
            Assert.Equal(BlockInterfaceManager.Mode.SELECT_ANYWHERE, BlockInterfaceManager.Instance.currentMode);
            Assert.Equal(5, BattleManager.Instance.player.ability.currentSP);
            // A tap on the first stone breaks only that one; the second keeps its buffer and the 5
            // SP are spent.
            Drag(new[] { stones[0] });
            Assert.True(stones[0].IsEmptyBlock());
            Assert.True(stones[1].IsBuffExist());
            Assert.Equal(0, BattleManager.Instance.player.ability.currentSP);
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
        }
    
        /// <summary>An enemy freezes the placed blocks; a merge over them breaks the ice and leaves their level.</summary>
        [Fact]
        public void IceOnAMergedBlockBreaksAndTheBlockKeepsItsLevel()
        {
            ToPuzzle();
            var level = NextBlockManager.Instance.currentNumbers.Peek();
            var around = Center.neighbors.Select(x => x.block).ToList();
            // Neighbours 0 and 1 at the first level are the only filled cells, so the freeze
            // covers exactly these two.
            around[0].SetBlockLevel(level); around[1].SetBlockLevel(level);
            EnemySkill(406);
            Assert.All(around.Take(2), c => Assert.NotNull(c.currentBuffer.GetComponent<IceBlock>()));
            Assert.Equal(2, Cells.Count(c => c.IsBuffExist()));
            // Placing the level on the centre merges the three; the ice on both neighbours breaks,
            // their levels stay, and the combo list begins with that level.
            Drag(Path(Center, NextBlockManager.Instance.currentNumbers.Count, around[0], around[1]));
            Do("wait 1");
            Assert.All(around.Take(2), c => Assert.False(c.IsBuffExist()));
            Assert.All(around.Take(2), c => Assert.Equal(level, c.BlockLevel));
            Assert.Equal(new List<int> { level }, PuzzleProcessManager.Instance.comboList.Take(1));
        }
    
        /// <summary>A skill not learnt in the save is locked in its slot; a cancelled skill costs nothing and can be run again.</summary>
        [Fact]
        public void AnUnlearntPuzzleSkillIsLockedAndACancelledOneCostsNothing()
        {
            // Only 301 is learnt, but both 301 and 302 go in the slots, so slot 2 holds a skill
            // the save doesn't have.
            ToPuzzle(level: 6, sortie: () =>
            {
                PlayerDataManager.Instance.UpdatePuzzleSkillLevel(301, 1);
                GameParameter.Instance.puzzleSkillId_1 = 301;
                GameParameter.Instance.puzzleSkillId_2 = 302;
            });
            ToNextPuzzle(() => { });
            var locked = PlayManager.Instance.skillManager.puzzleSkillSlot2;
            Assert.True(locked.Locked && locked.LockImage.enabled);
            // A click on the locked slot changes nothing.
            Do("click GameUI/PuzzleSkillSlot2");
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
            Do("click GameUI/PuzzleSkillSlot1");
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_SELECT, BlockInterfaceManager.Instance.currentMode);
            // The prepare panel's cancel ends the selection without charge: SP stays 5 and the
            // skill can be chosen again.
            Do("click GameUI/GameUIManager/puzzleSkillPreparePanel/CancelButton");
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_PUTTING, BlockInterfaceManager.Instance.currentMode);
            Assert.Equal(5, BattleManager.Instance.player.ability.currentSP);
            Do("click GameUI/PuzzleSkillSlot1");
            Assert.Equal(BlockInterfaceManager.Mode.BLOCK_SELECT, BlockInterfaceManager.Instance.currentMode);
        }
    }
}
