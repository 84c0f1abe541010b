// The Dungeon scene's sortie window (UI_BattlePrepare): its food prefab in the pool and its start button; the
// mode select's story button.
using System.Collections.Generic;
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
                var food = Build.Obj("FoodItem", null, true).With<SelectableListItem>();
                // The food item is filled with the sortie's pair rather than null.
                Fill(food, pair, 1);
                return food.gameObject;
            });
            // Append rebuilds the array, so the food prefab goes last and the existing entries
            // keep their order.
            pool.Prefabs = pool.Prefabs.Append(new ObjectPoolItem { Prefab = prep.FoodItemPrefab }).ToArray();
            // This needs gameStartButton to exist already on the sortie.
            prep.gameStartButton.onClick.AddPersistent((UnityAction)prep.StartGame);

            var modes = Object.FindObjectOfType<UI_GameModeSelect>(true);
            modes.prepareScreen = prep;
            // The story button is built in the mode select's window. The exploration and boss
            // buttons below are placed under the same parent.
            var story = Build.Add<UnityEngine.UI.Button>("StoryButton", modes.GetComponent<UI_CanvasCameraPair>().PairCanvas.transform.GetChild(0));
            story.gameObject.AddComponent<UI_ButtonAnimation>();
            story.onClick.AddPersistent((UnityAction)modes.OnStoryModeSelect);
            modes.TranslateTextID_STORYMODE = "UI_TXT_MODE_STORY";

            // exploration goes straight to the sortie with its own stage: random waves of its monsters until the orb is
            // charged (the sortie's own stage data stands empty until a stage is chosen, as the scene serializes it); the
            // boss button sets its mode; the sortie's button clears the saved scenario board
            prep.stageItemData = new StageItemData();
            modes.ExploreModeUI = pair;
            // The exploration stage has a single wave entry. Its skill id and skill level lists
            // are empty, not null.
            modes.ExplorationModeData = new StageItemData
            {
                StageID = "EXPLORATION", StageTitleText = "", StageDescText = "", StageBackgroundID = "BG_FOREST", ClearRewardItemDropPackId = "DP_1_1",
                DarkStarRequirementsList = new List<int> { 9999, 6, 4 }, ClearValue = 3, ArcanaEnergyCost = 5,
                victoryCondition = VictoryCondition.ORB_CHARGE, playPosition = PlayPosition.PLAY_LEFT,
                EnemyList = new List<StageWaveMonsterData> { new StageWaveMonsterData { WaveNo = 1, MonsterID = 901, MonsterLevel = 1, CharacterScale = 1f,
                    MonsterSkillIDList = new List<int>(), MonsterSkillLevelList = new List<int>() } },
            };
            modes.TranslateTextID_EXPLORATION = "UI_TXT_MODE_EXPLORATION";
            modes.TranslateTextID_BOSS = "UI_TXT_MODE_BOSS";
            var modeWindow = story.transform.parent;
            Button(modeWindow, "ExplorationButton", modes.OnExplorationModeSelect);
            Button(modeWindow, "BossButton", modes.OnBossModeSelect);
            // This button goes in the sortie's window, not the mode select's.
            Button(pair.PairCanvas.transform.GetChild(0), "ClearPuzzleStageButton", prep.ClearPuzzleStage);
        }
    }
}
