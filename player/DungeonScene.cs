// The Dungeon scene: the town (structures, NPCs, portal), its camera and the lobby's windows, as the scene holds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>Components whose unset object fields the builder fills once the scene's objects stand.</summary>
        static readonly List<(Component c, UI_CanvasCameraPair pair, int depth)> s_ToFill = new List<(Component, UI_CanvasCameraPair, int)>();

        /// <summary>
        /// Builds the whole scene in a fixed order. Objects are created and their components queued
        /// in s_ToFill, FillAll then fills them in one pass, and the pool takes the list prefabs
        /// that Fill built. The steps after FillAll rely on the fields it created.
        /// </summary>
        static void BuildDungeon()
        {
            // The list is static and outlives each build, so entries left from an earlier scene
            // would be filled again without this clear.
            s_ToFill.Clear();
            Build.Obj("EventSystem").With<EventSystem>();
            // the arcana energy's refill, held by the town: its Start takes the asset listener that each scene change clears
            Build.Obj("ArcanaEnergyManager").With<ArcanaEnergyManager>();

            // camera and its extensions
            var cam = Build.MainCamera(c => { c.orthographic = true; c.orthographicSize = 5f; });
            cam.With<AudioListener>();
            var pc = cam.With<ProCamera2D>();
            var shake = cam.With<ProCamera2DShake>();
            var fx = cam.With<ProCamera2DTransitionsFX>();
            cam.With<ProCamera2DPanAndZoom>();
            var camTarget = Build.Obj("CameraMainTarget").transform;
            pc.AddCameraTarget(camTarget);
            // A local helper that adds a named cinematic as a child of the camera. The lobby uses
            // four of them.
            ProCamera2DCinematics Cine(string n) => Build.Add<ProCamera2DCinematics>(n, cam.transform, null, ui: false);

            var uiRoot = Build.Obj("UI");
            var lobby = Build.Obj("LobbyManager").With<LobbyManager>(l =>
            {
                l.MainCamera = pc; l.WorldShaker = shake; l.CameraMainTarget = camTarget;
                l.GameStartTransitionsFX = fx;
                // The lobby holds the camera, its shake and transition effects and the four
                // cinematics that move between sky and dungeon.
                l.cnFromSky = Cine("cnFromSky"); l.cnToSky = Cine("cnToSky"); l.cnToDungeon = Cine("cnToDungeon"); l.cnFromDungeon = Cine("cnFromDungeon");
            });
            BuildResearch(uiRoot.transform);
            // the controller starts after the lobby: its Start closes the windows, whose close handlers zoom by the lobby's camera size
            var ui = lobby.uiController = uiRoot.With<UIController>();
            // the main UI and the menu bar come back when the camera has arrived at a place
            foreach (var cn in new[] { lobby.cnToDungeon, lobby.cnFromDungeon, lobby.cnFromSky })
            {
                // The three cinematics that arrive somewhere each bring back the main UI and the
                // menu bar. cnToSky is left out.
                cn.OnCinematicFinished.AddPersistent((UnityEngine.Events.UnityAction)ui.ShowMainUI);
                cn.OnCinematicFinished.AddPersistent((UnityEngine.Events.UnityAction)ui.ShowMenuBar);
            }

            // the town's structures, from the structure table
            var town = Build.Obj("Town");
            // The manager is created as the town's first child. BuildTown later moves it to the
            // last place so the structures come before it.
            var dsm = Build.Add<DungeonStructureManager>("DungeonStructureManager", town.transform, d => d.filePath = "Data/DungeonStructureData", ui: false);
            // Later code reaches these structures by index: 0 forge, 1 library, 2 workshop, 3 gold
            // mine, 4 cafeteria and 5 statue. Reordering the list breaks those uses.
            var structures = new List<BaseDungeonStructure>
            {
                Structure<BaseDungeonStructure>(town, "ds_forge", 3),
                Structure<BaseDungeonStructure>(town, "ds_library", 1),
                Structure<DS_Workshop>(town, "ds_workshop", 2),
                Structure<DS_GoldMine>(town, "ds_goldmine", 2),
                Structure<BaseDungeonStructure>(town, "ds_cafeteria", 1),
                Structure<BaseDungeonStructure>(town, "ds_statue", 1),
            };
            dsm.Structures = structures.ToArray();
            // The cafeteria keeps its BaseDungeonStructure and gets a DS_Cafeteria component added
            // beside it.
            structures[4].gameObject.With<DS_Cafeteria>();
            var gm = (DS_GoldMine)structures[3];
            // At this point the gold mine's Structures object holds only Level1 and Level2, so one
            // miner is placed under each level object.
            gm.Workers = gm.Structures.transform.Cast<Transform>().Select(t => Build.Add<SpineGoldMineWorker>("Miner", t, ui: false)).ToArray();
            // The miners' skeletons are filled right away instead of being queued for FillAll.
            foreach (var w in gm.Workers) Fill(w.gameObject.With<SkeletonAnimation>(), null, 1);
            // The entrance is not in the structures list, so it gets no manager entry, no name tag
            // and no window.
            Structure<DS_DungeonEnterance>(town, "DungeonEnterance", 1).PAZController = cam.GetComponent<ProCamera2DPanAndZoom>();
            // The portal is queued for FillAll with depth 1 and no pair.
            var portal = Build.Add<PortalContoller>("Portal", town.transform, x => s_ToFill.Add((x, null, 1)), ui: false);
            Build.Add<DungeonNPCManager>("DungeonNPCManager", town.transform, n =>
            {
                // Seven spawn points, Spawn0 to Spawn6, are placed directly under the town.
                n.VillagerSpawnPoints = Enumerable.Range(0, 7).Select(i => Build.Obj("Spawn" + i, town.transform).transform).ToArray();
                // This villager prefab is replaced by the full Spine villager in BuildTown.
                n.VillagerPrefab = Engine.BuildAsset(() => { var v = Build.Obj("Villager"); v.With<VilliageCharacterController>(); v.With<SkeletonAnimation>(); return v; });
            }, ui: false);
            Build.Obj("WorldMap", town.transform).With<WorldMap>();

            // the main UI: the default pair with the menu bar, name tags and the player bar
            var main = Pair<UI_MainMenuController>(ui.transform, "main", true);
            // The main pair gets a LobbyMainUI that uses the camera shake, and it is queued at
            // depth 0 with the main pair.
            s_ToFill.Add((main.pair.gameObject.With<LobbyMainUI>(l => { MainUICamera(l); l.shaker = shake; }), main.pair, 0));
            var menuRoot = Build.Obj("MenuBar", main.window, ui: true);
            main.script.MenuRoot = menuRoot;
            // The controller's main UI is the main canvas, and its menu bar is the bar built
            // inside the main window.
            ui.MainGameUI = main.pair.PairCanvas.gameObject;
            ui.MenuBar = menuRoot;
            lobby.MainUI = main.script;
            Build.Add<UI_PlayerInfoBar>("PlayerInfoBar", main.window, b => Fill(b, main.pair, 0));
            // Each structure gets a name tag carrying its id, for example "NameTag_ds_forge", and
            // each tag is queued for filling.
            lobby.StructureNameTags = structures.Select(s => Build.Add<UI_StructureNameTag>("NameTag_" + s.StructureId, main.window, t => { t.targetStructureId = s.StructureId; s_ToFill.Add((t, null, 1)); })).ToArray();
            Build.Obj("Toasts", ui, ui: true).With<ToastPopupManager>();
            Build.Obj("WorldUIManager", ui, ui: true).With<WorldUIManager>();

            // the windows: a pair each, its script on the pair, its canvas's first child the window
            var forge = Pair<UI_ForgeManager>(ui.transform, "forge");
            var goldmine = Pair<UI_GoldMineManager>(ui.transform, "goldmine");
            var workshop = Pair<UI_Workshop>(ui.transform, "workshop");
            var cafeteria = Pair<UI_CafeteriaManager>(ui.transform, "cafeteria");
            var portalUi = Pair<UI_DarkPortalManager>(ui.transform, "dark_portal");
            Pair<UI_DungeonStructureInfoDialog>(ui.transform, "structure_info");
            Pair<UI_DefenseModeManager>(ui.transform, "defense_mode");
            Pair<UI_MainContentsMenus>(ui.transform, "contents_menu");
            var story = Pair<UI_StoryModeSelectManager>(ui.transform, "story_mode");
            var stageSelect = Pair<UI_StageSelectPanel>(ui.transform, "stage_select");
            var modeSelect = Pair<UI_GameModeSelect>(ui.transform, "mode_select");
            Pair<UI_DefenseModeManager>(ui.transform, "ui_game_modes");
            Pair<UI_BattlePrepare>(ui.transform, "battle_prepare");
            var character = Pair<UI_CharacterManager>(ui.transform, "character");
            Pair<UI_CharacterTrainingPanel>(ui.transform, "character_training");
            Pair<UI_CharacterLevelUp>(ui.transform, "character_levelup");
            Pair<UI_BlockMonsterChooser>(ui.transform, "blockmonster_chooser");
            Pair<UI_BlockMonsterInfoDialog>(ui.transform, "dialog_blockdata");
            Pair<UI_EquipmentDialog>(ui.transform, "equipment");
            Pair<UI_ContentsUnlockDialog>(ui.transform, "contents_unlock");
            Pair<UI_LevelupDialog>(ui.transform, "levelup");
            Pair<UI_PlayerInfoDialog>(ui.transform, "player_info");
            var lair = Pair<UI_DragonsLairManager>(ui.transform, "dragons_lair");
            var quests = Pair<UI_MainQuestPanel>(ui.transform, "quests");
            Pair<UI_QuestGuidePanel>(ui.transform, "quest_guide");
            var attendance = Pair<UI_AttendanceCheckManager>(ui.transform, "attendance");
            var treasure = Pair<UI_TreasureRoom>(ui.transform, "treasure_room");
            Pair<UI_BoxOpenEventPanel>(ui.transform, "BoxOpenEvent");
            var config = Pair<UI_ConfigDialog>(ui.transform, "config");
            Pair<UI_ItemPaymentInfoDialog>(ui.transform, "item_payment");
            Pair<UI_GetItemEventPanel>(ui.transform, "get_item");
            Pair<UI_ItemSelector>(ui.transform, "item_selector");
            Pair<UI_TutorialGuide>(ui.transform, "tutorial_guide");
            var modal = Pair<UI_ModalDialog>(ui.transform, "modal");
            // The modal dialog is flagged modal and stays shown when another pair is added.
            modal.pair.IsModalDialog = true;
            modal.pair.HideOnOtherPairAdded = false;
            var dialogue = Pair<DialogueSystem>(ui.transform, "dialogue");
            dialogue.pair.gameObject.With<DialoguePlayer>();
            // The dialogue's pair, script and window are handed to BuildDialogue together.
            BuildDialogue(dialogue.pair, dialogue.script, dialogue.window);
            s_ToFill.Add((Build.Obj("MiniPopup", ui, ui: true).With<UI_MiniPopup>(), null, 1));
            // The pool's prefab list is set at the line after FillAll, once Fill has collected the
            // list prefabs.
            var pool = Build.Obj("ObjectPool").With<ObjectPool>();

            // each built structure opens its window
            structures[0].OnClickRunPair = forge.pair;
            structures[2].OnClickRunPair = workshop.pair;
            structures[3].OnClickRunPair = goldmine.pair;
            structures[4].OnClickRunPair = cafeteria.pair;
            // The statue, at index 4+1, opens the treasure room. The library, at index 1, gets its
            // window in BuildSkills.
            structures[5].OnClickRunPair = treasure.pair;
            portalUi.script.DarkPotalWorldTransform = portal.transform;
            goldmine.script.GoldMineStructure = gm;
            workshop.script.workshopStructure = (DS_Workshop)structures[2];

            // the menu bar's buttons
            void Menu(string name, UI_CanvasCameraPair p) => MenuEntry(menuRoot.transform, name, p);
            Menu("Sortie", modeSelect.pair);
            Menu("Character", character.pair);
            Menu("StoryMap", story.pair);
            Menu("Portal", portalUi.pair);
            Menu("DragonsLair", lair.pair);
            Menu("Quests", quests.pair);
            Menu("Attendance", attendance.pair);
            Menu("TreasureRoom", treasure.pair);
            Menu("Settings", config.pair);
            // The mode select's story entry opens the story map, and the story map opens the stage
            // select.
            modeSelect.script.StoryModeUI = story.pair;
            story.script.StageSelectorPair = stageSelect.pair;

            // Cleared before the three builders that follow, because the Fill they trigger and
            // FillAll can add list-item prefabs through ListItemPrefab.
            s_Pooled.Clear();
            BuildCharacterWindows(ui.transform);
            BuildMeta(ui.transform);
            BuildSkills(ui.transform, structures[1]);
            // Runs after every queued component exists, so Make can reuse or find them, such as
            // the singletons and the pair components.
            FillAll();
            // This assignment replaces the pool's list, so BuildDungeonUi and BuildSortie have to
            // append their prefabs after it.
            pool.Prefabs = s_Pooled.ToArray();
            BuildDungeonUi(ui, pool);
            BuildSortie(pool);
            BuildDeck();
            BuildTown(town);
            BuildTempBuilding(town);
            WireWeaponSockets();
            BuildLobbyCamera(lobby, main.pair, story.script);
        }

        /// <summary>A menu-bar button that opens its window by the menu's transition.</summary>
        static void MenuEntry(Transform bar, string name, UI_CanvasCameraPair p)
        {
            UI_GameMenu gmenu = null;
            // The lambda reads gmenu only when the button is clicked. By then the assignment on
            // this line has stored the UI_GameMenu.
            gmenu = Button(bar, name, () => gmenu.MoveMenuByTransition(p)).gameObject.With<UI_GameMenu>();
        }

        /// <summary>
        /// Builds a structure object named after its id, with its seal, its level sprites, a tap
        /// button, build effects, an unseal event and an NPC. It then queues the structure for
        /// filling with depth 1.
        /// </summary>
        static T Structure<T>(GameObject town, string id, int levels) where T : BaseDungeonStructure
        {
            var go = Build.Obj(id, town.transform);
            var s = go.With<T>(x => x.StructureId = id);
            s.SealObject = Build.Obj("Seal", go.transform);
            s.SealObject.With<SpriteRenderer>();
            s.Structures = Build.Obj("Structures", go.transform);
            // The levels argument gives the number of level sprites. Three levels give Level1,
            // Level2 and Level3 under Structures.
            for (int i = 1; i <= levels; i++) Build.Obj("Level" + i, s.Structures.transform).With<SpriteRenderer>();
            var button = Build.Obj("Button", go.transform);
            button.With<Collider2D>();
            s.button = button.With<WorldObjectButton>();
            // The build effect root starts inactive and holds a single particle child.
            s.BuildEffectRoot = Build.Obj("BuildEffect", go.transform, active: false).transform;
            Build.Obj("Particle", s.BuildEffectRoot).With<ParticleSystem>();
            s.UnsealableParticle = Build.Add<ParticleSystem>("Unsealable", go.transform, null, ui: false);
            s.unsealEvent = Build.Add<ParticleEventHandler>("UnsealEvent", go.transform, null, ui: false);
            s.NPC = Build.Obj("NPC", go.transform);
            s.NPC.With<SkeletonAnimation>();
            s_ToFill.Add((s, null, 1));
            return s;
        }

        /// <summary>A window: the pair object holding its script, its camera, and its canvas whose first child is the window.</summary>
        static (UI_CanvasCameraPair pair, T script, Transform window) Pair<T>(Transform root, string key, bool isDefault = false) where T : Component
        {
            // The pair object is named after its key, so lookups such as ui.Find("skill_manager")
            // and AddUI("contents_menu") find it.
            var go = Build.Obj(key, root, ui: true);
            var pair = go.With<UI_CanvasCameraPair>(p => { p.PairKey = key; p.Default = isDefault; });
            pair.PairCamera = Build.Add<Camera>("Camera", go.transform, null, ui: false);
            pair.PairCanvas = Build.Add<Canvas>("Canvas", go.transform);
            // The window is the first child of the canvas. Fill and the other builders rely on
            // that when they call GetChild(0).
            var window = Build.Obj("Window", pair.PairCanvas, ui: true).transform;
            window.gameObject.With<Image>();
            var script = go.With<T>();
            // Only non-default pairs get a tweener, with the window as the dialog and the window's
            // image as the dim image. The main pair has none.
            if (!isDefault)
            {
                var tw = go.With<UI_WindowTweener>(t => { t.DialogObject = window.gameObject; t.DimImage = window.GetComponent<Image>(); });
            }
            // The script is queued with depth 0 and its pair, so Fill places the script's children
            // under the window.
            s_ToFill.Add((script, pair, 0));
            return (pair, script, window);
        }

        /// <summary>
        /// Follows Unity's field rules as written here: an instance field that is not marked
        /// NonSerialized and is either public or marked SerializeField.
        /// </summary>
        static bool IsSerializedField(FieldInfo f) => !f.IsStatic && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        /// <summary>Sets a component's unset object fields as the scene holds them: a child object holding what the field
        /// names, a prefab asset for a prefab field, the scene's one manager for a singleton's type, the window's pair.</summary>
        static void Fill(Component c, UI_CanvasCameraPair pair, int depth)
        {
            // Children go under the window only when c is the pair's own component of its type,
            // such as the forge script on the forge pair. Any other component, such as a workshop
            // row, gets its children under its own object.
            var parent = pair != null && c == pair.GetComponent(c.GetType()) ? pair.PairCanvas.transform.GetChild(0) : c.transform;
            // Walks from c's type up through its base types and stops at the first type from
            // Engine's assembly. DeclaredOnly makes each field come up once, at the type that
            // declares it.
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A field is skipped when it is not serialized or already holds a live Unity
                    // object, and the Unity null check treats destroyed objects as unset. Fields
                    // of other types go on to Make, which returns null for them, so they stay
                    // untouched.
                    if (!IsSerializedField(f) || f.GetValue(c) is UnityEngine.Object o && o != null) continue;
                    var v = f.Name == "ListItemPrefab" ? ListItemPrefab(c, pair, depth) : Make(f.FieldType, f.Name, parent, pair, depth);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static object Make(Type ft, string name, Transform parent, UI_CanvasCameraPair pair, int depth)
        {
            if (ft == typeof(UI_CanvasCameraPair)) return pair;
            // A GameObject field whose name contains "prefab" in any case, such as FoodItemPrefab,
            // becomes a detached asset. Any other GameObject field becomes a UI child of parent.
            if (ft == typeof(GameObject)) return name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0
                ? Engine.BuildAsset(() => Build.Obj(name, null, true)) : Build.Obj(name, parent, ui: true);
            if (ft == typeof(Transform) || ft == typeof(RectTransform)) return Build.Obj(name, parent, ui: true).transform;
            // Non-components and abstract types get null. A Camera is created only at depth 0.
            if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Camera) && depth > 0) return null;
            bool game = ft.Assembly != typeof(Engine).Assembly;
            // Structure fields are never made here; they stay for the explicit wiring.
            if (typeof(BaseDungeonStructure).IsAssignableFrom(ft)) return null;
            // A game singleton is not created. The existing instance in the scene is used,
            // including one on an inactive object.
            if (game && IsSingleton(ft)) return UnityEngine.Object.FindObjectOfType(ft, true);
            // A component already on the pair or on the parent is reused before anything is
            // created.
            var own = (pair != null ? pair.GetComponent(ft) : null) ?? parent.GetComponent(ft);
            if (own != null) return own;
            // This bounds the recursion. A depth-0 Fill creates game components and fills them at
            // depth 1, those create and fill at depth 2, and a depth-2 Fill gets null for game
            // types. Engine types are still created at that depth.
            if (game && depth >= 2) return null;
            // Prefab-named fields and fields ending in "Item" that hold a ListItemObject become
            // detached assets, filled one level deeper.
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name.EndsWith("Item") && typeof(ListItemObject).IsAssignableFrom(ft))
                return Engine.BuildAsset(() =>
                {
                    var a = Build.Obj(name, null, true).AddComponent(ft);
                    if (game) Fill(a, pair, depth + 1);
                    return a;
                });
            // Anything else becomes a new UI child of parent. Game components are filled one level
            // deeper.
            var comp = Build.Obj(name, parent, ui: true).AddComponent(ft);
            if (game) Fill(comp, pair, depth + 1);
            return comp;
        }

        /// <summary>A list view's item prefab: an asset holding the list's item component, put in the scene's object pool.</summary>
        static GameObject ListItemPrefab(Component list, UI_CanvasCameraPair pair, int depth)
        {
            // Walks up from the list's type to its BaseListView<T> base, and T is the item
            // component.
            var t = list.GetType();
            while (!(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(BaseListView<>))) t = t.BaseType;
            var itemType = t.GetGenericArguments()[0];
            var prefab = Engine.BuildAsset(() =>
            {
                var go = Build.Obj(itemType.Name, null, true);
                Fill(go.AddComponent(itemType), pair, depth + 1);
                return go;
            });
            // Only prefabs built before the pool assignment in BuildDungeon end up in the pool.
            s_Pooled.Add(new ObjectPoolItem { Prefab = prefab });
            return prefab;
        }
        static readonly List<ObjectPoolItem> s_Pooled = new List<ObjectPoolItem>();

        /// <summary>
        /// A type counts as a singleton when any of its base types is a Singleton&lt;&gt; or a
        /// generic whose definition name starts with "GameDatabase".
        /// </summary>
        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Singleton<>) || t.GetGenericTypeDefinition().Name.StartsWith("GameDatabase"))) return true;
            return false;
        }

        static void FillAll()
        {
            // Each queued entry is filled with the pair and depth it was queued with. The list is
            // then cleared so that nothing is filled twice.
            foreach (var (c, pair, depth) in s_ToFill) Fill(c, pair, depth);
            s_ToFill.Clear();
        }
    }
}
