// The GameScene's dialogue pair (quest begin, wave and finish stories, the first level-up story): built as the Dungeon's.
using UnityEngine;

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
            // the title card fades the texts under its content (gathered in its Awake): without them it never calls back
            var title = ui.GetComponentInChildren<UI_GameTitlePanel>(true);
            title.TitleText.transform.SetParent(title.contentParent);
            title.SubTitleText.transform.SetParent(title.contentParent);
        }
    }
}
