/*
 * Drives the GameScene the way a player would, through command lines run by Do, drags over board
 * cells and clicks on HUD, pause, result and console buttons, then checks the singleton managers
 * and UI afterwards. Each test starts from the title with Commands.Start. It reaches a stage
 * either directly, by setting GameParameter and loading through the loading scene (ToStage), or
 * through the town's sortie window (ToSortie). Every wait is a loop bounded by a count of short
 * waits, so a state that never arrives ends the loop and the assertions that follow report it.
 * PlayToTheEnd keeps playing moves and records both the state transitions and the HUD texts it
 * passes through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HEXA;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test inherits GameTest's fresh world, its own saved-data folder and its seeded Random.
    /// </summary>
    public class GameSceneTests : GameTest
    {
        /// <summary>From the title, a story stage is set and the GameScene loaded through the loading scene, as the sortie does.</summary>
        static void ToStage(string stageId, GameState until = GameState.PUZZLE)
        {
            Commands.Start();
            // One second lets the title's objects start before GameParameter and the stage data
            // are used.
            Do("wait 1");
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            // The mode and the stage data must be in place before the load, since the stage played
            // is read from GameParameter.
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject(stageId).ToStageItemData();
            LoadingSceneManager.LoadScene("GameScene");
            // Polls for at most 40 half-second waits, 20 seconds in all. The ?. makes the
            // comparison null while the loading scene runs without a PlayManager, and null never
            // equals until, so the loop keeps waiting.
            for (int i = 0; i < 40 && PlayManager.Instance?.currentState != until; i++) Do("wait 0.5");
        }

        /// <summary>The player's move: the next blocks dragged over a chain of empty neighbouring cells.</summary>
        static void Move(HexagonBlock from = null, params HexagonBlock[] skip)
        {
            // A move covers exactly as many cells as there are blocks queued in the next-block
            // list, so the chain is built up to n cells.
            int n = NextBlockManager.Instance.currentNumbers.Count;
            // When from is given, only that cell is tried as the start; otherwise each empty cell
            // on the board is tried in turn until one yields a long enough chain.
            foreach (var start in from != null ? new List<HexagonBlock> { from } : BlockStageManager.Instance.GetAllEmptyBlock())
            {
                var cells = new List<HexagonBlock> { start };
                // The chain grows greedily. From the last cell it takes the first neighbour that
                // exists, is empty, is not already in the chain and is not in skip, and it stops
                // at n cells or when no neighbour qualifies. There is no backtracking, so a start
                // whose first path dead-ends is dropped.
                for (HexagonBlock next; cells.Count < n && (next = cells.Last().neighbors.Select(x => x.block).FirstOrDefault(b => b != null && b.IsEmptyBlock() && !cells.Contains(b) && !skip.Contains(b))) != null;)
                    cells.Add(next);
                // A chain shorter than n cannot take the whole queue, so the next start is tried.
                // If no start works, Move returns without dragging.
                if (cells.Count < n) continue;
                Drag(cells);
                // Returning after the first drag keeps it to one move per call.
                return;
            }
        }

        /// <summary>Plays moves until the match ends (skipping stories; with kill, the enemies fall before each move); gives the
        /// states the loop went through, and what the HUD showed on the way.</summary>
        static List<GameState> PlayToTheEnd(HashSet<string> hud = null, bool kill = false)
        {
            // A state is added only when it differs from the last one recorded, so PUZZLE, PUZZLE,
            // BATTLE, PUZZLE is recorded as [PUZZLE, BATTLE, PUZZLE].
            var seen = new List<GameState>();
            var gui = GameUIManager.Instance;
            // At most 600 steps of 0.2 seconds, 120 seconds of play. The loop stops once
            // currentState compares at or above GameState.END.
            for (int i = 0; i < 600 && PlayManager.Instance.currentState < GameState.END; i++)
            {
                Do("wait 0.2");
                var pm = PlayManager.Instance;
                if (seen.LastOrDefault() != pm.currentState) seen.Add(pm.currentState);
                // Each HUD reading goes into a set, so only the distinct values remain. The damage
                // and progress values carry a prefix so that an empty damage text ("damage ") can
                // be told apart from one that shows a number.
                hud?.UnionWith(new[] { gui.BattleWaveNumberText.text, gui.Text_ComboCount.text, "damage " + gui.DamageText.text, "progress " + gui.PuzzleProgressPanelRoot.activeSelf });
                // A story dialogue would block play, so its skip button is pressed whenever the
                // dialogue is on top of the UI stack.
                if (UIController.Instance.Peek()?.PairKey == "dialogue") Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
                // A move is made only while the puzzle is waiting for input; in every other state
                // the loop just waits.
                if (pm.currentState != GameState.PUZZLE || pm.puzzleManager.State != PuzzleState.WAITING) continue;
                // With kill, each enemy takes absolute damage equal to its current HP before the
                // move, so the waves fall without the puzzle having to win them.
                if (kill) foreach (var e in pm.battleManager.enemies) e.ability.AbsoluteDamage(e.ability.CurrentHP);
                Move();
            }
            return seen;
        }

        /// <summary>Runs until the result's next-stage button shows, skipping the finish story.</summary>
        static void ToResult()
        {
            // At most 40 half-second waits, 20 seconds, for the result's next-stage button to
            // become active in the hierarchy.
            for (int i = 0; i < 40 && !UI_GameResultDialog.Instance.NextStageButton.gameObject.activeInHierarchy; i++)
            {
                if (UIController.Instance.Peek()?.PairKey == "dialogue") Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
                Do("wait 0.5");
            }
        }

        static string Scene() => SceneManager.GetActiveScene().name;

        [Fact]
        public void StagePlayedToItsWaveClearShowsItOnTheHudSavesRewardsAndItsRetryReplaysIt()
        {
            ToStage("STG_0102");
            var hud = new HashSet<string>();
            var seen = PlayToTheEnd(hud);
            // ToStage waited until PUZZLE, so PUZZLE is the first state recorded.
            Assert.Equal(GameState.PUZZLE, seen[0]);
            Assert.Contains(GameState.BATTLE, seen);
            Assert.Contains(GameState.TURN_START, seen);
            // More than one PUZZLE entry in the run-length list means play came back to the puzzle
            // after another state, so the match lasted more than one turn.
            Assert.True(seen.Count(s => s == GameState.PUZZLE) > 1);
            Assert.Equal(GameEndCondition.WIN, PlayManager.Instance.gameEndState);
            // the HUD: the wave banner, the summons' total damage, the battle's progress panel, the clear text
            Assert.Superset(new HashSet<string> { "BATTLE 1", "BATTLE 2", "progress True", "progress False" }, hud);
            // At least one damage reading had text after its prefix, so the summons' damage
            // reached the HUD.
            Assert.Contains(hud, h => h.StartsWith("damage ") && h != "damage ");
            // The stage-clear text is checked only after twelve seconds of waiting.
            Do("wait 12");
            Assert.True(GameUIManager.Instance.StageClearText.gameObject.activeSelf);
            // a dark star for each requirement (9999, 5, 3 turns) met; the first-clear pack's gold into the wallet, its item into the inventory
            int turns = PlayManager.Instance.turnCount;
            // Counts the thresholds that the turn count meets. For example, 4 turns meets 9999 and
            // 5 but not 3, which gives 2 dark stars.
            Assert.Equal(new[] { 9999, 5, 3 }.Count(t => turns <= t), PlayDataController.Instance.DarkStarCount);
            // the result lights the earned stars only; the first star's requirement is the clear, the clear text shows
            var dialog = UI_GameResultDialog.Instance;
            var tt = TranslateTextDataManager.Instance;
            // Star i must show both of its first two children exactly when i is below the
            // dark-star count. With 2 stars this gives [true, true, false].
            Assert.Equal(Enumerable.Range(0, 3).Select(i => i < PlayDataController.Instance.DarkStarCount), dialog.stars.Select(s => s.transform.GetChild(0).gameObject.activeSelf && s.transform.GetChild(1).gameObject.activeSelf));
            Assert.Equal(tt.GetNonParamText("UI_TXT_DARK_STAR_CLEAR"), dialog.starRequirements[0].TargetUIText.text);
            // The text and its alpha are compared as one tuple, so the clear text must match and
            // also be fully opaque.
            Assert.Equal((tt.GetNonParamText("UI_TXT_STAGE_CLEAR"), 1f), (dialog.StageClearUIText.text, dialog.StageClearUIText.color.a));
            Assert.True(PlayDataController.Instance.GoldWallet > 150); // the pack's 150 and the enemies' gold
            // The wallet's result must already be written into the saved GOLD asset once the
            // result shows.
            Assert.Equal(PlayDataController.Instance.GetGoldWalletResult(), DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal(1, ItemInventory.Instance.FindItemData("IT_X001").Count);
            Assert.True(PlayerDataManager.Instance.GetStageClearData("STG_0102").IsCleared);
            Assert.Equal("game_result", UIController.Instance.Peek().PairKey);
            Assert.Contains("RewardItem(Clone) [UI_ItemInfoItem]", Do("tree UIController/GameResult/Canvas/Panel/RewardItemListRoot"));
            Assert.False(UI_GameResultDialog.Instance.NextStageButton.interactable); // the last stage of its part
            // Retry goes through the loading scene first, so right after the click the active
            // scene is LoadingScene.
            Do("click UIController/GameResult/Canvas/Panel/RetryButton");
            Assert.Equal("LoadingScene", Scene());
            Do("wait 4");
            // After the reload the same stage ID is still set and the new match sits at
            // TURN_START.
            Assert.Equal(("GameScene", "STG_0102", GameState.TURN_START), (Scene(), GameParameter.Instance.stageItemData.StageID, PlayManager.Instance.currentState));
        }

        [Fact]
        public void PlayersDeathEndsInGameOverWhoseButtonLeadsBackToTown()
        {
            ToStage("STG_0102");
            var player = PlayManager.Instance.battleManager.player;
            // Damage equal to the player's maximum HP kills the player before any move, so
            // PlayToTheEnd only has to run until the failure ends the match.
            player.ability.AbsoluteDamage(player.ability.maxHP);
            PlayToTheEnd();
            Assert.Equal(GameEndCondition.FAIL, PlayManager.Instance.gameEndState);
            Do("wait 4");
            Assert.Equal("dialog_gameover", UIController.Instance.Peek().PairKey);
            Assert.Equal((TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_GAME_OVER"), 1f), (UI_GameOver.Instance.LoseText.text, UI_GameOver.Instance.LoseText.color.a));
            // A failed match must not mark the stage as cleared.
            Assert.False(PlayerDataManager.Instance.GetStageClearData("STG_0102").IsCleared);
            Do("click UIController/GameOver/Canvas/Panel/ToDungeonButton");
            Do("wait 6");
            // The game-over button leaves the GameScene for the Dungeon town scene, which takes a
            // six-second wait.
            Assert.Equal("Dungeon", Scene());
        }

        [Fact]
        public void TheFirstStageOpensWithItsTitleCardAndStoryAndItsNextStageButtonLoadsTheSecond()
        {
            // This waits only for TURN_START, since the title card and the opening story are shown
            // while the match is still at TURN_START.
            ToStage("STG_0101", GameState.TURN_START);
            // Polls at most 20 steps of 0.2 seconds for the title panel to reach the top of the UI
            // stack.
            for (int i = 0; i < 20 && UIController.Instance.Peek()?.PairKey != "game_title"; i++) Do("wait 0.2");
            Do("wait 1");
            Assert.Equal(QuestManager.Instance.GetQuestItemByStage("STG_0101").GetTitleText(), UI_GameTitlePanel.Instance.TitleText.text);
            Do("click UIController/GameTitle/Canvas/Panel");
            Do("wait 1.5");
            Assert.Equal("dialogue", UIController.Instance.Peek()?.PairKey); // the quest's opening story
            Assert.Equal(GameState.TURN_START, PlayManager.Instance.currentState);
            // kill: true makes each wave fall before every move, so the first stage ends in a win.
            PlayToTheEnd(kill: true);
            Assert.Equal(GameEndCondition.WIN, PlayManager.Instance.gameEndState);
            ToResult();
            // Winning STG_0101 completes quest Q_1_1.
            Assert.True(QuestManager.Instance.IsQuestCompleted("Q_1_1"));
            Do("click UIController/GameResult/Canvas/Panel/NextStageButton");
            Do("wait 6");
            // The next-stage button loads the following stage, STG_0102, into a new GameScene.
            Assert.Equal(("GameScene", "STG_0102"), (Scene(), GameParameter.Instance.stageItemData.StageID));
        }

        [Fact]
        public void TheConsolesGameWinOnTheFirstStageEndsTheMatchWithItsClearAndOneResultAndNoGameOver()
        {
            ToStage("STG_0101", GameState.TURN_START);
            // Clears the title card and the opening story as they appear, for at most 40
            // half-second waits, until the puzzle starts.
            for (int i = 0; i < 40 && PlayManager.Instance.currentState != GameState.PUZZLE; i++)
            {
                if (UIController.Instance.Peek()?.PairKey == "game_title") Do("click UIController/GameTitle/Canvas/Panel");
                if (UIController.Instance.Peek()?.PairKey == "dialogue") Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
                Do("wait 0.5");
            }
            Do("click GameUI/DeveloperConsole/OpenButton");
            // The console's GameWin ends the match as a win without any moves.
            Do("click GameUI/DeveloperConsole/Panel/GameWin");
            ToResult();
            Assert.Equal("game_result", UIController.Instance.Peek()?.PairKey);
            // Contains searches the whole UI stack, not just its top, so no game-over dialog may
            // be open anywhere beneath the result.
            Assert.False(UIController.Instance.Contains("dialog_gameover"));
            Assert.True(PlayerDataManager.Instance.GetStageClearData("STG_0101").IsCleared);
        }

        [Fact]
        public void EscapeInTheMatchOpensThePausePanelWhoseButtonsRestartTheStageOrLeaveForTown()
        {
            ToStage("STG_0102");
            // Escape during the match puts the pause panel on top of the UI stack.
            Do("key Escape");
            Assert.Equal("pause_panel", UIController.Instance.Peek().PairKey);
            Do("click UIController/PausePanel/Canvas/Panel/RetryButton");
            Do("wait 4");
            // The pause panel's retry reloads the GameScene; four seconds later the new match is
            // at TURN_START.
            Assert.Equal(("GameScene", GameState.TURN_START), (Scene(), PlayManager.Instance.currentState));
            // Escape is pressed again in the reloaded scene, so the pause panel must also open
            // after a retry.
            Do("key Escape");
            Do("click UIController/PausePanel/Canvas/Panel/ToDungeonButton");
            Do("wait 6");
            Assert.Equal("Dungeon", Scene());
        }

        [Fact]
        public void ADroppedItemFadesAwayIntoTheLootedItemPanel()
        {
            ToStage("STG_0102");
            var item = ItemDatabase.Instance.GetObject("IT_M101");
            PlayManager.Instance.DropItem(item, new Vector3(5, 0, 0)); // as a killed enemy's drop check gives it
            Do("wait 1");
            // Single demands exactly one active DropItem among all the DropItem objects in the
            // scene.
            var drop = UnityEngine.Object.FindObjectsOfType<DropItem>().Single(d => d.gameObject.activeInHierarchy);
            // One second after the drop, the item is still at the x given to DropItem and its
            // sprite is fully opaque.
            Assert.Equal((5f, 1f), (drop.transform.position.x, drop.itemSprite.color.a));
            Do("wait 3.5");
            var gui = GameUIManager.Instance;
            // After a further 3.5 seconds the drop object has turned itself off and the
            // looted-item panel is shown.
            Assert.False(drop.gameObject.activeSelf);
            Assert.True(gui.LootedItemInfoPanel.activeSelf);
            // The panel text is the looted-item template filled with the item's translated name.
            Assert.Equal(TranslateTextDataManager.Instance.GetText("UI_TEXT_DROP_ITEM_LOOTED", TranslateTextDataManager.Instance.GetNonParamText(item.NameTextId)), gui.LootedItemPanelText.text);
            Do("wait 3.5");
            // Another 3.5 seconds hides the panel again.
            Assert.False(gui.LootedItemInfoPanel.activeSelf);
        }

        [Fact]
        public void TheCameraFollowsEachModesTargetsZoomsAndCallsBackAndTheMoverTogglesItsTwoPoints()
        {
            ToStage("STG_0102");
            var cc = CameraController.Instance;
            var pro = cc.GameViewCamera;
            var cam = pro.GetComponent<Camera>();
            var player = PlayManager.Instance.battleManager.player.transform;
            // WaitMode first gives a baseline, and the orthographic size at that point is the
            // reference for the zoom checks.
            Do("click GameUI/GameUIManager/CameraControlTest/WaitMode");
            Do("wait 1");
            float size = cam.orthographicSize;
            Do("click GameUI/GameUIManager/CameraControlTest/AttackReady");
            Do("wait 1");
            // AttackReady targets the player followed by each enemy in the controller's list, in
            // that order.
            Assert.Equal(new[] { player }.Concat(cc.EnemyCharacterList), pro.CameraTargets.Select(t => t.TargetTransform));
            // Attack-ready zooms in by 0.5, compared to three decimal places.
            Assert.Equal(size - 0.5f, cam.orthographicSize, 3);
            Do("click GameUI/GameUIManager/CameraControlTest/MovingMode");
            // No wait comes before this check, so the target list must change in the same step as
            // the click.
            Assert.Equal(new[] { player }, pro.CameraTargets.Select(t => t.TargetTransform));
            Do("click GameUI/GameUIManager/CameraControlTest/WaitMode");
            // In wait mode the only target is the controller's own transform.
            Assert.Equal(new[] { cc.transform }, pro.CameraTargets.Select(t => t.TargetTransform));
            bool called = false;
            // CameraModeChange takes a callback, and the flag shows that it ran within one second.
            cc.CameraModeChange(CameraControlMode.MODE_LOOK_PLAYER, () => called = true);
            Do("wait 1");
            Assert.True(called);
            // Looking at the player zooms in by 1 from the wait-mode size.
            Assert.Equal(size - 1f, cam.orthographicSize, 3);

            var mover = UnityEngine.Object.FindObjectOfType<CameraMover>();
            Do("click GameUI/GameUIManager/CameraControlTest/CameraMoveButton");
            // The first press of the move button puts the mover at its lower point and the second
            // puts it at its upper point, so the button toggles between the two.
            Assert.Equal(mover.Lower.position, mover.transform.position);
            Do("click GameUI/GameUIManager/CameraControlTest/CameraMoveButton");
            Assert.Equal(mover.Upper.position, mover.transform.position);
        }

        /// <summary>From the title to the town, where the stage list opens the sortie window for a stage.</summary>
        static UI_BattlePrepare ToSortie(string stageId)
        {
            Commands.Start();
            Do("wait 1");
            // Loads the town scene directly and gives it two seconds, without walking through the
            // title.
            Do("load Dungeon");
            Do("wait 2");
            var prep = UI_BattlePrepare.Instance;
            // The sortie window gets the stage's item data and is then shown, as the stage list
            // would do.
            prep.SetStageData(StageDataManager.Instance.GetObject(stageId).ToStageItemData());
            prep.Show();
            Do("wait 1");
            return prep;
        }

        [Fact]
        public void SortieSpendsTheStagesArcanaEnergyAndLoadsTheGameScene()
        {
            var prep = ToSortie("STG_0102");
            prep.gameStartButton.onClick.Invoke();
            // The energy is spent at once on the click, before any wait. Going from the starting
            // 50 to 45 means STG_0102 costs 5.
            Assert.Equal(45, DataController.Instance.assets[AssetType.ARCANA_ENERGY]);
            // Eight seconds cover the loading scene and the GameScene load.
            Do("wait 8");
            Assert.Equal("GameScene", Scene());
        }

        [Fact]
        public void TheMenusSortieOpensTheModeSelectWhoseStoryButtonSetsTheModeAndOpensTheStoryMap()
        {
            Commands.Start();
            Do("wait 1");
            Do("load Dungeon");
            Do("wait 2");
            Do("click UI/main/Canvas/Window/MenuBar/Sortie");
            Do("wait 2");
            Assert.Equal("mode_select", UIController.Instance.Peek().PairKey);
            Do("click UI/main/Canvas/Window/MenuBar/Sortie"); // already there: nothing
            Do("wait 2");
            // The second Sortie click must not stack another window, so only one UI stays active.
            Assert.Equal(1, UIController.Instance.GetActiveUICount());
            // A different mode is set first, so the next check shows that it was the story button
            // that set STORY_MODE.
            GameParameter.Instance.selectedMode = GameMode.BOSS_MODE;
            Do("click UI/mode_select/Canvas/Window/StoryButton");
            Assert.NotEqual(Vector3.one, UnityEngine.Object.FindObjectOfType<UI_ButtonAnimation>(true).transform.localScale); // the button's punch
            Do("wait 0.5");
            // Half a second after the click, the mode is STORY_MODE and the story map is on top of
            // the UI stack.
            Assert.Equal(GameMode.STORY_MODE, GameParameter.Instance.selectedMode);
            Assert.Equal("story_mode", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void SortieWithoutEnoughArcanaEnergyShowsTheToastAndStays()
        {
            var prep = ToSortie("STG_0102");
            // Consuming 48 of the 50 leaves 2, which is below the stage's cost of 5.
            DataController.Instance.assets.Consume(AssetType.ARCANA_ENERGY, 48);
            prep.gameStartButton.onClick.Invoke();
            Do("wait 1");
            // The failed sortie spends nothing, so the energy is still 2.
            Assert.Equal(2, DataController.Instance.assets[AssetType.ARCANA_ENERGY]);
            Assert.Contains(ToastPopupManager.Instance.Popups, p => p.content.text == TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_NOT_ENOUGH_ARCANA_ENERGY"));
            Do("wait 2");
            // Two more seconds pass and the town is still the active scene, so no load started.
            Assert.Equal("Dungeon", Scene());
        }

        [Fact]
        public void AChainOfTwoMergesShowsItsComboCountOnTheHudThenItsPraise()
        {
            ToStage("STG_0102");
            // Peek reads the level of the block at the head of the next-block queue without
            // removing it.
            var level = NextBlockManager.Instance.currentNumbers.Peek();
            // The centre is the cell at coordinates zero; the move starts there.
            var center = BlockStageManager.Instance.GetAllBlockList().First(b => b.coordnates == Vector3.zero);
            var around = center.neighbors.Select(x => x.block).ToList();
            // One pair of the centre's neighbours gets the queue's level and another pair gets
            // that level plus one, so that the placed blocks can merge twice in a row.
            around[0].SetBlockLevel(level); around[1].SetBlockLevel(level);
            around[3].SetBlockLevel(level + 1); around[4].SetBlockLevel(level + 1);
            // The chain starts at the centre and leaves around[2] out of the drag.
            Move(center, around[2]);
            var text = GameUIManager.Instance.Text_ComboCount;
            // Polls for at most 20 steps of 0.1 seconds for the two-combo text.
            for (int i = 0; i < 20 && text.text != "2COMBO!"; i++) Do("wait 0.1");
            Assert.Equal("2COMBO!", text.text);
            // The combo text is fully opaque while it shows.
            Assert.Equal(1f, text.color.a);
            Do("wait 2");
            // After two seconds the combo text turns into the praise line, which carries the
            // bonus-damage rate for combo index 1.
            Assert.Equal("GOOD!\n<size=5>" + BattleManager.Instance.GetComboBonusDamageRate(1) + "% Bonus Damage</size>", text.text);
        }
    }
}
