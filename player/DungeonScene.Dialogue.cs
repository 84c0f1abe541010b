// The dialogue as a scene holds it: the "dialogue" pair's box (background, portraits left and right, name box, text,
// state icon, skip button, a touch area for DialoguePlayer), its script interpreter, the lobby's story-progress keeper
// (TempDialogueController, read by the gamestart_storymode command).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>Sets the dialogue pair's fields as the scene sets them (the pair holds DialogueSystem and DialoguePlayer).</summary>
        static void BuildDialogue(UI_CanvasCameraPair pair, DialogueSystem ds, Transform window, bool lobby = true)
        {
            UnityEngine.Object.DestroyImmediate(pair.GetComponent<UI_WindowTweener>());
            ds.pair = pair;
            ds.BlurCamera = Build.Add<Camera>("BlurCamera", pair, null, ui: false);
            ds.scriptInterpreter = pair.gameObject.With<DialogueScriptInterpreter>();
            ds.background = Build.Add<Image>("Background", window);
            ds.imageManager = Build.Add<DialogueCharacterImageManager>("Characters", window);
            ds.imageManager.characterImages = new[] { "Left", "Right" }.Select(n => Build.Add<Image>(n, ds.imageManager).gameObject
                .With<DialogueCharacterImage>(c => c.data = new DialogCharacterImageData())).ToArray();
            var touch = Build.Add<Button>("TouchArea", window);
            touch.image = touch.gameObject.With<Image>();
            touch.onClick.AddPersistent((UnityAction)pair.GetComponent<DialoguePlayer>().OnTouchDialogue);
            ds.dialogBox = Build.Add<Image>("DialogBox", window);
            ds.nameBox = Build.Add<Image>("NameBox", ds.dialogBox);
            ds.nameText = Build.Add<TextMeshProUGUI>("NameText", ds.nameBox);
            ds.dialogueText = Build.Add<TextMeshProUGUI>("DialogueText", ds.dialogBox);
            ds.DialogueStateIcon = Build.Add<Image>("StateIcon", ds.dialogBox);
            ds.ContinueIcon = new Sprite { name = "Continue" };
            ds.EndIcon = new Sprite { name = "End" };
            ds.SkipButton = Build.Add<Button>("SkipButton", window);
            ds.SkipButton.image = ds.SkipButton.gameObject.With<Image>();
            ds.SkipButton.onClick.AddPersistent((UnityAction)ds.SkipDialogue);
            if (lobby) BuildStoryChain(window.root);
        }

        /// <summary>The prototype's inspector-made stories under TempDialogueController (story 1, told after the welcome
        /// step, by its trigger button) and the debug trigger that plays a story by the id typed in its field.</summary>
        static void BuildStoryChain(Transform ui)
        {
            var chain = Build.Obj("TempDialogueController").With<TempDialogueController>();
            DialogCharacterImageData Talker(string id, bool left) => new DialogCharacterImageData(id, id, left) { imagePath = "DialogueImage/" + id };
            Dialogue Block(DialogCharacterImageData who, params DialogueSentence[] lines)
                => new Dialogue { imageData = who, BackgroundResName = "DG_Dungeon", DialogueBGM = BGM.NONE, sentences = lines };
            Build.Obj("Story1", chain.transform).With<TestWelcomeDialogue>(t =>
            {
                t.DialogueId = 1;
                t.InitImageLeft = Talker("Beelzevela", true);
                t.InitImageRight = Talker("Astaroth", false);
                t.dialogues = new[]
                {
                    Block(Talker("Beelzevela", true), new DialogueSentence("([set_character_count])2;", "The portal is ready."), new DialogueSentence("", "Pick a stage.")),
                    Block(Talker("Astaroth", false), new DialogueSentence("", "I'll lead the way.")),
                };
            });
            var trigger = Build.Add<Button>("StoryTrigger", ui).gameObject.With<TempStoryTrigger>(t => { t.RequiredProgressIndex = 1; t.TargetProgressIndex = 1; });
            trigger.GetComponent<Button>().onClick.AddPersistent((UnityAction)trigger.PlayStory);
            var debug = Build.Add<Button>("DialogueTrigger", ui).gameObject.With<DialogueTrigger>();
            debug.inputField = Build.Add<InputField>("InputField", debug);
            debug.GetComponent<Button>().onClick.AddPersistent((UnityAction)debug.PlayDialogue);
        }
    }
}
