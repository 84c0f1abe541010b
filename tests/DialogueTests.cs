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
        static DialogueSystem Box => DialogueSystem.Instance;

        static void Touch(float wait = 0.5f)
        {
            Do("click UI/dialogue/Canvas/Window/TouchArea");
            Do("wait " + wait);
        }

        static DialogueCharacterImage Portrait(bool left) => Box.imageManager.GetCharacter(left);

        [Fact]
        public void StoryPlaysFullScreenBlockByBlockOnTouchAndCallsBackWhenClosed()
        {
            LoadTown();
            bool ended = false;
            DialoguePlayer.Instance.PlayStory(1, true, () => ended = true);
            Do("wait 2");
            Assert.Equal("dialogue", UIController.Instance.Peek().PairKey);
            Assert.False(UIController.Instance.MainGameUI.activeSelf);
            Assert.Equal(Color.black, Box.background.color);
            Touch();
            Assert.Equal("Deep underground lies the demon's dungeon.", Box.dialogueText.text);
            Touch(3);
            Assert.Equal("Beelzevela", Box.nameText.text);
            Assert.Equal("This is our new dungeon.", Box.dialogueText.text);
            Assert.Equal(("DG_Dungeon", Color.white), (Box.background.sprite.name, Box.background.color));
            Assert.True(Portrait(true).GetComponent<Image>().enabled && Portrait(false).GetComponent<Image>().enabled);
            Assert.Equal(("Beelzevela", "Astaroth"), (Portrait(true).GetComponent<Image>().sprite.name, Portrait(false).GetComponent<Image>().sprite.name));
            Assert.Equal(Portrait(true).transform, Box.imageManager.transform.GetChild(1));
            Assert.Equal(Color.gray, Portrait(false).GetComponent<Image>().color);
            for (int i = 0; i < 8 && Box.nameText.text != "Astaroth"; i++) Touch();
            Assert.Equal(Portrait(false).transform, Box.imageManager.transform.GetChild(1));
            for (int i = 0; i < 8 && !ended; i++) Touch(1.5f);
            Assert.True(ended);
            Assert.Null(UIController.Instance.Peek());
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
            Assert.Equal(Color.white, Box.SkipButton.image.color);
        }

        [Fact]
        public void AMissingStoryCallsBackAtOnce()
        {
            LoadTown();
            bool ended = false;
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
            Assert.Equal("NO_SUCH_TEXT", texts.GetText(" NO_SUCH_TEXT ", new string[0]));
            Assert.Equal("NO_SUCH_TEXT", texts.GetNonParamText("NO_SUCH_TEXT"));
            var label = new GameObject("Label", typeof(RectTransform));
            label.AddComponent<Text>();
            label.AddComponent<TranslateUIText>().textData = new TranslateTextData("UI_TITLE_SKILL_MANAGER", null);
            var tmp = new GameObject("TmpLabel", typeof(RectTransform));
            tmp.AddComponent<TextMeshProUGUI>();
            tmp.AddComponent<TranslateUITextMeshPro>().textData = new TranslateTextData("UI_TXT_CONTENT_WORK_FINISH_IMMEDIATELY", new[] { "30" });
            Do("wait 0.1");
            Assert.Equal("Skills", label.GetComponent<Text>().text);
            Assert.Equal("Finish now for 30 gems?", tmp.GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void ScriptCommandsActOnTheDialogueTheUiAndTheCharacters()
        {
            LoadTown();
            DialoguePlayer.Instance.PlayStory(2, false, () => { }, false);
            Do("wait 1");
            var run = Box.scriptInterpreter;
            bool done = false;
            run.Analyze("([hide_dialogue]);([set_character_count])1;");
            run.RunInterpretedCommand(() => done = true);
            Do("wait 1");
            Assert.True(Portrait(true).GetComponent<Image>().enabled);
            Assert.False(Portrait(false).GetComponent<Image>().enabled);
            Assert.True(Box.dialogueText.color.a < 0.1f);
            Assert.False(done);
            Do("wait 2.5");
            Assert.True(done);
            run.Analyze("([show_tutorial])0;([show_ui_dialog])forge;([show_dialogue]);");
            run.RunInterpretedCommand(() => { });
            Do("wait 0.5");
            Assert.True(Box.dialogueText.color.a > 0.9f);
            Assert.Equal("forge", UIController.Instance.Peek().PairKey);
            Assert.True(UIController.Instance.FindUI("tutorial_guide").IsClosed());
            Box.CloseDialogue(true);
            Assert.Equal("tutorial_guide", UIController.Instance.Peek().PairKey);
            run.Analyze("([gamestart_storymode])3;");
            run.RunInterpretedCommand(() => { });
            Box.CloseDialogue(false);
            Do("wait 0.5");
            Assert.Equal((GameMode.STORY_MODE, 3), (GameParameter.Instance.selectedMode, GameParameter.Instance.waveInfoIndex));
        }

        [Fact]
        public void AQuestStagePlaysItsBeginStoryBeforeTheFirstTurnAndItsFinishStoryBeforeTheResult()
        {
            ToStage("ST_1_1");
            for (int i = 0; i < 20 && Box.nameText.text != "Beelzevela"; i++) Do("wait 0.5");
            Do("wait 1.5");
            Assert.Equal("Enemies in the forest.", Box.dialogueText.text);
            Skip();
            for (int wave = 0; wave < 2; wave++)
            {
                for (int i = 0; i < 40 && PlayManager.Instance.currentState != GameState.PUZZLE; i++) Do("wait 0.5");
                PlayManager.Instance.battleManager.KillAllEnemy(false);
                var cells = BlockStageManager.Instance.GetAllBlockList().Where(c => c.IsEmptyBlock()).ToList();
                var path = new List<HexagonBlock> { cells[0] };
                while (path.Count < NextBlockManager.Instance.currentNumbers.Count)
                    path.Add(path.Last().neighbors.Select(x => x.block).First(c => c.IsEmptyBlock() && !path.Contains(c)));
                Drag(path);
                for (int i = 0; i < 20 && Box.nameText.text == ""; i++) Do("wait 0.5");
                Do("wait 1");
                Assert.Equal(wave == 0 ? "There are more!" : "We did it!", Box.dialogueText.text);
                if (wave == 0) Skip();
            }
            Assert.True(UIController.Instance.FindUI("game_result").IsClosed());
            Skip();
            Assert.True(GameDatabase<QuestItemData, QuestManager>.Instance.IsQuestCompleted(GameDatabase<QuestItemData, QuestManager>.Instance.GetQuestIdByStageId("ST_1_1")));
            Assert.Equal("game_result", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void LevelTwoPlaysStory49OverTheLevelUpDialogThenShowsOk()
        {
            LoadTown();
            var dlg = Object.FindObjectOfType<UI_LevelupDialog>(true).Setup(2);
            dlg.Show();
            Do("wait 1");
            Assert.Equal("Beelzevela", Box.nameText.text);
            for (int i = 0; i < 8 && dlg.OkButton.transform.localScale == Vector3.zero; i++) Touch(1);
            Do("wait 1.5");
            Assert.Equal(Vector3.one, dlg.OkButton.transform.localScale);
        }

        static void Skip()
        {
            Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
            Do("wait 6");
        }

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
            ToStage("ST_1_2");
            var mini = TutorialScreen.Instance.GetMiniDialoguePlayer();
            bool ended = false;
            TutorialScreen.Instance.PlayMiniDialogue(2, () => ended = true);
            Do("wait 1");
            Assert.True(TutorialScreen.Instance.canvas.gameObject.activeSelf);
            Assert.Equal(("Beelzevela", "Drag blocks to merge them."), (mini.NameText.text, mini.dialogueText.text));
            Do("click TutorialScreen/Canvas/MiniDialogueBox");
            Do("wait 1");
            Assert.Equal("Same numbers merge.", mini.dialogueText.text);
            Assert.False(ended);
            Do("click TutorialScreen/Canvas/MiniDialogueBox");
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
            Assert.Equal(2, TempDialogueController.Instance.StoryModeProgressIndex);
            Do("click UI/StoryTrigger");
            Do("wait 1.5");
            Assert.Null(UIController.Instance.Peek());
        }

        [Fact]
        public void TheDebugTriggerPlaysTheStoryTypedInItsField()
        {
            LoadTown();
            Do("set UI/DialogueTrigger/InputField 2");
            Do("click UI/DialogueTrigger");
            Do("wait 3");
            Assert.Equal("Drag blocks to merge them.", Box.dialogueText.text);
        }

        [Fact]
        public void WithSkipLastTheMiniDialogueEndsByItselfAndAMissingIdCallsBackAtOnce()
        {
            ToStage("ST_1_2");
            int ended = 0;
            TutorialScreen.Instance.PlayMiniDialogue(999, () => ended++);
            Assert.Equal(1, ended);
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
