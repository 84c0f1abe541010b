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
        }
    }
}
