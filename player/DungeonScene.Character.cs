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
            // Script finds a top-level pair by key and takes its component. Window reaches that
            // pair's window under its canvas. Transform.Find returns null for an unknown key, so a
            // wrong key throws here, while the scene is being built.
            T Script<T>(string key) where T : Component => ui.Find(key).GetComponent<T>();
            Transform Window(string key) => ui.Find(key + "/Canvas/Window");

            // the training panel on its own pair, its level-up button wired
            var training = Script<UI_CharacterTrainingPanel>("character_training");
            training.LevelUpButton = Button(Window("character_training"), "LevelUpButton", training.LevelUp);

            // the character window: select list, illustration, Spine preview, inspector
            var charWin = Window("character");
            // The three skill icons are named Skill1 to Skill3, from Range(1, 3). They have a
            // parent, so Fillable queues them for the filler.
            var inspector = Build.Add<UI_CharacterInspector>("Inspector", charWin, i =>
            {
                i.trainingPanel = training;
                i.SkillIcons = Enumerable.Range(1, 3).Select(n => Fillable<UI_SkillIconListItem>("Skill" + n, i.transform)).ToArray();
            });
            // The inspector is queued for the filler with the same (null, 1) arguments that
            // Fillable uses for a parented component.
            s_ToFill.Add((inspector, null, 1));
            Button(inspector.transform, "LevelUpButton", inspector.OnLevelupClick);
            Button(inspector.transform, "ForgeButton", inspector.OpenForgeUI);
            Script<UI_CharacterManager>("character").inspector = inspector;
            // This list drives the inspector and does not save its selection. The sortie's list is
            // the reverse: it has no inspector and saves the play character.
            var select = CharacterSelect(charWin, inspector, false);
            var illust = Fillable<UI_CharacterSelectIllust>("Illust", charWin);
            // The illustration links to the select list and the Spine viewer links back to it, so
            // all three follow one selection.
            select.illustManager = illust;
            var spine = Fillable<UI_CharacterSpineViewer>("SpineViewer", charWin);
            spine.characterSelectManager = select;

            // the sortie: its character list saves the play character
            var prepare = Script<UI_BattlePrepare>("battle_prepare");
            prepare.characterSelect = CharacterSelect(Window("battle_prepare"), null, true);
            prepare.InfoItemPrefab = Pooled<UI_ItemInfoItem>("ItemInfoItem");

            // the dragon's lair: a product on sale, bought through the payment dialog
            var product = Fillable<UI_DragonsLairProductItem>("Product", Window("dragons_lair"));
            // ItemId and the stock's item data use the same id. The stock holds 3 of that item at
            // a price of 100 gold.
            product.ItemId = "IT_X001";
            product.StockData = new SD_StockData { itemData = new InventoryItemData("IT_X001", 3), StockCount = 3, paymentType = AssetType.GOLD, Price = 100 };
            product.PurchaseButton = Button(product.transform, "PurchaseButton", product.OnPurchaseButtonClick);

            // the story map's stage list
            Script<UI_StoryModeSelectManager>("story_mode").StageSelector = Script<UI_StageSelectPanel>("stage_select");
            // The item is built as an unparented asset, so it can serve both as the list's prefab
            // and as a pooled prefab.
            var stageItem = Engine.BuildAsset(() =>
            {
                var go = Build.Obj(nameof(UI_StageSelectItem), null, true);
                go.With<Image>();
                var item = go.With<UI_StageSelectItem>();
                item.StageNumberText = Build.Add<TextMeshProUGUI>("StageNumberText", go.transform);
                item.StageTitleText = Build.Add<TextMeshProUGUI>("StageTitleText", go.transform);
                item.LockObject = Build.Obj("Lock", go.transform, true);
                item.SelectedObject = Build.Obj("Selected", go.transform, true);
                // Three dark-star objects, named DarkStar1 to DarkStar3.
                item.DarkStars = Enumerable.Range(1, 3).Select(n => Build.Obj("DarkStar" + n, go.transform, true)).ToArray();
                return go;
            });
            // The list's Content is built under the list itself. Its item prefab is set before the
            // list is handed to the stage panel.
            var list = Build.Add<UI_StageListView>("StageList", Window("stage_select"), l => { l.Content = Build.Obj("Content", l, true).transform; l.ListItemPrefab = stageItem; });
            s_Pooled.Add(new ObjectPoolItem { Prefab = stageItem });
            Script<UI_StageSelectPanel>("stage_select").stageListView = list;
            BuildCookingAndMonsterWindows(ui);

            // the player info: its texts are set when it is enabled, so it stands inside the canvas that the pair shows; the
            // player info bar's button opens it
            s_ToFill.RemoveAll(x => x.c is UI_PlayerInfoDialog);
            Object.DestroyImmediate(Script<UI_PlayerInfoDialog>("player_info"));
            Fillable<UI_PlayerInfoDialog>("PlayerInfo", Window("player_info"));
            // The info bar's button asks UIController to add "player_info". UI_PlayerInfoButton is
            // added to the same object.
            Button(ui.Find("main/Canvas/Window/PlayerInfoBar"), "PlayerInfoButton", () => UIController.Instance.AddUI("player_info")).gameObject.With<UI_PlayerInfoButton>();
        }

        /// <summary>The cafeteria's recipe list, the block-monster chooser, info dialog and submenu.</summary>
        static void BuildCookingAndMonsterWindows(Transform ui)
        {
            // The same pair and window lookups as in BuildCharacterWindows.
            T Script<T>(string key) where T : Component => ui.Find(key).GetComponent<T>();
            Transform Window(string key) => ui.Find(key + "/Canvas/Window");

            // the cafeteria: one page holding the recipe list; each recipe's start button cooks
            var cafeteria = Script<UI_CafeteriaManager>("cafeteria");
            var page = Build.Obj("RecipePage", Window("cafeteria"), true);
            // The cafeteria has exactly one panel, the recipe page.
            cafeteria.Panels = new[] { page };
            var recipe = Engine.BuildAsset(() =>
            {
                var go = Build.Obj(nameof(UI_RecipeListItem), null, true);
                var item = go.With<UI_RecipeListItem>();
                item.CookingStartButton = MetaButton("CookingStartButton", go.transform, item.OnStartCookingButtonClick);
                // The recipe item has no parent, so it is filled here at once instead of being
                // queued.
                Fill(item, null, 1);
                return go;
            });
            // The recipe prefab is registered with the pool and is also the list view's item
            // prefab.
            s_Pooled.Add(new ObjectPoolItem { Prefab = recipe });
            cafeteria.RecipeListView = Build.Add<UI_RecipeListView>("RecipeListView", page.transform, l => l.ListItemPrefab = recipe);
            // The list view is queued for the filler only after its item prefab is set.
            s_ToFill.Add((cafeteria.RecipeListView, null, 1));

            // the block-monster chooser: a list of all monsters by faction, and one of a block level with socket info
            var blockItem = Engine.BuildAsset(() =>
            {
                var go = Build.Obj(nameof(BlockUIItem), null, true);
                // The object has no parent, so Fillable fills it at once rather than queueing it.
                // Dots then reads item.DotNumber.
                var item = Fillable<BlockUIItem>(go);
                Dots(item.DotNumber);
                go.With<Button>().onClick.AddPersistent((UnityAction)item.Select);
                return go;
            });
            // A single group container prefab, shared by both chooser lists and, through
            // ShowAllList, by the deck.
            var group = Engine.BuildAsset(() => Fillable<UI_GroupItemContainer>(Build.Obj("GroupContainer", null, true)).gameObject);
            var chooser = Script<UI_BlockMonsterChooser>("blockmonster_chooser");
            // Both lists use the same item and group prefabs and are made for block choosing; only
            // grouping differs. Each list sits under its own parent object, which is named after
            // the list.
            BlockMonsterListView List(string name, bool grouped)
            {
                var parent = Build.Obj(name, Window("blockmonster_chooser"), true);
                return Build.Add<BlockMonsterListView>("List", parent.transform, l =>
                {
                    l.itemPrefab = blockItem.GetComponent<BlockUIItem>();
                    l.groupContainerPrefab = group.GetComponent<UI_GroupItemContainer>();
                    l.ListRoot = l.transform;
                    l.UseGroup = grouped;
                    l.UseForBlockChoose = true;
                });
            }
            chooser.ShowAllList = List("ShowAll", true);
            chooser.SocketInfoList = List("SocketInfo", false);
            // The entries are the lists' parent objects, not the lists, in the order ShowAll then
            // SocketInfo.
            chooser.ListViewParents = new[] { chooser.ShowAllList.transform.parent.gameObject, chooser.SocketInfoList.transform.parent.gameObject };
            chooser.ChooseButton = Button(Window("blockmonster_chooser"), "ChooseButton", chooser.OnChooseButtonClick);
            chooser.CancelButton = Button(Window("blockmonster_chooser"), "CancelButton", chooser.OnCancelButtonClick);
            chooser.GetComponent<UI_CanvasCameraPair>().IsModalDialog = true;   // over the forge, which stays shown

            // the info dialog: its level-up effects come from the pool
            var info = Script<UI_BlockMonsterInfoDialog>("dialog_blockdata");
            var infoWin = Window("dialog_blockdata");
            // The info dialog's dot number gets the same eight dot sprites as the block item.
            info.DotNumber = Fillable<UI_DotNumber>("DotNumber", infoWin);
            Dots(info.DotNumber);
            info.UpgradeButton = Button(infoWin, "UpgradeButton", info.LevelUp);
            info.PrevButton = Button(infoWin, "PrevButton", info.OnPrevClick);
            info.NextButton = Button(infoWin, "NextButton", info.OnNextClick);
            // All three effects are pooled, but only the upgrade particle carries the projectile
            // component.
            info.UpgradeEffectParticlePrefab = Effect("UpgradeEffectParticle", true);
            info.ImpactParticlePrefab = Effect("ImpactParticle", false);
            info.MonsterLevelUpEffect = Effect("MonsterLevelUpEffect", false);

            // the monster submenu: a popup always there over the windows, shown by scaling (its buttons show their state
            // on an image and a label)
            var sub = Build.Add<UI_MonsterItemSubmenu>("MonsterSubmenu", ui, m => m.gr = m.gameObject.With<GraphicRaycaster>());
            var subWin = sub.transform;
            sub.InfoDialog = info;
            sub.InfoButton = MetaButton("InfoButton", subWin, sub.InfoButtonClick);
            sub.LevelUpButton = MetaButton("LevelUpButton", subWin, sub.LevelUpButtonClick);
            sub.AddButton = MetaButton("AddButton", subWin, sub.AddButtonClick);
        }

        /// <summary>A touch on a forge socket opens the chooser (the forge's sockets stand once the town is built).</summary>
        static void WireWeaponSockets()
        {
            // FindObjectOfType(true) also finds inactive objects, so an inactive forge is wired
            // too. If there is no forge manager, reading Sockets throws.
            foreach (var socket in Object.FindObjectOfType<UI_ForgeManager>(true).Sockets)
                socket.gameObject.With<Button>().onClick.AddPersistent((UnityAction)socket.OnSocketClick);
        }

        /// <summary>
        /// Eight sprites, named Dot0 to Dot7, one for each index from 0 to 7, all created without a
        /// texture.
        /// </summary>
        static void Dots(UI_DotNumber dots) => dots.DotNumbers = Enumerable.Range(0, 8).Select(n => new Sprite { name = "Dot" + n }).ToArray();

        /// <summary>A pooled effect: a particle, and for a projectile its flight and its return to the pool.</summary>
        static GameObject Effect(string name, bool projectile)
        {
            // Every effect gets a PoolObjectBehaviour. It is registered with the pool below.
            var prefab = Engine.BuildAsset(() =>
            {
                var go = Build.Obj(name, null, true);
                go.With<ParticleSystem>();
                go.With<PoolObjectBehaviour>();
                if (projectile) go.With<PuzzleSummoningProjectileEffect>();
                return go;
            });
            s_Pooled.Add(new ObjectPoolItem { Prefab = prefab });
            return prefab;
        }

        /// <summary>A character list: its radio group, navigation buttons and the item prefab.</summary>
        static UI_CharacterSelectManager CharacterSelect(Transform parent, UI_CharacterInspector inspector, bool save)
        {
            var s = Build.Add<UI_CharacterSelectManager>("CharacterSelect", parent, null);
            s.inspector = inspector;
            s.SaveCharacterSelection = save;
            // The radio group is given the same Content transform the list uses.
            s.Content = Build.Obj("Content", s, true).transform;
            s.ItemSelectController = s.gameObject.With<RadioGroupController>(r => r.Content = s.Content);
            s.PrevButton = Button(s.transform, "Prev", s.PrevClick);
            s.NextButton = Button(s.transform, "Next", s.NextClick);
            // Each call builds its own item prefab, so the character window and the sortie never
            // share one. A click on an item calls its Select.
            s.CharacterSelectItemPrefab = Engine.BuildAsset(() =>
            {
                var go = Build.Obj("CharacterSelectItem", null, true);
                var item = Fillable<UI_CharacterSelectItem>(go);
                go.With<Button>().onClick.AddPersistent((UnityAction)item.Select);
                return go;
            });
            return s;
        }

        /// <summary>A list item prefab of the scene's object pool (the code asks the pool for it by name).</summary>
        static GameObject Pooled<T>(string name) where T : Component
        {
            // The prefab is unparented, so Fillable fills it at once.
            var prefab = Engine.BuildAsset(() => { var go = Build.Obj(name, null, true); Fillable<T>(go); return go; });
            s_Pooled.Add(new ObjectPoolItem { Prefab = prefab });
            return prefab;
        }

        /// <summary>
        /// Every button gets an Image. A null onClick leaves it with no listener, and callers that
        /// pass null then wire their own.
        /// </summary>
        static Button Button(Transform parent, string name, UnityAction onClick)
        {
            var b = Build.Add<Button>(name, parent, x => x.gameObject.With<Image>());
            if (onClick != null) b.onClick.AddPersistent(onClick);
            return b;
        }

        /// <summary>A game component whose unset object fields the scene's filler sets (its own children).</summary>
        static T Fillable<T>(string name, Transform parent) where T : Component => Fillable<T>(Build.Obj(name, parent, true));
        static T Fillable<T>(GameObject go) where T : Component
        {
            // A component implementing ISlotItem gets an Image on its object before the component
            // itself is added.
            if (typeof(ISlotItem).IsAssignableFrom(typeof(T))) go.With<Image>();
            var c = go.With<T>();
            // An unparented object, such as a prefab asset, is filled now. A parented one is
            // queued and filled with the rest of the scene.
            if (go.transform.parent == null) Fill(c, null, 1);
            else s_ToFill.Add((c, null, 1));
            return c;
        }
    }
}
