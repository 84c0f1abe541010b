// The dialogue as a scene holds it: the "dialogue" pair's box (background, portraits left and right, name box, text,
// state icon, skip button, a touch area for DialoguePlayer), its script interpreter, the lobby's story-progress keeper
// (TempDialogueController, read by the gamestart_storymode command) and the story library kept across scenes.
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
            if (lobby) Build.Obj("TempDialogueController").With<TempDialogueController>();
            BuildDialogueData();
        }

        /// <summary>The story library: one root object kept across scenes, reading the system's two dialogue tables.</summary>
        static void BuildDialogueData()
        {
            if (GameObject.Find("DialogueDataController") != null) return;
            Build.Obj("DialogueDataController").With<DialogueDataController>(d =>
            {
                d.UseDontDestroyOnLoad = true;
                d.importer = UnityEngine.Object.FindObjectOfType<DialogueDataImporter>();
                d.conversations = UnityEngine.Object.FindObjectOfType<DialogueConversationDatabase>();
            });
        }
    }
}
