// The Dungeon scene's character windows: character select and inspector, training, the sortie's character list and
// the stage list, as the scene links them.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildCharacterWindows(Transform ui)
        {
            T Script<T>(string key) where T : Component => ui.Find(key).GetComponent<T>();
            Transform Window(string key) => ui.Find(key + "/Canvas/Window");

            // the training panel on its own pair, its level-up button wired
            var training = Script<UI_CharacterTrainingPanel>("character_training");
            training.LevelUpButton = Button(Window("character_training"), "LevelUpButton", training.LevelUp);

            // the character window: select list, illustration, Spine preview, inspector
            var charWin = Window("character");
            var inspector = Build.Add<UI_CharacterInspector>("Inspector", charWin, i =>
            {
                i.trainingPanel = training;
                i.SkillIcons = Enumerable.Range(1, 3).Select(n => Fillable<UI_SkillIconListItem>("Skill" + n, i.transform)).ToArray();
            });
            s_ToFill.Add((inspector, null, 1));
            Button(inspector.transform, "LevelUpButton", inspector.OnLevelupClick);
            Button(inspector.transform, "ForgeButton", inspector.OpenForgeUI);
            Script<UI_CharacterManager>("character").inspector = inspector;
            var select = CharacterSelect(charWin, inspector, false);
            var illust = Fillable<UI_CharacterSelectIllust>("Illust", charWin);
            select.illustManager = illust;
            var spine = Fillable<UI_CharacterSpineViewer>("SpineViewer", charWin);
            spine.characterSelectManager = select;

            // the sortie: its character list saves the play character
            var prepare = Script<UI_BattlePrepare>("battle_prepare");
            prepare.characterSelect = CharacterSelect(Window("battle_prepare"), null, true);
            prepare.InfoItemPrefab = Pooled<UI_ItemInfoItem>("ItemInfoItem");
            prepare.FoodItemPrefab = Pooled<SelectableListItem>("FoodItem");

            // the dragon's lair: a product on sale, bought through the payment dialog
            var product = Fillable<UI_DragonsLairProductItem>("Product", Window("dragons_lair"));
            product.ItemId = "IT_X001";
            product.StockData = new SD_StockData { itemData = new InventoryItemData("IT_X001", 3), StockCount = 3, paymentType = AssetType.GOLD, Price = 100 };
            product.PurchaseButton = Button(product.transform, "PurchaseButton", product.OnPurchaseButtonClick);
            var payment = Script<UI_ItemPaymentInfoDialog>("item_payment");
            Button(Window("item_payment"), "PurchaseButton", payment.OnPurchaseButtonClick);

            // the story map's stage list
            Script<UI_StoryModeSelectManager>("story_mode").StageSelector = Script<UI_StageSelectPanel>("stage_select");
            var stageItem = Engine.BuildAsset(() =>
            {
                var go = Build.Obj(nameof(UI_StageSelectItem), (Transform)null, true);
                go.With<Image>();
                var item = go.With<UI_StageSelectItem>();
                item.StageNumberText = Build.Add<TextMeshProUGUI>("StageNumberText", go.transform);
                item.StageTitleText = Build.Add<TextMeshProUGUI>("StageTitleText", go.transform);
                item.LockObject = Build.Obj("Lock", go.transform, true);
                item.SelectedObject = Build.Obj("Selected", go.transform, true);
                item.DarkStars = Enumerable.Range(1, 3).Select(n => Build.Obj("DarkStar" + n, go.transform, true)).ToArray();
                return go;
            });
            var list = Build.Add<UI_StageListView>("StageList", Window("stage_select"), l => { l.Content = Build.Obj("Content", l, true).transform; l.ListItemPrefab = stageItem; });
            s_Pooled.Add(new ObjectPoolItem { Prefab = stageItem });
            Script<UI_StageSelectPanel>("stage_select").stageListView = list;
        }

        /// <summary>A character list: its radio group, navigation buttons and the item prefab.</summary>
        static UI_CharacterSelectManager CharacterSelect(Transform parent, UI_CharacterInspector inspector, bool save)
        {
            var s = Build.Add<UI_CharacterSelectManager>("CharacterSelect", parent, null);
            s.inspector = inspector;
            s.SaveCharacterSelection = save;
            s.Content = Build.Obj("Content", s, true).transform;
            s.ItemSelectController = s.gameObject.With<RadioGroupController>(r => r.Content = s.Content);
            s.PrevButton = Button(s.transform, "Prev", s.PrevClick);
            s.NextButton = Button(s.transform, "Next", s.NextClick);
            s.CharacterSelectItemPrefab = Engine.BuildAsset(() =>
            {
                var go = Build.Obj("CharacterSelectItem", (Transform)null, true);
                var item = Fillable<UI_CharacterSelectItem>(go);
                go.With<Button>().onClick.AddPersistent((UnityAction)item.Select);
                return go;
            });
            return s;
        }

        /// <summary>A list item prefab of the scene's object pool (the code asks the pool for it by name).</summary>
        static GameObject Pooled<T>(string name) where T : Component
        {
            var prefab = Engine.BuildAsset(() => { var go = Build.Obj(name, (Transform)null, true); Fillable<T>(go); return go; });
            s_Pooled.Add(new ObjectPoolItem { Prefab = prefab });
            return prefab;
        }

        static Button Button(Transform parent, string name, UnityAction onClick)
        {
            var b = Build.Add<Button>(name, parent, x => x.gameObject.With<Image>());
            b.onClick.AddPersistent(onClick);
            return b;
        }

        /// <summary>A game component whose unset object fields the scene's filler sets (its own children).</summary>
        static T Fillable<T>(string name, Transform parent) where T : Component => Fillable<T>(Build.Obj(name, parent, true));
        static T Fillable<T>(GameObject go) where T : Component
        {
            if (typeof(ISlotItem).IsAssignableFrom(typeof(T))) go.With<Image>();
            var c = go.With<T>();
            if (go.transform.parent == null) Fill(c, null, 1);
            else s_ToFill.Add((c, null, 1));
            return c;
        }
    }
}
