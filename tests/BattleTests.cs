// The battle in the GameScene: waves, the turn's attacks, damage, death, loot, the enemies' turn, the player's death.
using System.Collections.Generic;
using System.Linq;
using HEXA;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test sorties into one stage through Sortie, then drives the battle by dragging groups
    /// over hex cells (Move, CalmMove) and waiting on game state with Do and Until; the HP of 48
    /// and defence of 3 asserted are those of STG_0102's enemies.
    /// </summary>
    public class BattleTests : GameTest
    {
        /// <summary>
        /// Read afresh on each use, so it always gives the BattleManager of the scene the current
        /// test loaded.
        /// </summary>
        static BattleManager Battle => BattleManager.Instance;

        /// <summary>Starts the program, sets the stage as the sortie does and plays until the first puzzle turn.</summary>
        static void Sortie(string stage)
        {
            Commands.Start();
            Do("wait 0.2");
            // Set before LoadScene so the GameScene starts on this stage in story mode, with no
            // menu in between.
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject(stage).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            // Polls at most 30 times at half a second, about 15 seconds in all; the null check
            // covers the frames before the new scene has made its PlayManager. If the puzzle state
            // never comes the loop just ends, and the test fails later on its assertions rather
            // than here.
            for (int i = 0; i < 30 && (PlayManager.Instance == null || PlayManager.Instance.currentState != GameState.PUZZLE); i++) Do("wait 0.5");
        }

        /// <summary>The puzzle move: the current group dragged from an open cell over empty cells, with two blocks of the
        /// first level beside it when it is to merge (three merged blocks summon that level's monster).</summary>
        static void Move(bool merge)
        {
            // The levels of the group to be dropped; Peek is the level of its first block, which
            // lands on the first dragged cell.
            var levels = NextBlockManager.Instance.currentNumbers;
            // Four empty neighbours leave room for the path even if the pair takes two of them;
            // First throws when the board has no such cell.
            var centre = BlockStageManager.Instance.GetAllBlockList().First(b => b.IsEmptyBlock() && b.neighbors.Count(n => n.block.IsEmptyBlock()) >= 4);
            var pair = centre.neighbors.Select(x => x.block).Take(2).ToList();
            // Only when merging: the two neighbours take the first block's level, so dropping it
            // on the centre makes a group of three (mergeCount 3 in the test below).
            if (merge) pair.ForEach(b => b.SetBlockLevel(levels.Peek()));
            var cells = new List<HexagonBlock> { centre };
            // Grows the path from its last cell, never into the pair, until there is one cell per
            // block; e.g. three blocks give the centre plus two cells. First throws if the last
            // cell has no free empty neighbour.
            while (cells.Count < levels.Count)
                cells.Add(cells.Last().neighbors.Select(x => x.block).First(b => b.IsEmptyBlock() && !cells.Contains(b) && !pair.Contains(b)));
            Drag(cells);
        }

        /// <summary>
        /// Indexes stay fixed within a wave: the tests still use Enemy(1) at index 1 after Enemy(0)
        /// has died.
        /// </summary>
        static HXCharacterBehaviour Enemy(int i) => Battle.enemies[i];

        /// <summary>The attack blocks' target levels broken, as merges of those levels break them: the player's attack is open.</summary>
        internal static void OpenAttack() => AttackBlockManager.Instance.AttackBlockCheck(AttackBlockManager.Instance.AttackBlocks.Select(a => a.Level).ToList());

        [Fact]
        public void TheWavesEnemiesWalkInToTheirPlaces()
        {
            Sortie("STG_0102");
            Assert.Equal("1/2", GameUIManager.Instance.WaveCountText.text);
            Assert.Equal(2, Battle.enemies.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(Battle.EnemyPositions.GetChild(i).position, Enemy(i).transform.position);
                // The bar's fill times 48 must match the HP, so full health reads a fill of 1.
                Assert.Equal((48f, 48f), (Enemy(i).ability.CurrentHP, Enemy(i).statusBar.hpGage.Bar.fillAmount * 48));
                Assert.Equal("901", Enemy(i).CharacterId);
            }
            // With no touch yet, the player aims at the first enemy.
            Assert.Same(Enemy(0).controller, ((HXPlayerCharacterAI)Battle.player.characterAI).customTargetEnemy);
            Assert.True(WorldUIManager.Instance.aimMarker.gameObject.activeSelf);
            Assert.Single(Object.FindObjectsOfType<AimMarker>());
        }

        [Fact]
        public void TheSummonedMonsterThenThePlayerAttackAfterThePuzzleMove()
        {
            Sortie("STG_0102");
            // Opened first so the player's attack follows the monster's in this turn.
            OpenAttack();
            // Read before the move, which uses up the group whose first level the merge takes.
            int level = NextBlockManager.Instance.currentNumbers.Peek();
            Move(true);
            var monster = Battle.GetBattleMonsterController(level);
            Assert.Equal(3, Battle.BattleMonsterList.Single().mergeCount);
            Until(() => Enemy(0).ability.CurrentHP < 48);
            // Expected hit: the monster's attack times the merge count (3) times the percent rate
            // for no combo; e.g. attack 10 at rate 100 gives 30, so the score is 30 and the HP 48
            // - (30 - 3) = 21.
            float atk = monster.ability.status.GetCalculatedAttackPoint() * 3 * Battle.GetComboBonusDamageRate(0) / 100f;
            // The score is the hit truncated to a whole number.
            Assert.Equal((uint)atk, PlayDataController.Instance.Score);
            Assert.Equal(Mathf.Max(0, 48 - (atk - 3)), Enemy(0).ability.CurrentHP);   // less the defence (3)
            Until(() => Enemy(0).controller.CurrentState == CharacterState.DEAD);
            Assert.True(Enemy(0).ability.CurrentHP < 48);
            Until(() => !monster.gameObject.activeSelf);
            Assert.False(monster.gameObject.activeSelf);
            Assert.InRange(PlayDataController.Instance.GoldWallet, 20, 39);          // a level 2 enemy: row 2 of the gold ranges
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE);
            // One turn has passed: the turn count is 2 and the waiting enemy has gained one AP.
            Assert.Equal((2, 1), (PlayManager.Instance.turnCount, Enemy(1).ability.currentAP));
        }

        [Fact]
        public void DamageLessDefenceAtLeastOneEvasionAbsoluteDamageHealingAndDeath()
        {
            Sortie("STG_0102");
            var a = Enemy(0).ability;
            a.Damage(20, Battle.player.controller);
            // 20 less the defence of 3 is 17, leaving 31.
            Assert.Equal(48 - (20 - 3), a.CurrentHP);
            a.Damage(3, Battle.player.controller);
            // 3 less 3 is 0, but at least 1 is dealt, so 31 becomes 30.
            Assert.Equal(30, a.CurrentHP);
            // Forces every evasion roll to succeed, so the hit only shows the text.
            a.OnEvasionCalc = () => true;
            a.Damage(20, Battle.player.controller);
            Assert.Equal(30, a.CurrentHP);
            Assert.Contains(Object.FindObjectsOfType<RaisingText>(), t => t.isActiveAndEnabled && t.text.text == "EVADED!");
            a.AbsoluteDamage(10);
            // 30 less 10 is 20; healing 100 stops at the maximum, 48.
            a.HealHP(100);
            Assert.Equal(48, a.CurrentHP);
            Assert.Equal(CharacterState.DAMAGE, Enemy(0).controller.CurrentState);
            a.AbsoluteDamage(48);
            Assert.Equal(CharacterState.DEAD, Enemy(0).controller.CurrentState);
            // Wrapped so that the assertion reads a hidden bar as null.
            Assert.Null(Enemy(0).statusBar.isActiveAndEnabled ? Enemy(0).statusBar : null);
            Assert.True(PlayDataController.Instance.GoldWallet > 0);
            // The aim passes from the dead enemy to the other one.
            Assert.Same(Enemy(1).controller, ((HXPlayerCharacterAI)Battle.player.characterAI).customTargetEnemy);
            Battle.SetComboBonusDamageAdder(0);
            // With no adder the rate starts at 100 percent and gains 20 per combo.
            Assert.Equal(new[] { 100, 120, 140 }, new[] { 0, 1, 2 }.Select(Battle.GetComboBonusDamageRate));
        }

        [Fact]
        public void WhenTheWaveIsDownThePlayerWalksOnToTheNextWave()
        {
            Sortie("STG_0102");
            float x = Battle.player.transform.position.x;
            // Clears the wave at once; the move then ends the turn so the game goes on to the next
            // wave.
            Battle.KillAllEnemy(false);
            Move(false);
            Until(() => Battle.WaveIndex == 2, 900);
            Assert.Equal("2/2", GameUIManager.Instance.WaveCountText.text);
            // The player walks on by 2.7 along x from where it stood, checked to three decimals.
            Assert.Equal(x + 2.7f, Battle.player.transform.position.x, 3);
            Assert.Equal(2.7f, CameraController.Instance.transform.position.x, 3);  // the camera's centre moves on with the wave
            Assert.Same(CameraController.Instance.transform, CameraController.Instance.GameViewCamera.CameraTargets[0].TargetTransform);
            Assert.Single(Battle.enemies);
            Assert.Equal(48, Enemy(0).ability.CurrentHP);
            Assert.False(Battle.IsClearAllWaves());
        }

        [Fact]
        public void TheBossWaveBringsTheBossWithItsFeatureAndItDropsSoulCrystals()
        {
            Sortie("STG_0203");
            Battle.KillAllEnemy(false);
            Move(false);
            // The boss panel shows before the second wave is in place.
            Until(() => GameUIManager.Instance.BossApearPanel.gameObject.activeSelf, 900);
            Until(() => Battle.WaveIndex == 2, 900);
            Assert.True(AudioManager.Instance.BGM_Source[(int)BGM.EPIC_BOSS_SIGNAL].isPlaying);   // a boss-kill stage's boss signal
            var boss = Enemy(0).ability;
            Assert.True(boss.isBoss);                                             // story mode: a random feature (journey mode takes the row's)
            // The boss's name is not its status's plain name, and the enemy status bar shows the
            // boss's name.
            Assert.NotEqual(boss.status.NameText, boss.GetCharacterName());
            Assert.Equal(boss.GetCharacterName(), GameUIManager.Instance.EnemyStatusBar.NameText.text);
            // Kills the boss in one blow, whatever its HP.
            boss.AbsoluteDamage(boss.CurrentHP);
            Assert.Contains(PlayDataController.Instance.GetLootedItemList(), i => i.ItemId == Prefixes.AssetItemIds[2]);
            // STG_0203 has two waves, so killing the boss clears them all.
            Assert.True(Battle.IsClearAllWaves());
        }

        [Fact]
        public void AnEnemyWhoseTurnHasComeAttacksThePlayerAndMayKillIt()
        {
            Sortie("STG_0102");
            var p = Battle.player.ability;
            // Ten AP bring Enemy(1)'s turn on the next move.
            Enemy(1).ability.IncreaseAP(10);
            Move(false);
            Until(() => p.CurrentHP < p.maxHP);
            // Enemy damage is attack less the player's defence, at least 1; e.g. attack 5 against
            // defence 7 deals 1.
            Assert.Equal(p.maxHP - Mathf.Max(1, Enemy(1).ability.status.GetCalculatedAttackPoint() - p.status.GetCurrentStatus().Def), p.CurrentHP);
            Until(() => PlayManager.Instance.currentState == GameState.TURN_END);
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE);
            Do("wait 0.5");
            // Its turn spent its AP back to 0.
            Assert.Equal(0, Enemy(1).ability.currentAP);
            // Leaves the player 1 HP, so any enemy hit, being at least 1, kills it.
            p.AbsoluteDamage(p.CurrentHP - 1);
            Enemy(1).ability.IncreaseAP(10);
            Move(false);
            Until(() => UIController.Instance.Peek()?.PairKey == "dialog_gameover", 900);
            Assert.Equal(CharacterState.DEAD, Battle.player.controller.CurrentState);
            Assert.Equal(GameEndCondition.FAIL, PlayManager.Instance.gameEndState);
        }

        [Fact]
        public void AKilledEnemyDropsItsItemByChanceWhichFadesIntoTheLootedPanel()
        {
            Sortie("STG_0102");
            var mushroom = ItemDatabase.Instance.GetObject("IT_3000");
            // Makes the drop certain; the item comes from the shared database and is set to 0
            // again below.
            mushroom.DropChance = 1;
            Enemy(0).ability.AbsoluteDamage(48);
            // Skips the prefab the drops are copied from and any inactive drop, leaving the one
            // this kill made.
            var drop = Object.FindObjectsOfType<DropItem>().Single(d => d.isActiveAndEnabled && d != PlayManager.Instance.DroppedItemPrefab);
            Do("wait 1");
            Assert.Equal(Enemy(0).transform.position, drop.transform.position);
            Assert.Equal(1f, drop.itemSprite.color.a);
            // About 4.5 seconds after the kill the drop has faded and the looted panel shows the
            // item's name.
            Do("wait 3.5");
            Assert.False(drop.gameObject.activeSelf);
            Assert.True(GameUIManager.Instance.LootedItemInfoPanel.activeSelf);
            Assert.Contains(TranslateTextDataManager.Instance.GetNonParamText(mushroom.NameTextId), GameUIManager.Instance.LootedItemPanelText.text);
            // With chance 0 the second kill drops nothing, so the loot list holds one item.
            mushroom.DropChance = 0;
            Enemy(1).ability.AbsoluteDamage(48);
            Assert.Equal(new[] { "IT_3000" }, PlayDataController.Instance.GetLootedItemList().Select(i => i.ItemId));
        }

        /// <summary>
        /// Clicks the enemy's object as a touch would, then gives the game 0.1 s to aim.
        /// </summary>
        static void Touch(HXCharacterBehaviour e) { EventSystem.Click(e.gameObject); Do("wait 0.1"); }

        [Fact]
        public void ATouchOnAnEnemyAimsThePlayerAtItButAProtectorMustBeAimedAtFirst()
        {
            Sortie("STG_0102");
            var ai = (HXPlayerCharacterAI)Battle.player.characterAI;
            Touch(Enemy(1));
            Assert.Same(Enemy(1).controller, ai.customTargetEnemy);
            Assert.Equal(Enemy(1).transform.position, WorldUIManager.Instance.aimMarker.transform.position);
            Assert.True(WorldUIManager.Instance.aimMarker.TouchParticle.isPlaying);
            // Skill 402's first executed skill is a protector, whose buff object is copied onto
            // Enemy(0).
            var protect = (SkillProtector)SkillManager.Instance.PreLoadedSkills.First(k => k.SkillID == 402).skillData.ExeSkills[0];
            Enemy(0).skillController.AddBuff(Object.Instantiate(protect.buffObject).GetComponent<HXBaseBuff>(), 402, 1);
            Touch(Enemy(1));
            // The touch on Enemy(1) does not take: while Enemy(0) protects, the target stays on
            // Enemy(0).
            Assert.Same(Enemy(0).controller, ai.GetTarget());
            Touch(Enemy(0));
            Assert.Same(Enemy(0).controller, ai.customTargetEnemy);
        }

        [Fact]
        public void AtFullSPTheSpecialMoveButtonStrikesTheTargetAndSpendsTheSP()
        {
            Sortie("STG_0102");
            var p = Battle.player.ability;
            p.IncreaseSP(p.maxSP);
            Assert.Equal(0, p.currentSP);                                          // locked below character level 6
            // Unlocks SP so the refill below counts.
            p.SetSPLockState(false);
            p.IncreaseSP(p.maxSP);
            Assert.True(GameUIManager.Instance.SpecialMoveButton.gameObject.activeSelf);
            Enemy(0).ability.IncreaseAP(4);
            Do("click GameUI/GameUIManager/SpecialMoveButton");
            Until(() => p.currentSP == 0, 900);
            Assert.False(GameUIManager.Instance.SpecialMoveButton.gameObject.activeSelf);
            Assert.True(Enemy(0).ability.CurrentHP < 48);
        }

        [Fact]
        public void AnEnemyWithASkillCastsItByItsChanceInsteadOfAttacking()
        {
            Sortie("STG_0102");
            var e = Enemy(1);
            var hp = Battle.player.ability.CurrentHP;
            e.skillController.AddSkill(401, 1);
            // Probability 1: the enemy casts each time its turn comes, instead of attacking.
            e.characterAI.skillActivationProbability = 1;
            e.ability.IncreaseAP(10);
            Move(false);
            Until(() => PlayManager.Instance.currentState == GameState.TURN_END, 900);
            // The preloaded skill 401 records Enemy(1) as its caster.
            Assert.Same(e.controller, SkillManager.Instance.PreLoadedSkills.First(k => k.SkillID == 401).caster);
            Assert.Equal(hp, Battle.player.ability.CurrentHP);
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE, 900);
            Do("wait 0.5");
            // Probability 0: the next turn brings a plain attack.
            e.characterAI.skillActivationProbability = 0;
            e.ability.IncreaseAP(10);
            Move(false);
            Until(() => Battle.player.ability.CurrentHP < hp, 900);
            Assert.True(Battle.player.ability.CurrentHP < hp);
        }

        /// <summary>A move that merges nothing (so nobody is hit): the next blocks over a chain of empty cells where no
        /// three blocks of a level touch; then the turn played to the next puzzle, or until done.</summary>
        static void CalmMove(System.Func<bool> done = null)
        {
            // The level of each block of the group, in the order the blocks land on the path's
            // cells.
            var levels = NextBlockManager.Instance.currentNumbers.ToList();
            int turn = PlayManager.Instance.turnCount;
            // Tries every chain of empty cells, one cell per block, from every empty cell, and
            // takes the first where no cell would join a group of three or more of one level with
            // the group's levels in place (a chain cell at index i takes levels[i], other cells
            // keep their level). First throws when no such chain exists.
            var path = BlockStageManager.Instance.GetAllEmptyBlock().SelectMany(b => Chains(new List<HexagonBlock> { b }, levels.Count))
                .First(c => !c.Any(b => Merges(b, x => c.Contains(x) ? levels[c.IndexOf(x)] : x.BlockLevel)));
            Drag(path);
            // By default, waits until the turn count has risen and the puzzle waits for a move
            // again.
            Until(done ?? (() => PlayManager.Instance.turnCount > turn && PlayManager.Instance.puzzleManager.State == PuzzleState.WAITING), 900);
        }

        /// <summary>
        /// Depth-first and lazy: each chain grows by an empty neighbour not yet in it until it has
        /// n cells, so CalmMove's First stops at the first chain that fits without listing the
        /// rest.
        /// </summary>
        static IEnumerable<List<HexagonBlock>> Chains(List<HexagonBlock> chain, int n) => chain.Count == n ? new[] { chain }
            : chain.Last().neighbors.Select(x => x.block).Where(b => b != null && b.IsEmptyBlock() && !chain.Contains(b)).SelectMany(b => Chains(chain.Append(b).ToList(), n));

        static bool Merges(HexagonBlock cell, System.Func<HexagonBlock, int> level)
        {
            // Flood fill over neighbours of the same level; HashSet.Add is false for a cell
            // already in the group, so each cell is pushed once. E.g. a cell of level 2 touching a
            // 2 that touches another 2 makes a group of three, giving true.
            var group = new HashSet<HexagonBlock> { cell };
            for (var todo = new Stack<HexagonBlock>(group); todo.Count > 0;)
                foreach (var b in todo.Pop().neighbors.Select(x => x.block).Where(b => b != null && level(b) == level(cell) && group.Add(b))) todo.Push(b);
            return group.Count >= 3;
        }

        [Fact]
        public void OnItsTurnAnEnemyOfStageOneThreeGuardsInsteadOfAttackingAndTheGuardsIconCountsItsTurnsDown()
        {
            Sortie("STG_0103");
            // STG_0103 opens with a title card and a story dialogue, which must be clicked away
            // before the puzzle.
            Do("click UIController/GameTitle/Canvas/Panel");                           // its title card and story
            Do("wait 1.5");
            Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE, 900);
            var p = Battle.player.ability;
            var e = Enemy(0);
            // Ten calm moves leave the enemy's HP of 56 untouched and raise its AP by one each.
            for (int i = 0; i < 10; i++) CalmMove();                                  // ten turns: AP up to the enemy's speed
            Assert.Equal((56f, 10), (e.ability.CurrentHP, e.ability.currentAP));
            // The 11th move: waits only until the enemy's turn puts an icon on its status bar.
            CalmMove(() => e.statusBar.IconList.Count > 0);
            var icon = (SlotItem_Skill)e.statusBar.IconList.Single().slotItem;       // its turn: the guard cast, not an attack
            Assert.Equal(("401", "2", p.maxHP), (icon.SkillId, icon.DurationText.text, p.CurrentHP));
            Assert.True(e.skillController.HasBuff(typeof(Buff_Defender)));
            // The turn count starts at 1 (it is 2 after one move), so turn 12 follows the 11th
            // move; by then the guard's duration has counted down from 2 to 1.
            Until(() => PlayManager.Instance.turnCount == 12 && PlayManager.Instance.puzzleManager.State == PuzzleState.WAITING, 900);
            Assert.Equal("1", icon.DurationText.text);
            CalmMove();
            Assert.True(p.CurrentHP < p.maxHP);                                       // guarded, it attacks; its guard is over
            Assert.Empty(e.statusBar.IconList);
            Assert.False(e.skillController.HasBuff(401));
        }

        [Fact]
        public void AHitFlashesTheCharacterButNotAGhost()
        {
            Sortie("STG_0102");
            // A normal hit starts the hurt flash at once.
            Enemy(0).ability.Damage(10, Battle.player.controller);
            Assert.True(Enemy(0).GetComponent<HurtFlashEffect>().IsFlashing);
            var ghost = Enemy(1).GetComponent<CharacterGhostEffect>();
            // Ghost effect turned on, then half a second for it to take hold.
            Enemy(1).GetComponent<CharacterEffectController>().ActivateEffect(CharacterEffects.GHOST);
            Do("wait 0.5");
            Assert.True(ghost.IsActive);
            // The ghost is half see-through, with an alpha between 0.3 and 0.6.
            Assert.InRange(ghost.GhostColor.a, 0.3f, 0.6f);
            Enemy(1).ability.Damage(10, Battle.player.controller);
            // A ghost does not flash when hit.
            Assert.False(Enemy(1).GetComponent<HurtFlashEffect>().IsFlashing);
        }
    }
}
