// The Dungeon scene's town as the game runs it: structures awake before their manager reads them, the villager
// prefab (a Spine monster that walks), the miners' sound, the unseal cut-scene's event, the portal's particles.
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Works on the town after BuildDungeon's FillAll has run, so the fields that Fill created
        /// already exist. BuildSkills has already given the library its OnClickRunPair, so the
        /// library takes part in the info-link loop below. The method finishes by wiring the town
        /// windows and then the defence mode.
        /// </summary>
        static void BuildTown(GameObject town)
        {
            // the manager initialises the structures in its Awake, so they stand before it (their Awake lists their levels)
            town.GetComponentInChildren<DungeonStructureManager>().transform.SetAsLastSibling();
            // Finds the camera by its object name and adds the pixel-perfect extension beside the
            // ProCamera2D components that BuildDungeon put on it.
            GameObject.Find("Main Camera").With<ProCamera2DPixelPerfect>();
            var info = Object.FindObjectOfType<UI_DungeonStructureInfoDialog>(true);
            // The build button sits in the info dialog's window, and the structure image becomes a
            // sibling of that button under the same parent.
            info.BuildButton.onClick.AddPersistent((UnityAction)info.OnButtonClick);
            info.StructureImage = Build.Add<Image>("StructureImage", info.BuildButton.transform.parent);
            // Passing true includes inactive structures, so every structure's unseal particle
            // event fires once, at 1.5 seconds.
            foreach (var s in town.GetComponentsInChildren<BaseDungeonStructure>(true))
                s.unsealEvent.EventTimes = new[] { 1.5f };
            // each building's window links back to the building's info dialog, where it is built and upgraded
            foreach (var s in town.GetComponentsInChildren<BaseDungeonStructure>(true).Where(s => s.OnClickRunPair != null))
            {
                // The link goes on the first child of the window's canvas, which is the window as
                // Pair builds it. Passing a null action leaves the button without an action; Click
                // on the next line adds the linker's handler instead.
                var link = Button(s.OnClickRunPair.PairCanvas.transform.GetChild(0), "StructureInfoButton", null);
                Click(link, link.gameObject.With<UI_DungeonStructureInfoLinker>(l => l.TargetStructure = s).OnLinkTargetStructureInfo);
            }
            // The miners come from BuildDungeon, one per level object of the gold mine. Two levels
            // give two miners here.
            foreach (var w in town.GetComponentsInChildren<SpineGoldMineWorker>(true))
            {
                w.spineAni = w.GetComponent<SkeletonAnimation>();
                // The skeleton data is created in memory, with only the animation names, durations
                // and events that the worker below needs.
                w.spineAni.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
                w.spineAni.skeletonDataAsset.animations = new[]
                {
                    new SkeletonDataAsset.AnimationInfo { name = "atk", duration = 0.6f, events = new[] { new SkeletonDataAsset.EventInfo { name = "hit", time = 0.4f } } },
                    new SkeletonDataAsset.AnimationInfo { name = "idle" }, new SkeletonDataAsset.AnimationInfo { name = "win" },
                };
                // The handler name "hit" has to match the event name in the "atk" animation above,
                // which fires at 0.4 s of that animation's 0.6 s. Each hit calls Mining.
                var hit = new SpineEventHandler { EventName = "hit", OnHandleEvent = new UnityEvent() };
                hit.OnHandleEvent.AddPersistent((UnityAction)w.Mining);
                w.EventHandles = new[] { hit };
                w.MiningSFX = w.gameObject.With<AudioSource>(a => a.clip = new AudioClip { name = "SFX_Mining" });
                // These names have to match the animation names declared on the data asset, or the
                // worker's states find no animation.
                w.spineAnimationNames[(int)CharacterState.ATTACK] = "atk";
                w.spineAnimationNames[(int)CharacterState.IDLE] = "idle";
                w.spineAnimationNames[(int)CharacterState.VICTORY] = "win";
            }
            // Replaces the plain villager prefab that BuildDungeon gave the NPC manager with a
            // full Spine character.
            town.GetComponentInChildren<DungeonNPCManager>().VillagerPrefab = Engine.BuildAsset(() =>
            {
                var v = Build.Obj("Villager");
                v.With<MeshRenderer>(r => r.materials = new[] { new Material(Shader.Find("Spine/Skeleton")) });
                v.With<SkeletonAnimation>(s => s.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>());
                v.AddComponent<CharacterAbility>();
                v.With<HXCharacterController>(c =>
                {
                    c.shadow = Build.Obj("Shadow", v.transform).With<SpriteRenderer>();
                    // Slots 1 and 8 play "walk" and every other slot plays "idle", so a villager
                    // always has a name to play in any state.
                    for (int i = 0; i < c.spineAnimationNames.Length; i++) c.spineAnimationNames[i] = i == 1 || i == 8 ? "walk" : "idle";
                });
                Build.Obj("States", v.transform).AddComponent<MoveStateNode>();
                Build.Obj("Muzzle", v.transform);
                v.AddComponent<VilliageCharacterController>();
                return v;
            });
            // The windows here look up the forge, story map, mine and workshop through the objects
            // that this method and FillAll have set up.
            BuildTownWindows(town);
            BuildDefenseMode();
        }

        /// <summary>The mode select's defence button opens the defence-mode screen, whose map holds an area to select.</summary>
        static void BuildDefenseMode()
        {
            // Passing true lets FindObjectOfType also return components on inactive objects, which
            // the closed windows are.
            var modes = Object.FindObjectOfType<UI_GameModeSelect>(true);
            var defense = Object.FindObjectOfType<UI_DefenseModeManager>(true);
            modes.DefenseModeUI = defense.GetComponent<UI_CanvasCameraPair>();
            modes.TranslateTextID_DEFENCE = "UI_TXT_MODE_DEFENCE";
            // The defence button goes into the mode select's window, next to the story button that
            // BuildSortie added there.
            Button(modes.GetComponent<UI_CanvasCameraPair>().PairCanvas.transform.GetChild(0), "DefenceButton", modes.OnDefenceModeSelect);
            // A default menu item named "Modes" is added under the mode select's menu controller
            // and given that controller as its own.
            Build.Add<MenuUIItem>("Modes", modes.menuController.transform, m => { m.menuController = modes.menuController; m.Default = true; });
            // The defence screen's map gets one area, and its "Selected" marker is built as a UI
            // child.
            var area = Build.Add<WorldAreaItem>("Area", defense.map.transform);
            area.SelectedObject = Build.Obj("Selected", area.transform, ui: true);
        }

        /// <summary>
        /// Wires a handler through AddPersistent, the same call the rest of the builder uses for
        /// events. Because it adds rather than replaces, a button can collect several handlers.
        /// </summary>
        static void Click(Button b, UnityAction a) => b.onClick.AddPersistent(a);

        /// <summary>The town windows' buttons and the objects they work on, as the scene wires them.</summary>
        static void BuildTownWindows(GameObject town)
        {
            // the dark portal: a tap on it opens its window; free and coin draws over the draw table, the skip
            var dp = Object.FindObjectOfType<UI_DarkPortalManager>(true);
            var dpPair = dp.GetComponent<UI_CanvasCameraPair>();
            dp.portal = town.GetComponentInChildren<PortalContoller>();
            // A tap on the portal in the world comes through this collider-backed
            // WorldObjectButton. It adds the portal window's pair to the UI controller.
            var pb = Build.Obj("Button", dp.portal.transform);
            pb.With<Collider2D>();
            pb.With<WorldObjectButton>(b => { b.OnClick = new UnityEvent(); b.OnClick.AddPersistent((UnityAction)(() => UIController.Instance.AddUI(dpPair))); });
            Click(dp.FreeRecallButton, dp.OnRecallButtonClick);
            Click(dp.CoinRecallButton, dp.OnCoinRecallButtonClick);
            Click(dp.SkipButton, dp.OnSkipButtonClick);
            // The closer uses the raycaster of the portal window's own canvas.
            dp.closer.gr = dpPair.PairCanvas.gameObject.With<GraphicRaycaster>();
            dp.closer.gameObject.With<Image>();
            // The draw table is given as data. Each entry holds a comma-separated list of item
            // ids, a count range and a weight (3 for the first entry, 1 for the second).
            dp.GotchaItemArray = new[]
            {
                new GotchaItemSetupData { ItemIdList = "IT_M101, IT_M102, IT_M103", MinCount = 1, MaxCount = 4, Weight = 3 },
                new GotchaItemSetupData { ItemIdList = "IT_X001", MinCount = 2, MaxCount = 5, Weight = 1 },
            };

            // the forge: its character list, weapon sockets, material cells, the blacksmith and the upgrade button
            var forge = Object.FindObjectOfType<UI_ForgeManager>(true);
            var forgePair = forge.GetComponent<UI_CanvasCameraPair>();
            var fwin = forgePair.PairCanvas.transform.GetChild(0);
            // Structure names each structure's object after its id and parents it to the town, so
            // a direct child lookup finds the forge.
            forge.ForgeTransform = town.transform.Find("ds_forge");
            var sel = forge.selector;
            sel.ItemSelectController.Content = sel.Content;
            // The selector's list items are asset prefabs. Fill uses depth 1 and no pair, so their
            // unset fields become their own children, and a click selects the item.
            sel.CharacterSelectItemPrefab = Engine.BuildAsset(() =>
            {
                var go = Build.Obj("CharacterSelectItem", null, true);
                go.With<Image>();
                var item = go.With<UI_CharacterSelectItem>();
                Fill(item, null, 1);
                go.With<Button>().onClick.AddPersistent((UnityAction)item.Select);
                return go;
            });
            // The three sockets unlock at levels i*5, which gives 0, 5 and 10.
            forge.Sockets = Enumerable.Range(0, 3).Select(i => Build.Add<UI_WeaponSocket>("Socket" + i, fwin, x => { x.UnlockLevel = i * 5; Fill(x, forgePair, 1); })).ToArray();
            // Range(1, 2) yields 1 and 2, so there are two requirement cells, Requirement1 and
            // Requirement2.
            forge.UpgradeRequirements = Enumerable.Range(1, 2).Select(i => Build.Add<UI_ItemInfoItem>("Requirement" + i, fwin, x => Fill(x, forgePair, 1))).ToArray();
            Click(forge.UpgradeButton, forge.OnUpgradeButtonClick);
            Button(fwin, "ChangeSocketButton", forge.OnChangeSocketColors);
            var smith = Build.Obj("Blacksmith", forge.ForgeTransform);
            smith.With<MeshRenderer>(r => r.materials = new[] { new Material(Shader.Find("Spine/Skeleton")) });
            smith.With<SkeletonAnimation>(a =>
            {
                a.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
                // The "swing" event fires at 0.5 s of the 0.8 s "atk" animation.
                a.skeletonDataAsset.animations = new[]
                {
                    new SkeletonDataAsset.AnimationInfo { name = "atk", duration = 0.8f, events = new[] { new SkeletonDataAsset.EventInfo { name = "swing", time = 0.5f } } },
                    new SkeletonDataAsset.AnimationInfo { name = "idle" },
                };
            });
            // The controller maps the attack and idle states to the two animations declared just
            // above.
            var ctl = smith.With<HXCharacterController>(c =>
            {
                c.spineAnimationNames[(int)CharacterState.ATTACK] = "atk";
                c.spineAnimationNames[(int)CharacterState.IDLE] = "idle";
            });
            // The blacksmith now lives under the forge structure in the town, with its own
            // controller, hit particles and audio source.
            forge.blacksmith = smith.With<SkeletonBlackSmith>(b =>
            {
                b.controller = ctl;
                b.HitEffect = Build.Add<ParticleSystem>("HitEffect", smith.transform, null, ui: false);
                b.HitSFX = smith.With<AudioSource>();
            });
            // Fill had filled the forge's blacksmith field with a "blacksmith" child under the
            // window, because the script is the pair's own. Now that the field points to the
            // town's smith, that window child is removed.
            Object.DestroyImmediate(fwin.Find("blacksmith").gameObject);

            // the main screen's dungeon button opens the contents menu (the sanctum); its close button goes back
            var contents = Object.FindObjectOfType<UI_MainContentsMenus>(true);
            // MainGameUI is the main pair's canvas, so its first child is the main window.
            var mainWin = Object.FindObjectOfType<UIController>(true).MainGameUI.transform.GetChild(0);
            // The key matches the PairKey that Pair gave the contents-menu window.
            Button(mainWin, "DungeonButton", () => UIController.Instance.AddUI("contents_menu"));
            Button(contents.GetComponent<UI_CanvasCameraPair>().PairCanvas.transform.GetChild(0), "CloseButton", contents.CloseButtonClick);

            // the story map: per episode a start point, two stage areas and an end point on the world map
            var story = Object.FindObjectOfType<UI_StoryModeSelectManager>(true);
            var map = town.GetComponentInChildren<WorldMap>();
            // The story window's own world map object is removed, and the town's WorldMap from
            // BuildDungeon takes its place.
            Object.DestroyImmediate(story.worldMap.gameObject);
            story.worldMap = map;
            map.Character = Build.Obj("Character", map.transform).transform;
            story.EpisodeDataArray = new[] { 1, 2 }.Select(ep =>
            {
                var root = Build.Obj("Ep" + ep, map.transform).transform;
                // Each episode's root stands 20 units above the previous one: episode 1 at y 0 and
                // episode 2 at y 20.
                root.position = new Vector3(0, (ep - 1) * 20, 0);
                // Each area is given as name, sub-id and area type. The sub-ids are 0, 1, 2 and 4,
                // and the end point takes 4.
                foreach (var (name, sub, type) in new[] { ("StartPoint", 0, WorldAreaType.STARTING_POINT), ("Area1", 1, WorldAreaType.STAGE),
                    ("Area2", 2, WorldAreaType.STAGE), ("EndPoint", 4, WorldAreaType.END_POINT) })
                    Build.Add<WorldAreaItem>(name, root, a =>
                    {
                        a.EpisodeId = ep; a.EpisodeSubId = sub; a.AreaType = type; a.Name = name;
                        a.LockObject = Build.Obj("Lock", a.transform);
                        // The selection marker and the unlock effect start inactive, while the
                        // lock starts active.
                        a.SelectedObject = Build.Obj("Selected", a.transform, active: false);
                        a.UnlockEffect = Build.Add<ParticleSystem>("UnlockEffect", a.transform, null, ui: false, active: false);
                    }, ui: false);
                // Only sub-areas 1 and 2 get data, which matches the two STAGE areas. For example,
                // episode 2's first area gets "AREA_NAME_2_1".
                return new EpisodeData
                {
                    EpisodeId = ep, EpisodeTitleTextId = "EPISODE_TITLE_" + ep, EpisodePositionOnWorldMap = root,
                    SubAreas = new[] { 1, 2 }.Select(sub => new EpisodeSubAreaData { EpisodeSubId = sub, AreaNameTextId = $"AREA_NAME_{ep}_{sub}" }).ToArray(),
                };
            }).ToArray();
            Click(story.UpButton, story.OnUpButtonClick);
            Click(story.DownButton, story.OnDownButtonClick);

            // the gold mine's collect button
            var mine = Object.FindObjectOfType<UI_GoldMineManager>(true);
            // The handler's name is used as it stands on UI_GoldMineManager.
            Click(mine.AcquisitionButton, mine.OnAqquisitionButtonClick);

            // the workshop's worker rows under its list root, each with its job and buttons
            var shop = Object.FindObjectOfType<UI_Workshop>(true);
            var shopPair = shop.GetComponent<UI_CanvasCameraPair>();
            // Each tuple is worker id, item id, running minutes, lumber and iron. For example,
            // worker "303" makes IT_W001 in 30 minutes with 20 lumber and 10 iron.
            var rows = new[] { ("303", "IT_W001", 30, 20, 10), ("101", "IT_W002", 120, 60, 40) };
            for (int i = 0; i < rows.Length; i++)
            {
                var (worker, item, min, lumber, iron) = rows[i];
                // The ids, time and amounts are set before Fill. Fill only sets unset object
                // fields, so it leaves these values alone.
                var row = Build.Add<UI_WorkerItem>("Worker" + i, shop.WorkerItemListRoot, w =>
                {
                    w.WorkerId = worker; w.ItemId = item; w.RunningTimeMin = min;
                    w.InitLumberProductionAmount = lumber; w.InitIronOreProductionAmount = iron;
                });
                // Fill creates the row's four buttons as children of the row, because the row is
                // not the pair's own script. The Click calls below therefore have to come after
                // it.
                Fill(row, shopPair, 1);
                Click(row.StartButton, row.OnStartButtonClick);
                Click(row.CancelButton, row.OnCancelButtonClick);
                Click(row.FinishButton, row.OnFinishButtonClick);
                Click(row.FinishImmediatelyButton, row.OnFinishImmediatelyButtonClick);
            }
        }
    }
}
