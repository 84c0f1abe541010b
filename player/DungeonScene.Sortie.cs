// The Dungeon scene's sortie window (UI_BattlePrepare): its food prefab in the pool and its start button; the
// mode select's story button.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildSortie(ObjectPool pool)
        {
            var prep = Object.FindObjectOfType<UI_BattlePrepare>(true);
            var pair = prep.GetComponent<UI_CanvasCameraPair>();
            prep.FoodItemPrefab = Engine.BuildAsset(() =>
            {
                var food = Build.Obj("FoodItem", (Transform)null, true).With<SelectableListItem>();
                Fill(food, pair, 1);
                return food.gameObject;
            });
            pool.Prefabs = pool.Prefabs.Append(new ObjectPoolItem { Prefab = prep.FoodItemPrefab }).ToArray();
            prep.gameStartButton.onClick.AddPersistent((UnityAction)prep.StartGame);

            var modes = Object.FindObjectOfType<UI_GameModeSelect>(true);
            modes.prepareScreen = prep;
            var story = Build.Add<UnityEngine.UI.Button>("StoryButton", modes.GetComponent<UI_CanvasCameraPair>().PairCanvas.transform.GetChild(0));
            story.gameObject.AddComponent<UI_ButtonAnimation>();
            story.onClick.AddPersistent((UnityAction)modes.OnStoryModeSelect);
        }
    }
}
