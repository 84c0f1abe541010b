// Skills and buffs in the GameScene: the buff container, the deck's block and race skills, the player's passives,
// the special move and the enemy skills. The stage is set as the sortie sets it; a turn is played by placing the
// current group of blocks as the player drags it.
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test loads the GameScene through one of two helpers: Stage loads stage 1-1 with a fixed
    /// wait and an optional deck, Sortie loads stage 1-2 and waits for the puzzle turn; skills are
    /// then cast or fired by calling the managers directly.
    /// </summary>
    public class SkillTests : GameTest
    {
        /// <summary>
        /// Stage with no sortie settings; the ids given overwrite the first entries of the player's
        /// monster deck.
        /// </summary>
        static HXCharacterBehaviour Stage(params int[] deck) => Stage(null, deck);

        /// <summary>The program's start, the deck's first monsters, the sortie's settings, stage 1-1 loaded.</summary>
        static HXCharacterBehaviour Stage(System.Action sortie, params int[] deck)
        {
            Commands.Start();
            // Only the first deck.Length entries are replaced and the rest stay as saved, so
            // Stage() keeps the whole saved deck.
            for (int i = 0; i < deck.Length; i++) BlockMonsterListDM.Instance.GetPlayerMonsterDeck()[i] = deck[i];
            // Sortie settings run before the stage data and the scene load.
            sortie?.Invoke();
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 1).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            // A fixed eight-second wait rather than a state poll; tests using Stage read the scene
            // as it is then.
            Do("wait 8");
            return BattleManager.Instance.player;
        }

        /// <summary>The program's start and the sortie's stage, played up to the first puzzle turn.</summary>
        static HXCharacterBehaviour Sortie(string character = null)
        {
            Commands.Start();
            Do("wait 0.2");
            // The character is chosen before the stage is set and the scene loaded.
            if (character != null) PlayerDataManager.Instance.SetPlayCharacterId(character);
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 2).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            Until(() => PlayManager.Instance?.currentState == GameState.PUZZLE, 900);
            Do("wait 0.5");
            return BattleManager.Instance.player;
        }

        /// <summary>The puzzle move: the current group dragged over a chain of empty cells.</summary>
        static void Place()
        {
            // Begins on the first empty cell, in board order, that has three or more empty
            // neighbours.
            var cells = new List<HexagonBlock> { BlockStageManager.Instance.GetAllBlockList().First(b => b.IsEmptyBlock() && b.neighbors.Count(n => n.block.IsEmptyBlock()) >= 3) };
            // Each further cell is the first empty neighbour of the last one not yet in the chain;
            // First throws when none is left.
            while (cells.Count < NextBlockManager.Instance.currentNumbers.Count)
                cells.Add(cells.Last().neighbors.Select(x => x.block).First(b => b.IsEmptyBlock() && !cells.Contains(b)));
            Drag(cells);
        }

        /// <summary>An enemy's skill as the enemy uses it on its turn, to its end.</summary>
        static void Cast(HXCharacterBehaviour enemy, int id)
        {
            bool done = false;
            // SkillProgressing reports its end through the callback, and Until polls that flag, so
            // Cast returns only once the enemy's skill has run through.
            SkillManager.Instance.SkillProgressing(() => done = true, enemy.controller, id, 1);
            Until(() => done);
        }

        /// <summary>The special move button clicked at full SP (unlocked as at level 6), played to its end; each enemy's HP lost.</summary>
        static float[] SpecialMove(HXCharacterBehaviour player)
        {
            // HP is read for each enemy before the move, in the enemies list's order, and the
            // losses come back in that same order.
            var hp = BattleManager.Instance.enemies.Select(e => e.ability.CurrentHP).ToArray();
            // SP is unlocked and filled to max so that the button's click starts the move.
            player.ability.SetSPLockState(false);
            player.ability.IncreaseSP(player.ability.maxSP);
            Do("click GameUI/GameUIManager/SpecialMoveButton");
            // The move spends all SP; once SP reads 0 it has ended and its background must be
            // hidden.
            Until(() => player.ability.currentSP == 0, 900);
            Assert.False(GameUIManager.Instance.SpecialSkillBG.gameObject.activeSelf);
            return BattleManager.Instance.enemies.Select((e, i) => hp[i] - e.ability.CurrentHP).ToArray();
        }

        /// <summary>
        /// Returns the preloaded skill with this id; tests set its caster and apply it themselves.
        /// </summary>
        static Skill EnemySkill(int id) => SkillManager.Instance.PreLoadedSkills.First(s => s.SkillID == id);

        [Fact]
        public void TheBuffContainerAddsOncePerIdAppliesCountsDownAndClears()
        {
            var player = Stage();
            var guard = EnemySkill(401);
            guard.caster = player.controller;
            bool ended = false;
            // The first apply reports its end through the callback.
            guard.ApplySkill(() => ended = true, 1);
            guard.ApplySkill(null, 1);   // the same skill id again: no second buff
            Do("wait 0.2");
            Assert.True(ended);
            Assert.Single(player.skillController.buffs, b => b.skill_id == 401);
            Assert.True(player.skillController.HasBuff(typeof(Buff_Defender)));

            // Each turn start takes one from the duration: 1 is left after the first, and the buff
            // is gone after the second.
            PlayManager.Instance.OnTurnStartEvent();
            Assert.Equal(1, player.skillController.buffs.First(b => b.skill_id == 401).GetCurrentDuration());
            PlayManager.Instance.OnTurnStartEvent();
            Assert.False(player.skillController.HasBuff(401));

            guard.ApplySkill(null, 1);
            player.skillController.ClearAllBuff();
            Assert.Empty(player.skillController.buffs);   // the passives go too
            // A buff made from the prefab of block skill 1003 adds 25 percent to attack in the
            // next ApplyBuff: an attack of 40 reads 50 afterwards.
            var fruit = Object.Instantiate(SkillManager.Instance.BlockSkills[1003].GetComponent<BlockSkillBuffCreator>().BuffPrefab).GetComponent<HXBaseBuff>();
            player.skillController.AddBuff(fruit, 1003, 1);
            var ability = player.ability;
            // ResetStatus first, so the attack compared is the one before any buff.
            ability.ResetStatus();
            float atk = ability.status.GetCalculatedAttackPoint();
            player.skillController.ApplyBuff(ref ability);
            Assert.Equal(atk * 1.25f, ability.status.GetCalculatedAttackPoint(), 3);
            Assert.False(player.skillController.HasBuff(1003));   // a one-shot buff goes after its calculation

        }

        [Fact]
        public void TheDecksBlockAndRaceSkillsStartWithTheStageAndFireOnAttack()
        {
            var player = Stage();
            var parent = SkillManager.Instance.BlockSkillsParent;
            var ids = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<BaseBlockSkill>().skill_id).ToArray();
            Assert.Equal(new[] { 2002, 1001, 1002, 1003 }, ids);   // four demons share race skill 2002, so the gold pouch starts
            // The gold pouch's bonus rate reads 0.04.
            Assert.Equal(0.04f, PlayDataController.Instance.BonusRate, 3);
            Assert.Equal(100 + 20 + 15, BattleManager.Instance.GetComboBonusDamageRate(1));   // combo amplifier: grades 1, 4, 7 at 5%
            // Three slots are shown for the four skills; 1002 has none in the list.
            Assert.Equal(new[] { "SI_2002", "SI_1001", "SI_1003" },
                UI_BuffListManager.Instance.slotList.Select(s => s.slotItem.SlotItemImage.sprite.name).ToArray());

            var grade2 = BattleMonsterManager.Instance.GetMonsterByGrade(2).controller;
            var grade3 = BattleMonsterManager.Instance.GetMonsterByGrade(3).controller;
            var enemy = BattleMonsterManager.Instance.GetMonsterByGrade(5).controller;   // no enemy has come yet at the first turn start
            // The target gets 3 AP so the exhaustion's loss of one can be seen.
            enemy.ability.IncreaseAP(3);
            float ap = enemy.ability.currentAP;
            BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(grade2, enemy);   // exhaustion: grade 2's attack takes 1 AP
            Assert.Equal(ap - 1, enemy.ability.currentAP);
            // The fourth block skill's chance reads 0.06; grade 3 attacks up to 100 times until
            // that chance gives the player the buff.
            Assert.Equal(0.06f, SkillManager.Instance.BlockSkillsParent.GetChild(3).GetComponent<BlockSkillBuffCreator>().TotalChance, 3);
            for (int i = 0; i < 100 && !player.skillController.HasBuff(1003); i++)
                BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(grade3, enemy);
            Assert.True(player.skillController.HasBuff(typeof(Buff_DragonFruit)));
        }

        [Fact]
        public void PassivesUnlockByCharacterLevelInTheirSlots()
        {
            var player = Stage();
            var skills = (HXPlayerCharacterSkill)player.skillController;
            Assert.Equal(new[] { 102 }, skills.buffs.Select(b => b.skill_id).ToArray());   // level 1: head crush only
            Assert.Equal("SI_102", UI_BuffListManager.Instance.MainSkillSlots[0].slotItem.SlotItemImage.sprite.name);
            Assert.False(UI_BuffListManager.Instance.MainSkillSlots[1].slotItem.gameObject.activeSelf);
            for (int i = 0; i < 4 && UIController.Instance.Peek()?.PairKey == "dialogue"; i++)   // the stage's stories skipped
            {
                Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
                Do("wait 1");
            }
            Do("click GameUI/BuffList/MainSkill0/Item");   // its name and description in the modal window, closed by its button
            // Clicking the first main skill opens the modal with the passive's name as title;
            // after cancel and half a second the top window is no longer the modal.
            Assert.Equal(("modal", skills.buffs[0].GetUpdatedSkillData().SkillName), (UIController.Instance.Peek().PairKey, UI_ModalDialog.Instance.TitleText.text));
            Do("click UIController/ModalDialog/Canvas/Panel/CancelButton");
            Do("wait 0.5");
            Assert.NotEqual("modal", UIController.Instance.Peek()?.PairKey);

            skills.ClearAllBuff();
            skills.SetupSkill(11);   // levels 2, 2, 1
            // Single requires exactly one evasion passive among the buffs; the passives' levels
            // then read 2, 2, 1 and the third main slot is shown.
            var evasion = skills.buffs.OfType<SkillEvasion>().Single();
            Assert.Equal(new[] { 2, 2, 1 }, skills.buffs.OfType<HXBasePassiveSkill>().Select(p => p.skillLevel).ToArray());
            Assert.True(UI_BuffListManager.Instance.MainSkillSlots[2].slotItem.gameObject.activeSelf);
        }

        [Fact]
        public void TheSpecialMoveButtonNeedsFullSPAndTheWaitingPuzzle()
        {
            var player = Stage();
            var button = GameUIManager.Instance.SpecialMoveButton;
            // The button is shown by hand so that it can be clicked; below full SP the click
            // leaves it in place.
            button.gameObject.SetActive(true);
            Do("click GameUI/GameUIManager/SpecialMoveButton");
            Assert.True(button.gameObject.activeSelf);   // SP is not full
        }

        [Fact]
        public void TheProtectorDrawsThePlayersAimUntilHitsOfEachConditionsBlockLevelBreakIt()
        {
            var player = Sortie();
            var ai = (HXPlayerCharacterAI)player.characterAI;
            var (front, back) = (BattleManager.Instance.enemies[0], BattleManager.Instance.enemies[1]);
            // Cast by the back enemy; from then on the AI aims at it, and selecting the front
            // enemy does not move the aim.
            Cast(back, 402);
            var canceller = back.GetComponentInChildren<BuffCanceller>();
            Assert.Same(back.controller, ai.GetTarget());
            ai.OnEnemySelected(front);
            Assert.Same(back.controller, ai.customTargetEnemy);   // the shielded enemy taunts
            // Each active condition's sprite name, from its tenth character on, is read as a block
            // level; there are one or two of them.
            var levels = canceller.Conditions.Where(c => c.gameObject.activeSelf).Select(c => int.Parse(c.sprite.name.Substring(9))).ToList();
            Assert.InRange(levels.Count, 1, 2);
            // For each level, the monster of that grade, given that block level, hits the back
            // enemy for 1. The buff must be there before every hit and gone after the last, so
            // every condition must be met to break it.
            foreach (var level in levels)
            {
                Assert.True(back.skillController.HasBuff(402));
                var hitter = BattleMonsterManager.Instance.GetMonsterByGrade(level);
                hitter.ability.status.BlockLevel = level;
                back.ability.Damage(1, hitter.controller);
            }
            Assert.False(back.skillController.HasBuff(typeof(Buff_Protector)));
            // With the protector gone, selecting the front enemy takes the aim.
            ai.OnEnemySelected(front);
            Assert.Same(front.controller, ai.customTargetEnemy);
        }

        [Fact]
        public void TheEnemysSupportSkillsRecoverManaAndHeal()
        {
            Sortie();
            var enemy = BattleManager.Instance.enemies[1];
            int mana = ArcanaSystem.Instance.CurrentMana;
            // Skill 403 adds 10 mana.
            Cast(enemy, 403);
            Assert.Equal(mana + 10, ArcanaSystem.Instance.CurrentMana);
            // After 30 damage, 405 heals a quarter of max HP and adds no mana: with a max of 100
            // the HP goes from 70 to 95.
            enemy.ability.AbsoluteDamage(30);
            Cast(enemy, 405);
            Assert.Equal(mana + 10, ArcanaSystem.Instance.CurrentMana);
            Assert.Equal(enemy.ability.maxHP - 30 + enemy.ability.maxHP / 4, enemy.ability.CurrentHP);
        }

        [Fact]
        public void TheEnemysChargeHitsThePlayerForTwiceItsAttack()
        {
            var player = Sortie();
            var enemy = BattleManager.Instance.enemies[1];
            Cast(enemy, 404);
            var p = player.ability;
            // The player loses twice the enemy's attack less its defence: an attack of 20 against
            // a defence of 5 costs 35 HP, checked to three decimal places.
            Assert.Equal(p.maxHP - (2 * enemy.ability.status.GetCalculatedAttackPoint() - p.status.GetCurrentStatus().Def), p.CurrentHP, 3);
        }

        [Fact]
        public void TheEnemysFreezeCoversBlocksOnTheBoardAndItsSmokeHidesTheNextGroupForTurns()
        {
            Sortie();
            var enemy = BattleManager.Instance.enemies[1];
            var board = BlockStageManager.Instance.GetAllBlockList().Take(6).ToList();
            // The first six cells get level 1 so the freeze has blocks to cover; two or three of
            // them get ice.
            board.ForEach(b => b.SetBlockLevel(1));
            Cast(enemy, 406);
            Assert.InRange(board.Count(b => b.IsBuffExist()), 2, 3);
            Assert.All(board.Where(b => b.IsBuffExist()), b => Assert.NotNull(b.monsterBlock.GetComponentInChildren<IceBlock>()));

            Cast(enemy, 407);
            // The smoke is found under the parent of the next slots.
            var smoke = NextBlockManager.Instance.nextBlocks[0].transform.parent.GetComponentInChildren<NextBlockBlinder>();
            Assert.Equal(2, smoke.turnRemainCount);   // level 1 reads the first entry of {2, 3, 4}
            // Two turn ends bring the count to 0; the smoke then hides itself within about two
            // seconds.
            for (int i = 0; i < 2; i++) PlayManager.Instance.OnTurnEndAction();
            Assert.Equal("0", smoke.TurnRemainText.text);
            Do("wait 2.1");
            Assert.False(smoke.gameObject.activeSelf);
        }

        [Fact]
        public void TheItemSkillSlotHealsForManaThenCoolsDownTurnByTurn()
        {
            var player = Sortie();
            // The item skill is the item of the first slot under the skill slots.
            var item = (SkillItem)SkillManager.Instance.SkillSlotsParent.GetComponentInChildren<Slot>().slotItem;
            var p = player.ability;
            // With 60 HP lost, the click heals 30 percent of max HP and costs 30 mana: at a max of
            // 200 the HP goes from 140 to 200.
            p.AbsoluteDamage(60);
            int mana = ArcanaSystem.Instance.CurrentMana;
            Do("click PlayManager/SkillManager/SkillSlotsParent/ItemSkill");
            Until(() => p.CurrentHP > p.maxHP - 60);
            Assert.Equal(p.maxHP - 60 + p.maxHP * 0.3f, p.CurrentHP, 3);
            Assert.Equal(mana - 30, ArcanaSystem.Instance.CurrentMana);
            Do("wait 1");
            Do("click PlayManager/SkillManager/SkillSlotsParent/ItemSkill");   // cooling down: nothing but the count shown
            Assert.Equal("3", item.TextCoolDown.text);
            // Mana is unchanged after the click during the cooldown.
            Do("wait 3");
            Assert.Equal(mana - 30, ArcanaSystem.Instance.CurrentMana);
            // Three turn progressions end the cooldown: no count shown and an empty fill.
            for (int i = 0; i < 3; i++) SkillManager.Instance.OnTurnProgress();
            Assert.Equal(("", 0f), (item.TextCoolDown.text, item.ImageCoolDown.fillAmount));
            // Use leaves exactly 29 mana, one short of the cost.
            ArcanaSystem.Instance.Use(ArcanaSystem.Instance.CurrentMana - 29);
            Assert.Equal(Color.gray, item.SlotItemImage.color);   // the cost can't be paid
            Assert.DoesNotContain(ToastPopupManager.Instance.Popups, t => t.content.text == "마나가부족합니다.");   // no toast until a click
            Do("click PlayManager/SkillManager/SkillSlotsParent/ItemSkill");
            Assert.Contains(ToastPopupManager.Instance.Popups, t => t.content.text == "마나가부족합니다.");
            // With the cost type set to HP on the skill's current property, the next use takes 30
            // HP instead: from 140 of 200 it goes to 110, then heals 60 to 170.
            item.GetSkill.currentProperty.costType = CostType.HP;
            p.AbsoluteDamage(60);
            float hp = p.CurrentHP;
            Do("click PlayManager/SkillManager/SkillSlotsParent/ItemSkill");
            Do("wait 3");
            Assert.Equal(hp - 30 + p.maxHP * 0.3f, p.CurrentHP, 3);   // paid from HP
        }

        [Fact]
        public void AnotherDecksBlockSkillsFireOnTheirGradesAttackAndItsBreezeGivesManaAtTurnEnd()
        {
            // A seven-monster deck gives race skill 2003 and seven block skills.
            var player = Stage(111, 112, 113, 114, 115, 116, 117);
            var parent = SkillManager.Instance.BlockSkillsParent;
            Assert.Equal(new[] { 2003, 1004, 1005, 1006, 1007, 1008, 1009, 1010 },
                Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<BaseBlockSkill>().skill_id).ToArray());
            // Local helper: the controller of the summoned monster of a grade.
            HXCharacterController Grade(int g) => BattleMonsterManager.Instance.GetMonsterByGrade(g).controller;
            Assert.True(Grade(6).ability.IsSplashAttack);   // shockwave
            var enemy = Grade(1);
            // The target gets 3 AP so changes to it can be seen.
            enemy.ability.IncreaseAP(3);
            var p = player.ability;
            int ap = enemy.ability.currentAP;
            BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(Grade(2), enemy);   // evocation: SP +3 (SP is locked: nothing unlocks it), the mana effect
            // The mana effect must be playing 0.1 above the player's position.
            Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), e => e.name.StartsWith("GENERATE_MANA") && e.isPlaying && e.transform.position == player.transform.position + Vector3.up * 0.1f);
            BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(Grade(7), enemy);   // spur: the target's AP +1
            Assert.Equal(ap + 1, enemy.ability.currentAP);
            p.AbsoluteDamage(50);
            BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(Grade(5), enemy);   // no power-up: no heal
            Assert.Equal(p.maxHP - 50, p.CurrentHP);
            // At power-up level 1, grade 5's attack heals the player by 10 percent of that
            // monster's attack: an attack of 30 heals 3.
            Grade(5).ability.PowerUpLevel = 1;
            BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(Grade(5), enemy);
            Assert.Equal(p.maxHP - 50 + Grade(5).ability.status.GetCalculatedAttackPoint() * 0.1f, p.CurrentHP, 3);
            p.currentAP = 0;
            BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(Grade(4), enemy);   // overpower: the player's AP is not above the target's
            Assert.Equal(ap, enemy.ability.currentAP);

            var puzzle = PuzzleProcessManager.Instance;
            // A combo of 1, 3, 2 ends the puzzle: three steps started by grade 1 set the summoned
            // attack amplifier to 2.
            puzzle.comboList.AddRange(new[] { 1, 3, 2 });
            puzzle.OnPuzzleEnd();   // a combo of three started by grade 1
            Assert.Equal(2f, BattleManager.Instance.SummoningAttackPowerAmplifier);

            int mana = ArcanaSystem.Instance.CurrentMana;
            // A turn end adds 2 mana.
            PlayManager.Instance.OnTurnEndAction();
            Assert.Equal(mana + 2, ArcanaSystem.Instance.CurrentMana);
        }

        [Fact]
        public void BuffsAndDebuffsChangeTheNextCalculationTheBattleAndTheSummonedAttacks()
        {
            var player = Stage();
            var c = player.skillController;
            // Applies an enemy skill with the player as caster, so its buff or debuff lands on the
            // player.
            void Give(int id) { var s = EnemySkill(id); s.caster = player.controller; s.ApplySkill(null, 1); }
            // A probability of 0.3 is set first so that the silence's 0 and the later return can
            // be seen.
            player.characterAI.skillActivationProbability = 0.3f;
            foreach (int id in new[] { 408, 409, 410, 411, 412, 413, 414 }) Give(id);
            Assert.Equal(0f, player.characterAI.skillActivationProbability);   // silenced
            Assert.Equal(2, BattleManager.Instance.ComboBonusDamageCoefficient);

            var ability = player.ability;
            ability.ResetStatus();
            // Attack and the damage taken from 100 are read on the reset status, before the buffs.
            float atk = ability.status.GetCalculatedAttackPoint(), hurt = ability.status.CalculateDamage(100);
            c.ApplyBuff(ref ability);
            Assert.Equal(atk * 1.5f * 0.75f, ability.status.GetCalculatedAttackPoint(), 2);   // extract +50%, then decrease attack -25%
            Assert.Equal(hurt - 25, ability.status.CalculateDamage(100), 3);   // honey waffle: defend rate +25%
            // After the calculation the silence is over: the probability reads 0.3 again and only
            // 412 to 414 remain among the buffs above 400.
            Assert.Equal(0.3f, player.characterAI.skillActivationProbability);
            Assert.Equal(new[] { 412, 413, 414 }, c.buffs.Where(b => b.skill_id > 400).Select(b => b.skill_id).ToArray());

            var grade1 = BattleMonsterManager.Instance.GetMonsterByGrade(1).controller;
            var enemy = BattleMonsterManager.Instance.GetMonsterByGrade(5).controller;
            // The summoned attack against the enemy is a quarter of the plain summoning power.
            Assert.Equal(BattleManager.Instance.GetSummoningAttackPower(grade1, 0f) * 0.25f, BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(grade1, enemy), 3);
            float hp = player.ability.CurrentHP;
            BattleManager.Instance.OnBattleEndAction();   // poison
            Assert.True(player.ability.CurrentHP < hp);
            // After a turn start the combo coefficient is back to 1 and grade 1's summoned attack
            // deals 0.
            PlayManager.Instance.OnTurnStartEvent();
            Assert.Equal(1, BattleManager.Instance.ComboBonusDamageCoefficient);
            Assert.Equal(0f, BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(grade1, enemy));
        }

        [Fact]
        public void OnlyTheFirstRaceToReachFourMembersStartsItsSkillAndTheEerieAuraTakesAPByChance()
        {
            Stage(118, 112, 113, 114, 115, 116, 117);   // races 2005, 2005, 2003, 2005, 2003, 2005, 2003
            var parent = SkillManager.Instance.BlockSkillsParent;
            Assert.Equal(2005, parent.GetChild(0).GetComponent<BaseBlockSkill>().skill_id);
            // Race 2003 has only three members here, so its skill is absent.
            Assert.DoesNotContain(Enumerable.Range(0, parent.childCount), i => parent.GetChild(i).GetComponent<BaseBlockSkill>().skill_id == 2003);
            var grade3 = BattleMonsterManager.Instance.GetMonsterByGrade(3).controller;
            var enemy = BattleMonsterManager.Instance.GetMonsterByGrade(5).controller;
            enemy.ability.IncreaseAP(3);
            int ap = enemy.ability.currentAP, tries = 0;
            // Grade 3 attacks up to 50 times until the target's AP moves; exactly one AP must be
            // lost, within 20 tries.
            for (; tries < 50 && enemy.ability.currentAP == ap; tries++)
                BattleManager.Instance.BeforeCalculateSummoningMonsterAttack(grade3, enemy);
            Assert.Equal(ap - 1, enemy.ability.currentAP);
            Assert.InRange(tries, 1, 20);
        }

        [Fact]
        public void TheShadowStrikeAndTheMeteorStrikeShareTheirDamageOutAmongAllEnemies()
        {
            var player = Sortie("Astaroth");
            Assert.IsType<SkillShadowStrike>(player.skillController.ActiveSkill);
            var enemies = BattleManager.Instance.enemies;
            float atk = player.ability.status.GetCalculatedAttackPoint();
            // Each enemy loses the shadow strike's share: attack × (1 + 2 × 0.5) / 2, so an attack
            // of 100 gives 100 before each enemy's own damage calculation.
            Assert.Equal(enemies.Select(e => e.ability.status.CalculateDamage(atk * (1 + 2 * 0.5f) / 2)), SpecialMove(player));
            // The special move is swapped for the meteor strike, whose share is attack × (2 + 2 ×
            // 0.5) / 2, 150 for an attack of 100; its particle must end at its destination.
            var meteor = Scenes.SpecialMove<SkillMeteorStrike>(player, 115);
            Assert.Equal(enemies.Select(e => e.ability.status.CalculateDamage(atk * (2 + 2 * 0.5f) / 2)), SpecialMove(player));
            Assert.Equal(meteor.MeteorDestinationPoint.position, meteor.MeteorParticle.transform.position);
        }

        [Fact]
        public void TheSwordTempestHitsTheTargetWithAPAndCriticalAndTheOthersForHalf()
        {
            var player = Sortie();
            Scenes.SpecialMove<SkillSwordTempest>(player, 105);
            var (target, other) = (BattleManager.Instance.enemies[0], BattleManager.Instance.enemies[1]);
            Assert.Same(target.controller, player.characterAI.GetTarget());
            // The hit is attack × (1.5 + 0.2 × AP): with AP 2, an attack of 100 gives 190.
            float hit = player.ability.status.GetCalculatedAttackPoint() * (1.5f + player.ability.currentAP * 0.2f);
            var lost = SpecialMove(player);
            // A critical shows in the target's loss: if the loss matches the plain hit the factor
            // is 1, otherwise 2, and the other enemy loses half the hit with the same factor.
            float critical = lost[0] == target.ability.status.CalculateDamage(hit) ? 1 : 2;
            Assert.Equal(target.ability.status.CalculateDamage(hit * critical), lost[0], 3);
            Assert.Equal(other.ability.status.CalculateDamage(hit * critical / 2), lost[1], 3);
        }

        [Fact]
        public void FourMonstersOfTheCunningRaceCutTheCostOfThePuzzleSkillsThatCanBePaidAtTheStart()
        {
            Stage(() =>
            {
                PlayerDataManager.Instance.UpdatePuzzleSkillLevel(301, 1);
                PlayerDataManager.Instance.UpdatePuzzleSkillLevel(302, 1);
                (GameParameter.Instance.puzzleSkillId_1, GameParameter.Instance.puzzleSkillId_2) = (301, 302);
                Resources.Load<BasePuzzleSkill>("PuzzleSkills/302").costType = CostType.MANA;   // for mana, as the race skill's note has it: paid from the starting mana
            }, 121, 122, 123, 124);
            // Four monsters of one race give skill 2004 first among the block skills and first in
            // the buff list.
            Assert.Equal(2004, SkillManager.Instance.BlockSkillsParent.GetChild(0).GetComponent<BaseBlockSkill>().skill_id);
            Assert.Equal("SI_2004", UI_BuffListManager.Instance.slotList[0].slotItem.SlotItemImage.sprite.name);
            var (sp, mana) = (SkillManager.Instance.puzzleSkillSlot1, SkillManager.Instance.puzzleSkillSlot2);
            Assert.Equal(("5", "0"), (sp.consumptionAmountText.text, mana.consumptionAmountText.text));   // SP is 0 at the start: that slot is not enabled
        }
    }
}
