// The GameScene: a stage's match (PlayManager and its managers, the hexagon board, the battle, the HUD, the camera,
// the background, the title card and the result, game-over, pause and modal dialogs) and the prefabs it loads by path.
using System;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterGameScene()
        {
            // Registers the scene builder, then the factories for characters, backgrounds and
            // projectiles that the scene loads by path.
            SceneManager.Register("GameScene", BuildGameScene);
            foreach (var id in new[] { "Beelzevela", "Astaroth" })
                Resources.RegisterPrefab("PlayerCharacter/" + id, () => Character(id, id.ToLower() + "_SkeletonData", true, id == "Beelzevela"));
            // The backgrounds are the three fixed ids plus every name in
            // BackgroundManager.BackgroundIds, all with dungeon BGM.
            foreach (var id in new[] { "BG_FOREST", "BG_CAVE", "BG_CASTLE" }.Concat(Enum.GetNames(typeof(BackgroundManager.BackgroundIds))))
                Resources.RegisterPrefab("Backgrounds/" + id, () => Build.Obj(id).With<BackgroundItem>(b => { b.Id = id; b.StageBGM = BGM.DUNGEON_UNDERGROUND; }).gameObject);
            foreach (var id in new[] { "Arrow", "Fireball" })
                Resources.RegisterPrefab(Prefixes.ProjectileResourcePath + id, () => Projectile(id));
        }

        /// <summary>Children named after the fields of c, typed as the fields are, set into them.</summary>
        static T Kids<T>(this T c, params string[] fields) where T : Component => c.KidsIn(c.transform, fields);
        /// <summary>
        /// For each name, the field is found on c's type or one of its base types, and a same-named
        /// child is created under parent, as a UI object when parent is a RectTransform. A
        /// GameObject field gets the child, a Transform-typed field its transform, a Sprite field a
        /// new Sprite (the child is then destroyed at once), and any other type a component of the
        /// field's type. c is returned for chaining.
        /// </summary>
        static T KidsIn<T>(this T c, Transform parent, params string[] fields) where T : Component
        {
            foreach (var name in fields)
            {
                var f = Field(c.GetType(), name);
                var go = Build.Obj(name, parent, parent is RectTransform);
                var t = f.FieldType;
                object v = t == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(t) ? go.transform : t == typeof(Sprite) ? new Sprite() : (object)go.AddComponent(t);
                if (t == typeof(Sprite)) UnityEngine.Object.DestroyImmediate(go);
                f.SetValue(c, v);
            }
            return c;
        }
        static FieldInfo Field(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                // DeclaredOnly, checked at each level of the hierarchy, is what lets private
                // fields of base classes be found.
                var f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            // An unknown field name fails here with the name in the exception rather than silently
            // skipping.
            throw new MissingFieldException(name);
        }
        static T Get<T>(this Component c, string name) => (T)Field(c.GetType(), name).GetValue(c);

        static UI_GageBar Gage(this UI_GageBar g) => g.Kids("Background", "BarBackground", "Bar", "AmountTMText");
        static T StatusBar<T>(this T b) where T : CharacterStatusBar
        {
            b.Kids("hpGage", "spGage", "apNumber", "apBG", "AlertImage", "AlertImage2", "BuffListRoot");
            // An existing Canvas is reused, and one is added only when GetComponent yields null.
            b.canvas = b.GetComponent<Canvas>() ?? b.gameObject.AddComponent<Canvas>();
            // Kids has just added these as UI_GageBar components, so Gage can fill in their
            // children.
            b.hpGage.Gage(); b.spGage.Gage();
            return b;
        }

        /// <summary>A UIController pair with its script T: its camera and its canvas, whose first child (the panel) holds the fields.</summary>
        static T Pair<T>(Transform root, string key, string name, params string[] fields) where T : Component
        {
            // The pair object itself is not UI; the camera and canvas are its children.
            var pair = Build.Add<UI_CanvasCameraPair>(name, root, p => p.PairKey = key, ui: false);
            pair.PairCamera = Build.Add<Camera>("Camera", pair, ui: false);
            pair.PairCanvas = Build.Add<Canvas>("Canvas", pair);
            // T sits on the pair object, while its fields are built under Panel, the canvas's
            // first child. The pause panel later reaches that panel by GetChild(0).
            return pair.gameObject.With<T>().KidsIn(Build.Obj("Panel", pair.PairCanvas, true).transform, fields);
        }

        static void BuildGameScene()
        {
            // camera
            var cam = Build.MainCamera();
            var pro = cam.With<ProCamera2D>();
            cam.AddComponent<ProCamera2DShake>();
            cam.AddComponent<ProCamera2DPixelPerfect>();
            cam.AddComponent<ProCamera2DTransitionsFX>();
            var camCtl = Build.Add<CameraController>("CameraController", null, c => { c.GameViewCamera = pro; }, ui: false);
            camCtl.Kids("ZoomTrigger");
            camCtl.zoomItem = new CameraModeZoomLevelItem[7];
            // The array starts with seven null slots, so each item is constructed explicitly.
            for (int i = 0; i < camCtl.zoomItem.Length; i++) camCtl.zoomItem[i] = new CameraModeZoomLevelItem();

            var ui = Build.Add<UIController>("UIController", null, ui: false);
            Build.Add<EventSystem>("EventSystem", null, ui: false);
            Build.Add<BackgroundManager>("BackgroundManager", null, ui: false);
            Build.Add<Effects>("Effects", null, ui: false);
            Build.Add<WorldUIManager>("WorldUIManager", null, ui: false);
            Build.Add<PlayDataController>("PlayDataController", null, ui: false);
            Build.Add<HXCommandQueue>("HXCommandQueue", null, ui: false);
            // There are eight weights, indexed 0 to 7.
            Build.Add<NumberGenerator>("NumberGenerator", null, ui: false, init: n => n.numberChance = new float[] { 0, 10, 10, 8, 6, 4, 2, 1 });

            // pools
            var pool = Build.Add<ObjectPool>("ObjectPool", null, ui: false);
            // Order matters: index 2 must stay the DropItem, since PlayManager's DroppedItemPrefab
            // reads Prefabs[2] below.
            pool.Prefabs = new[]
            {
                PoolItem(StatusBarPrefab()),
                PoolItem(Engine.BuildAsset(() => Build.Obj("RaisingText", ui: true).With<RaisingText>().Kids("text", "IconImage").gameObject)),
                PoolItem(Engine.BuildAsset(() => Build.Obj("DropItem").With<DropItem>().Kids("itemSprite", "dropEffect").gameObject)),
            };

            // HUD
            var hud = Build.Add<Canvas>("GameUI", null);
            var gui = Build.Add<GameUIManager>("GameUIManager", hud).Kids("UIRoot", "PlayerStatusBar", "ArcanaSystemMP", "SpecialSkillBG", "SpecialMoveButton",
                "DamageEffectScreen", "TopUIRoot", "BlockStageRoot", "TileParent", "LowHPAlarmImage", "PuzzleFullImage", "EnemyAttackAlarmImage",
                "SummoningModeUIRoot", "OrbOfDestructionGageBar", "EnemyStatusBar", "BossApearPanel", "WaveCountText", "TurnCountText",
                "PlayerCharacterImage", "PlayerCharacterTextBallonText", "LootedItemInfoPanel", "lootedItemInfo", "LootedItemPanelText",
                "AttackPowerUI", "DamageText", "Text_ComboCount", "puzzleScreen", "PuzzleProgressPanelRoot", "PuzzleProgressIconImage",
                "StageClearText", "puzzleSkillPreparePanel", "SkillEffectPanel", "SkillEffectName", "ScreenCurtain", "BattleWaveNumberBG",
                "BattleWaveNumberText");
            gui.SpecialMoveButton.gameObject.AddComponent<Image>();
            gui.PlayerStatusBar.StatusBar().Kids("PortraitImage", "PortraitBG", "NameText");
            gui.EnemyStatusBar.StatusBar().Kids("PortraitImage", "PortraitBG", "NameText");
            gui.ArcanaSystemMP.Gage(); gui.OrbOfDestructionGageBar.Gage();
            // false keeps the text's local position when it moves under its background.
            gui.BattleWaveNumberText.transform.SetParent(gui.BattleWaveNumberBG.transform, false);
            Build.Add<ArcanaSystem>("ArcanaSystem", hud, a => a.ManaGageBar = gui.ArcanaSystemMP, ui: false);

            // the board
            var board = Build.Add<BlockStageManager>("BlockStage", gui.BlockStageRoot);
            ((RectTransform)board.transform).sizeDelta = new Vector2(1080, 820);
            // The board and its builder get the same coordinate range, -3 to 3 on each axis.
            board.blockMaxCoordinate = new Vector3Int(3, 3, 3);
            board.blockMinCoordinate = new Vector3Int(-3, -3, -3);
            board.blockBuilder = board.gameObject.With<BlockBuilder>(b =>
            {
                b.SpawnParent = board.transform; b.hexagonBlockPrefab = HexagonBlockPrefab();
                b.blockMaxCoordinate = board.blockMaxCoordinate; b.blockMinCoordinate = board.blockMinCoordinate;
            });
            var bim = Build.Add<BlockInterfaceManager>("BlockInterfaceManager", gui.BlockStageRoot);
            bim.guideBlockManager = Build.Add<GuideBlockManager>("GuideBlocks", bim, g => g.guideBlockPrefab = Engine.BuildAsset(() => Build.Obj("GuideBlock", ui: true).With<GuideBlock>().gameObject));
            bim.guideBlockManager.guideBlockParent = bim.guideBlockManager.transform;
            // The block interface uses the main camera as its canvas camera.
            bim.CanvasCamera = cam.GetComponent<Camera>();

            // managers
            var pm = Build.Add<PlayManager>("PlayManager", null, ui: false);
            pm.PlayerCharacterParent = Build.Obj("Characters");
            pm.PlayerCharaterDefaultTransform = Build.Obj("PlayerPosition").transform;
            pm.puzzleManager = Build.Add<PuzzleProcessManager>("PuzzleProcessManager", pm, ui: false);
            pm.battleManager = Build.Add<BattleManager>("BattleManager", pm, ui: false);
            pm.blockMonsterManager = Build.Add<BlockMonsterManager>("BlockMonsterManager", pm, ui: false);
            pm.blockSkillManager = Build.Add<BlockSkillManager>("BlockSkillManager", pm, ui: false);
            // These parents must exist before BuildSkills, which places the item skill under
            // SkillSlotsParent and the enemy skills under EnemySkillsParent.
            pm.skillManager = Build.Add<SkillManager>("SkillManager", pm, ui: false).Kids("SkillSlotsParent", "EnemySkillsParent", "BlockSkillsParent", "PuzzleSkillParent", "ItemSkilParent");
            pm.skillManager.SkillItemPrefab = Engine.BuildAsset(() => Build.Obj("Skill").With<Skill>());
            pm.nextBlockManager = Build.Add<NextBlockManager>("NextBlockManager", gui.BlockStageRoot);
            pm.orbManager = Build.Add<OrbOfDestructionManager>("OrbOfDestructionManager", pm, ui: false).Kids("Orb");
            pm.DroppedItemPrefab = pool.Prefabs[2].Prefab.GetComponent<DropItem>();
            var bm = pm.battleManager;
            bm.battleMonsterManager = Build.Add<BattleMonsterManager>("BattleMonsterManager", bm, ui: false).Kids("BattleMonsterPoolParent", "TestMonsterPool");
            bm.enemyManager = Build.Add<EnemyManager>("EnemyManager", bm, ui: false).Kids("EnemyPositionParent", "EnemyPoolParent", "CurrentEnemyParent", "TestEnemyPool");
            // Both managers share one melee prefab and one ranged prefab, each built with skeleton
            // "303" and as a non-player.
            bm.battleMonsterManager.meleeAttackCharacterPrefab = bm.enemyManager.meleeAttackCharacterPrefab = Engine.BuildAsset(() => Character("Melee", "303", false, true));
            bm.battleMonsterManager.rangeAttackCharacterPrefab = bm.enemyManager.rangeAttackCharacterPrefab = Engine.BuildAsset(() => Character("Range", "303", false, false));
            var abm = Build.Add<AttackBlockManager>("AttackBlockManager", gui.TopUIRoot).Kids("AttackReadyImage");
            abm.AttackBlocks = new UI_AttackBlock[3];
            // Three attack blocks are created, each with a background and a number image.
            for (int i = 0; i < 3; i++) abm.AttackBlocks[i] = Build.Add<UI_AttackBlock>("AttackBlock" + i, abm).Kids("BackgroundImage", "NumberImage");

            // dialogs
            var title = Pair<UI_GameTitlePanel>(ui.transform, "game_title", "GameTitle", "TitleText", "SubTitleText", "dimBG", "contentParent");
            var over = Pair<UI_GameOver>(ui.transform, "dialog_gameover", "GameOver", "GaafImage", "TextBallonImage", "BallonText", "LoseText",
                "ChracterUpgradePanel", "MonsterBlockUpgradePanel", "WeaponUpgradePanel", "ToDungeonButton");
            // Pause declares no fields, so the empty Panel from Pair is fetched with GetChild(0)
            // to hold the two buttons added at the end.
            var pause = Pair<UI_PausePanel>(ui.transform, "pause_panel", "PausePanel").GetComponent<UI_CanvasCameraPair>().PairCanvas.transform.GetChild(0);
            var modal = Pair<UI_ModalDialog>(ui.transform, "modal", "ModalDialog", "ContentsImageRoot", "TitleText", "ContentText", "OKButton", "CancelButton");
            // Each KidsIn call returns the modal, so the image and button texts chain under their
            // own roots.
            modal.KidsIn(modal.ContentsImageRoot.transform, "ContentsImage").KidsIn(modal.OKButton.transform, "OKText").KidsIn(modal.CancelButton.transform, "NoText");
            modal.canCamPair = modal.GetComponent<UI_CanvasCameraPair>();
            modal.canCamPair.IsModalDialog = true;
            // The modal is a modal pair and does not hide when another pair is added.
            modal.canCamPair.HideOnOtherPairAdded = false;
            modal.OKButton.onClick.AddPersistent((UnityAction)modal.OnYesClick);
            modal.CancelButton.onClick.AddPersistent((UnityAction)modal.OnNoClick);
            var result = Pair<UI_GameResultDialog>(ui.transform, "game_result", "GameResult", "popupPanel", "dim", "StageNameText", "StageClearUIText",
                "TurnCountText", "ScoreText", "PlayerLevelText", "ExpGage", "GameResultPanel", "RewardCalculatePanel", "RewardItemListRoot",
                "NoItemText", "ToDungeonButton", "RetryButton", "NextStageButton");
            result.ExpGage.Gage();
            result.levelupDialog = Pair<UI_LevelupDialog>(ui.transform, "dialog_levelup", "LevelupDialog", "DimImage", "DialogImage", "LevelText",
                "ArcanaPowerText", "AddAtkText", "AddHPText", "OkButton", "LevelUpEventSFX");
            BuildGameDialogue(ui.transform);
            result.GameResultPanel.AddComponent<Image>();
            result.MainCamera = cam.GetComponent<Camera>();
            // Each of the three stars gets a Shine child and an inactive Glow child, plus a
            // requirement text of its own.
            result.stars = new GameObject[3];
            result.starRequirements = new TranslateUITextMeshPro[3];
            for (int i = 0; i < 3; i++)
            {
                result.stars[i] = Build.Add<Image>("Star" + i, result.GameResultPanel.transform).gameObject;
                Build.Obj("Shine", result.stars[i].transform, true, false); Build.Add<Image>("Glow", result.stars[i].transform, active: false);
                result.starRequirements[i] = Build.Add<TranslateUITextMeshPro>("StarRequirement" + i, result.GameResultPanel.transform);
            }
            result.RewardItemPrefab = Engine.BuildAsset(() => Build.Obj("RewardItem", ui: true).With<UI_ItemInfoItem>().Kids("ItemImage", "ItemCountText", "ItemNameText"));
            result.RetryButton.onClick.AddPersistent((UnityAction)pm.RestartGame);
            result.ToDungeonButton.onClick.AddPersistent((UnityAction)pm.QuitGame);
            result.NextStageButton.onClick.AddPersistent((UnityAction)result.ToNextStage);
            over.ToDungeonButton.onClick.AddPersistent((UnityAction)pm.QuitGame);
            var levelup = result.levelupDialog.GetComponent<UI_CanvasCameraPair>();
            // The lambda captures the level-up pair, so OK closes that dialog through
            // UIController.Instance.
            result.levelupDialog.OkButton.onClick.AddPersistent((UnityAction)(() => UIController.Instance.CloseUI(levelup)));
            Button(pause, "RetryButton", pm.RestartGame);
            Button(pause, "ToDungeonButton", pm.QuitGame);
            // The remaining builders run in this order. BuildSkills needs the managers, the HUD
            // and the pool built above, and BuildGameUi runs last, over the pool as EnemySkills
            // left it.
            BuildPuzzle(hud, pm, pool);
            BuildSkills(pm, gui, hud.transform);
            BuildBattle();
            GameFlow(pm);
            BuildGameMeta(hud, pool, gui);
            BuildGameUi(gui, pool);
        }

        /// <summary>
        /// Every pooled prefab is given a default buffer of 3.
        /// </summary>
        static ObjectPoolItem PoolItem(GameObject prefab) => new ObjectPoolItem { Prefab = prefab, defaultBufferAmount = 3 };

        static GameObject StatusBarPrefab() => Engine.BuildAsset(() => Build.Obj("CharacterStatusBar", ui: true).With<CharacterStatusBar>().StatusBar().gameObject);

        static GameObject HexagonBlockPrefab() => Engine.BuildAsset(() =>
        {
            var go = Build.Obj("HexagonBlock", ui: true);
            ((RectTransform)go.transform).sizeDelta = new Vector2(130, 150);
            go.AddComponent<Image>();
            var b = go.With<HexagonBlock>().Kids("blockImage", "BlockOutlineImage", "CoverImage", "blockEdgeEffectImage", "monsterBlock", "blockDataText");
            b.monsterBlock.BackgroundImage = b.monsterBlock.gameObject.AddComponent<Image>();
            b.monsterBlock.Kids("LevelText", "LevelTextDot", "MonsterImage", "edgeImage", "LevelEdgeImage", "UpgradeEdgeImage", "AttackBlockIconImage");
            PuzzleBlockParts(b);
            return go;
        });

        /// <summary>A battle character: Spine body, ability, controller with its state nodes, skills and AI.</summary>
        static GameObject Character(string name, string skeleton, bool player, bool melee)
        {
            var go = Build.Obj(name);
            if (player) go.tag = "Player";
            go.With<MeshRenderer>(r => r.materials = new[] { new Material(Shader.Find("Spine/Skeleton")) });
            // When the load yields null, an empty SkeletonDataAsset instance is used instead.
            go.With<SkeletonAnimation>(s => s.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(skeleton) ?? ScriptableObject.CreateInstance<SkeletonDataAsset>());
            go.AddComponent<CharacterAbility>();
            go.With<HXCharacterController>(c => c.IsPlayerCharacter = player);
            var states = Build.Obj("States", go.transform);
            states.AddComponent<MoveStateNode>();
            states.AddComponent<SummoningStateNode>();
            states.AddComponent<ReturningStateNode>();
            var muzzle = Build.Obj("Muzzle", go.transform).transform;
            // Both kinds get a Muzzle object, but only the ranged attack node is given it.
            if (melee) states.AddComponent<MeleeAttackStateNode>(); else states.AddComponent<RangeAttackStateNode>().muzzle = muzzle;
            var ch = go.With<HXCharacterBehaviour>();
            if (player)
            {
                var skills = go.With<HXPlayerCharacterSkill>(s => s.playerSkillsParent = Build.Obj("Skills", go.transform).transform);
                // The active skill is Bloodlust (101) for melee characters and ShadowStrike (111)
                // otherwise; PlayerSkills numbers the passives after these.
                skills.ActiveSkill = melee ? Build.Obj("Bloodlust", go.transform).With<SkillBloodlust>(k => k.skill_id = 101)
                    : (HXBaseActiveSkill)Build.Obj("ShadowStrike", go.transform).With<SkillShadowStrike>(k => k.skill_id = 111);
                go.AddComponent<HXPlayerCharacterAI>();
                PlayerSkills(skills, ch, melee);
                ch.summoningPoints = Build.Obj("SummoningPoints", go.transform);
                ch.enemyPositions = Build.Obj("EnemyPositions", go.transform);
                for (int i = 0; i < 3; i++)
                    Build.Obj("Position" + i, ch.enemyPositions.transform).transform.localPosition = new Vector3(6 + i, 0, 0);
                for (int i = 0; i < 3 * 7; i++)   // a point for each summon of one move: each block of the group can chain up to the top level 7
                    Build.Obj("Point" + i, ch.summoningPoints.transform).transform.localPosition = new Vector3(1 + i % 3, 0.3f * (i / 3), 0);
            }
            else
            {
                go.AddComponent<HXEnemyCharacterSkill>();
                go.AddComponent<HXEnemyCharacerAI>();
            }
            // Enemy characters take the else branch and get enemy skill and AI components instead
            // of player skills.
            CharacterBattle(go);
            return go;
        }
    }
}
