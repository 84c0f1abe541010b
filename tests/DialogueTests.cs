/*
 * Drives the story dialogue box, the tutorial screen's mini dialogue and the translated texts
 * through the UI, with clicks on named objects and timed waits through Do. Stories start from the
 * town's trigger field (Play), from DialoguePlayer.PlayStory, from the story trigger, or inside
 * stages loaded with ToStage. Touch advances a line by clicking the touch area and waiting. Checks
 * read the DialogueSystem instance through Box: name, text, background and the two portraits.
 * Several checks land in the middle of fades and pauses, so the waits are part of what each test
 * expects; changing them can change what is on screen at the time of the check.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DialogueTests : GameTest
    {
        /// <summary>
        /// A property, so each read gets the current instance; it can be null while a scene loads,
        /// which the loop in the first-stage story test allows for.
        /// </summary>
        static DialogueSystem Box => DialogueSystem.Instance;

        /// <summary>
        /// Clicks the dialogue's touch area, then waits the given number of seconds, 0.5 by
        /// default.
        /// </summary>
        static void Touch(float wait = 0.5f)
        {
            Do("click UI/dialogue/Canvas/Window/TouchArea");
            Do("wait " + wait);
        }

        /// <summary>
        /// Passing true gets the left portrait, false the right.
        /// </summary>
        static DialogueCharacterImage Portrait(bool left) => Box.imageManager.GetCharacter(left);

        /// <summary>Types the story's id in the town's dialogue trigger field and presses the trigger.</summary>
        static void Play(int id)
        {
            Do("set UI/DialogueTrigger/InputField " + id);
            Do("click UI/DialogueTrigger");
        }

        [Fact]
        public void TheTriggersStoryPlaysFullScreenBlockByBlockOnTouchWithItsPausesThenShowsTheTutorial()
        {
            LoadTown();
            Play(1);
            Do("wait 3");
            Assert.Equal("dialogue", UIController.Instance.Peek().PairKey);
            Assert.False(UIController.Instance.MainGameUI.activeSelf);
            // Before the first touch the box shows a black background and no text.
            Assert.Equal((Color.black, ""), (Box.background.color, Box.dialogueText.text));
            Do("wait 2");
            Touch();
            Assert.Equal("Deep underground lies the demon's dungeon.", Box.dialogueText.text);
            // The longer wait covers the background change to the dungeon image.
            Touch(3);
            Assert.Equal("Beelzevela", Box.nameText.text);
            Assert.Equal("This is our new dungeon.", Box.dialogueText.text);
            Assert.Equal(("DG_Dungeon", Color.white), (Box.background.sprite.name, Box.background.color));
            Assert.True(Portrait(true).GetComponent<Image>().enabled && Portrait(false).GetComponent<Image>().enabled);
            Assert.Equal(("Beelzevela", "Astaroth"), (Portrait(true).GetComponent<Image>().sprite.name, Portrait(false).GetComponent<Image>().sprite.name));
            // The speaker's portrait is moved to the last of the two children so it draws in
            // front, and the listener is tinted gray.
            Assert.Equal(Portrait(true).transform, Box.imageManager.transform.GetChild(1));
            Assert.Equal(Color.gray, Portrait(false).GetComponent<Image>().color);
            // Two touches on this line start a pause: background and text fade to near zero while
            // the text stays the same, then come back within two seconds.
            Touch(1);
            Touch(1);
            Assert.True(Box.background.color.a < 0.1f && Box.dialogueText.color.a < 0.1f);
            Assert.Equal("This is our new dungeon.", Box.dialogueText.text);
            Do("wait 2");
            Assert.True(Box.dialogueText.color.a > 0.9f);
            // Touches until Astaroth speaks, at most 8 times; his portrait then moves to the
            // front.
            for (int i = 0; i < 8 && Box.nameText.text != "Astaroth"; i++) Touch();
            Assert.Equal(Portrait(false).transform, Box.imageManager.transform.GetChild(1));
            // Touches until the dialogue leaves the top of the UI stack, at most 8 times. The
            // tutorial guide follows, and the main UI shows again.
            for (int i = 0; i < 8 && UIController.Instance.Peek().PairKey == "dialogue"; i++) Touch(1.5f);
            Assert.Equal("tutorial_guide", UIController.Instance.Peek().PairKey);
            Assert.True(GameObject.Find("UI/tutorial_guide/Canvas/Window/TouchAndAction").activeSelf);
            Assert.True(UIController.Instance.MainGameUI.activeSelf);
        }

        [Fact]
        public void SkipRunsTheStoryToItsEndWithoutTouches()
        {
            LoadTown();
            bool ended = false;
            DialoguePlayer.Instance.PlayStory(10, true, () => ended = true);
            Do("wait 1.5");
            Do("click UI/dialogue/Canvas/Window/SkipButton");
            Do("wait 4");
            Assert.True(ended);
            // After the skip, the skip button's color is white again.
            Assert.Equal(Color.white, Box.SkipButton.image.color);
        }

        [Fact]
        public void AMissingStoryCallsBackAtOnce()
        {
            LoadTown();
            bool ended = false;
            // An id with no story calls back before returning and pushes no UI.
            DialoguePlayer.Instance.PlayStory(999, true, () => ended = true);
            Assert.True(ended);
            Assert.Null(UIController.Instance.Peek());
        }

        [Fact]
        public void TextsComeByIdWithParametersAndLabelsTranslateThemselves()
        {
            LoadTown();
            var texts = TranslateTextDataManager.Instance;
            Assert.Equal("Got Gold!", texts.GetText("UI_TEXT_DROP_ITEM_LOOTED", "Gold"));
            // The id is trimmed before lookup, and an id missing from the table comes back as the
            // text itself.
            Assert.Equal("NO_SUCH_TEXT", texts.GetText(" NO_SUCH_TEXT ", new string[0]));
            Assert.Equal("NO_SUCH_TEXT", texts.GetNonParamText("NO_SUCH_TEXT"));
            var label = new GameObject("Label", typeof(RectTransform));
            label.AddComponent<Text>();
            // Both label kinds fill their text from textData once enabled, so a short wait is
            // enough before reading them.
            label.AddComponent<TranslateUIText>().textData = new TranslateTextData("UI_TITLE_SKILL_MANAGER", null);
            var tmp = new GameObject("TmpLabel", typeof(RectTransform));
            tmp.AddComponent<TextMeshProUGUI>();
            tmp.AddComponent<TranslateUITextMeshPro>().textData = new TranslateTextData("UI_TXT_CONTENT_WORK_FINISH_IMMEDIATELY", new[] { "30" });
            Do("wait 0.1");
            Assert.Equal("Skills", label.GetComponent<Text>().text);
            Assert.Equal("Finish now for 30 gems?", tmp.GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void AStoryOpensATownWindowOverItselfAndAnotherStartsTheChosenStageInStoryModeWhenClosed()
        {
            LoadTown();
            Play(21);
            // Story 21 opens the story_mode window over itself.
            for (int i = 0; i < 8 && UIController.Instance.Peek().PairKey == "dialogue"; i++) Touch();
            Assert.Equal("story_mode", UIController.Instance.Peek().PairKey);
            Do("wait 2");
            Do("click Town/WorldMap/Ep1/Area1");
            Do("wait 1");
            Do("click UI/stage_select/Canvas/Window/StageList/Content/UI_StageSelectItem");
            Do("wait 1");
            // Three Escape presses close the stage select and the windows under it; the story then
            // shows its next line.
            for (int i = 0; i < 3; i++)
            {
                Do("key Escape");
                Do("wait 1");
            }
            Assert.Equal(("dialogue", "Next, the catacombs."), (UIController.Instance.Peek().PairKey, Box.dialogueText.text));
            Touch(1.5f);
            Assert.Null(UIController.Instance.Peek());
            Play(2);
            // Touches through story 2 until the scene is no longer Dungeon, at most 12 times.
            for (int i = 0; i < 12 && Do("scene").Trim() == "Dungeon"; i++) Touch();
            Do("wait 2");
            Assert.Equal("GameScene", Do("scene").Trim());
            // The chosen stage is kept and started in story mode with wave info index 1.
            Assert.Equal((GameMode.STORY_MODE, 1, "STG_0101"), (GameParameter.Instance.selectedMode, GameParameter.Instance.waveInfoIndex, GameParameter.Instance.stageItemData.StageID));
        }

        [Fact]
        public void OnAFreshTownTheStoryThatStartsAStageStartsTheFirstStoryStage()
        {
            LoadTown();
            Play(2);
            for (int i = 0; i < 12 && Do("scene").Trim() == "Dungeon"; i++) Touch();
            Do("wait 2");
            // Waits up to ten seconds for the box to exist in the new scene and show Beelzevela's
            // line.
            for (int i = 0; i < 20 && (Box == null || Box.nameText.text != "Beelzevela"); i++) Do("wait 0.5");
            Do("wait 1.5");
            Assert.Equal(("GameScene", "Enemies in the forest."), (Do("scene").Trim(), Box.dialogueText.text));
        }

        [Fact]
        public void AQuestStagePlaysItsBeginStoryBeforeTheFirstTurnAndItsFinishStoryBeforeTheResult()
        {
            ToStage("STG_0101");
            for (int i = 0; i < 20 && Box.nameText.text != "Beelzevela"; i++) Do("wait 0.5");
            Do("wait 1.5");
            Assert.Equal("Enemies in the forest.", Box.dialogueText.text);
            Skip();
            for (int wave = 0; wave < 2; wave++)
            {
                for (int i = 0; i < 40 && PlayManager.Instance.currentState != GameState.PUZZLE; i++) Do("wait 0.5");
                // Enemies are removed before each move so the drag ends the wave.
                PlayManager.Instance.battleManager.KillAllEnemy(false);
                // Builds a path from the first empty cell, adding one empty, unvisited neighbour
                // at a time until it matches the queue of next blocks. First throws if a step
                // finds no such neighbour.
                var cells = BlockStageManager.Instance.GetAllBlockList().Where(c => c.IsEmptyBlock()).ToList();
                var path = new List<HexagonBlock> { cells[0] };
                while (path.Count < NextBlockManager.Instance.currentNumbers.Count)
                    path.Add(path.Last().neighbors.Select(x => x.block).First(c => c.IsEmptyBlock() && !path.Contains(c)));
                Drag(path);
                for (int i = 0; i < 20 && Box.nameText.text == ""; i++) Do("wait 0.5");
                Do("wait 1");
                // The first wave's end plays "There are more!" and the second wave's end plays the
                // finish story.
                Assert.Equal(wave == 0 ? "There are more!" : "We did it!", Box.dialogueText.text);
                if (wave == 0) Skip();
            }
            // While the finish story is shown, the result dialog is still closed; after the skip,
            // the quest is done and the result is on top.
            Assert.True(UIController.Instance.FindUI("game_result").IsClosed());
            Skip();
            Assert.True(GameDatabase<QuestItemData, QuestManager>.Instance.IsQuestCompleted(GameDatabase<QuestItemData, QuestManager>.Instance.GetQuestIdByStageId("STG_0101")));
            Assert.Equal("game_result", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void LevelTwoPlaysStory49OverTheLevelUpDialogHidingTheUiForItsFirstLineThenShowsOk()
        {
            LoadTown();
            // Searching with true also finds the dialog while it is inactive.
            var dlg = Object.FindObjectOfType<UI_LevelupDialog>(true).Setup(2);
            dlg.Show();
            Do("wait 1");
            Assert.Equal("Beelzevela", Box.nameText.text);
            // The menu bar is hidden only during the story's first line.
            Assert.False(UIController.Instance.MenuBar.activeInHierarchy);
            Touch(1);
            Touch(2);
            Assert.Equal("Let's try the new power.", Box.dialogueText.text);
            Assert.True(UIController.Instance.MenuBar.activeInHierarchy && dlg.GetComponent<UI_CanvasCameraPair>().PairCanvas.gameObject.activeSelf);
            // The OK button stays at zero scale until the story ends; the loop touches at most 8
            // times.
            for (int i = 0; i < 8 && dlg.OkButton.transform.localScale == Vector3.zero; i++) Touch(1);
            Do("wait 1.5");
            Assert.Equal(Vector3.one, dlg.OkButton.transform.localScale);
        }

        /// <summary>
        /// Clicks the GameScene dialogue's skip button and waits six seconds for the story to
        /// finish.
        /// </summary>
        static void Skip()
        {
            Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
            Do("wait 6");
        }

        /// <summary>
        /// Only episode 1 is searched, and First throws for an id outside it.
        /// </summary>
        static void ToStage(string id)
        {
            Commands.Start();
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageListByEpisodeID(1).First(st => st.StageID == id);
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            Do("load GameScene");
            Do("wait 0.5");
        }

        [Fact]
        public void TheTutorialsMiniDialogueTypesItsLinesOnTouchAndCallsBackAtTheEnd()
        {
            ToStage("STG_0102");
            var mini = TutorialScreen.Instance.GetMiniDialoguePlayer();
            bool ended = false;
            TutorialScreen.Instance.PlayMiniDialogue(2, () => ended = true);
            Do("wait 1");
            Assert.True(TutorialScreen.Instance.canvas.gameObject.activeSelf);
            Assert.Equal(("Beelzevela", "Drag blocks to merge them."), (mini.NameText.text, mini.dialogueText.text));
            // Each click on the box moves to the next line.
            Do("click TutorialScreen/Canvas/MiniDialogueBox");
            Do("wait 1");
            Assert.Equal("Same numbers merge.", mini.dialogueText.text);
            Assert.False(ended);
            Do("click TutorialScreen/Canvas/MiniDialogueBox");
            // The click after the last line calls back at once.
            Assert.True(ended);
        }

        [Fact]
        public void TheStoryTriggerTellsItsInspectorMadeStoryOnceAtItsProgress()
        {
            LoadTown();
            Do("click UI/StoryTrigger");
            Do("wait 1.5");
            Assert.Equal(("Beelzevela", "The portal is ready."), (Box.nameText.text, Box.dialogueText.text));
            for (int i = 0; i < 8 && Box.nameText.text != "Astaroth"; i++) Touch();
            Do("wait 1");
            Assert.Equal("I'll lead the way.", Box.dialogueText.text);
            Touch(1);
            Assert.Null(UIController.Instance.Peek());
            // Finishing the trigger's story moves the story mode progress index to 2.
            Assert.Equal(2, TempDialogueController.Instance.StoryModeProgressIndex);
            // A second click at the new progress plays nothing.
            Do("click UI/StoryTrigger");
            Do("wait 1.5");
            Assert.Null(UIController.Instance.Peek());
        }

        [Fact]
        public void AStoryStartedWhileTheLastOneClosesStaysOnTop()
        {
            LoadTown();
            Do("click UI/StoryTrigger");
            Do("wait 1.5");
            for (int i = 0; i < 8 && Box.nameText.text != "Astaroth"; i++) Touch();
            Do("wait 1");
            // Play(1) comes only 0.1 seconds after the closing touch, while the last story is
            // still closing.
            Touch(0.1f);
            Play(1);
            Do("wait 0.5");
            Assert.Equal("dialogue", UIController.Instance.Peek().PairKey);
            Assert.False(UIController.Instance.MainGameUI.activeSelf);
        }

        [Fact]
        public void WithSkipLastTheMiniDialogueEndsByItselfAndAMissingIdCallsBackAtOnce()
        {
            ToStage("STG_0102");
            int ended = 0;
            // An id with no dialogue calls back before returning.
            TutorialScreen.Instance.PlayMiniDialogue(999, () => ended++);
            Assert.Equal(1, ended);
            // With both settings on, one click after the first line ends story 49, calls back once
            // and closes the tutorial canvas.
            TutorialScreen.Instance.SetMiniDialogueSkipLast();
            TutorialScreen.Instance.SetCloseByDialogueEnd();
            TutorialScreen.Instance.PlayMiniDialogue(49, () => ended++);
            Do("wait 1.5");
            Do("click TutorialScreen/Canvas/MiniDialogueBox");
            Do("wait 1.5");
            Assert.Equal(2, ended);
            Assert.False(TutorialScreen.Instance.canvas.gameObject.activeSelf);
        }
    }
}
