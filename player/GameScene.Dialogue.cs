// The GameScene's dialogue pair (quest begin, wave and finish stories, the first level-up story): built as the Dungeon's;
// the tutorial overlay (TutorialScreen) with its mini dialogue box, which the tutorial steps talk through.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildGameDialogue(Transform ui)
        {
            var ds = Pair<DialogueSystem>(ui, "dialogue", "Dialogue");
            ds.gameObject.With<DialoguePlayer>();
            var pair = ds.GetComponent<UI_CanvasCameraPair>();
            BuildDialogue(pair, ds, pair.PairCanvas.transform.GetChild(0), false);
            BuildTutorialScreen();
        }

        static void BuildTutorialScreen()
        {
            var ts = Build.Obj("TutorialScreen").With<TutorialScreen>();
            ts.camera = Build.Add<Camera>("Camera", ts, ui: false);
            ts.canvas = Build.Add<Canvas>("Canvas", ts);
            ts.KidsIn(ts.canvas.transform, "DimImage", "DelegateButton", "FinishButton", "TutorialImage", "CharacterImage", "TargetPointer", "CharacterName", "DialogueText");
            ts.MiniDialogueBoxPosition = Enumerable.Range(0, 5).Select(i => Build.Obj("MiniDialoguePosition" + i, ts.canvas, true).transform).ToArray();
            var mini = Build.Add<MiniDialoguePlayer>("MiniDialogue", ts.canvas).Kids("CharacterImage", "NameText", "dialogueText", "DialogueStateIcon");
            mini.ContinueIcon = new Sprite { name = "Continue" };
            mini.EndIcon = new Sprite { name = "End" };
            var touch = mini.gameObject.With<Button>();
            touch.image = mini.gameObject.With<Image>();
            touch.onClick.AddPersistent((UnityAction)mini.OnTouchScreen);
            Field(typeof(TutorialScreen), "MiniDialogueBox").SetValue(ts, mini);
        }
    }
}
