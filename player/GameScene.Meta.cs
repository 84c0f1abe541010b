// The GameScene's meta pieces: the in-game item inventory with its usable slots, the tutorial overlay and the
// TutorialManager holding the battle tutorial (progress 0's BATTLE_TUTORIAL: a set block queue, then on wave 1 a
// talk step that locks the special-move button until it ends).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildGameMeta(Canvas hud, ObjectPool pool, GameUIManager gui)
        {
            // the in-game inventory: scrolls in pooled slots, a touch uses one
            var slot = Engine.BuildAsset(() =>
            {
                var go = Build.Obj("UsableInventoryItem", null, true);
                var u = go.With<UI_UsableItem>().Kids("ItemImage", "ItemCountText", "ItemNameText");
                go.With<Image>();
                go.With<Button>().onClick.AddPersistent((UnityAction)u.Use);
                return go;
            });
            // The pool keeps 30 of these slots ready, where PoolItem keeps 3.
            pool.Prefabs = pool.Prefabs.Append(new ObjectPoolItem { Prefab = slot, defaultBufferAmount = 30 }).ToArray();
            Build.Add<UI_InGameItemInventory>("ItemInventory", hud, i => i.itemTypeFilter = ItemTypeFilter.SCROLLS).Kids("MiscItemListParent");

            // the dark-star HUD: a star per requirement (lit by its child) and a turn gauge each
            Build.Add<UI_DarkStarChecker>("DarkStarChecker", hud, d =>
            {
                // Index i pairs star i with gauge i.
                d.DarkStars = Enumerable.Range(0, 3).Select(i => Build.Obj("DarkStar" + i, d, true)).ToArray();
                foreach (var star in d.DarkStars) Build.Obj("Lit", star.transform, true);
                d.GageBar = Enumerable.Range(0, 3).Select(i => Build.Add<Image>("Gage" + i, d)).ToArray();
            });

            // the developer console: the FPS runner on the HUD and its panel, off until a developer opens it with its button, on the board's builder
            var runner = Build.Add<DeveloperConsoleRunner>("DeveloperConsole", hud);
            var dev = Build.Add<DeveloperConsolePanel>("Panel", runner, p =>
            {
                p.runner = runner;
                // This needs the board's BlockBuilder, which the scene setup builds before this
                // method runs; without it the field stays null.
                p.blockBuilder = gui.BlockStageRoot.GetComponentInChildren<BlockBuilder>();
                // The listener passes the toggle itself to UseFPS and ignores the bool.
                p.ToggleFPS = Build.Add<Toggle>("ToggleFPS", p, t => t.onValueChanged.AddPersistent((UnityAction<bool>)(_ => p.UseFPS(t))));
                p.BlockCreatedCountText = Build.Add<Text>("BlockCreatedCountText", p);
            }, active: false);
            runner.consoleSettingDataPanel = dev;
            var open = Button(runner.transform, "OpenButton", () => dev.gameObject.SetActive(true));
            // This listener is added after the one that activates the panel, so on a click the
            // panel shows first and then the board initializes.
            open.onClick.AddPersistent((UnityAction)gui.BlockStageRoot.GetComponentInChildren<BlockStageManager>().Initialize);   // the board takes in the blocks that the console rebuilt
            MetaButton("ShowBlockCreatedCount", dev.transform, dev.ShowBlockCreatedCount);
            MetaButton("BuildToLegacy", dev.transform, dev.BuildToLegacy);
            MetaButton("BuildToPlusVer", dev.transform, dev.BuildToPlusVer);
            MetaButton("GameWin", dev.transform, dev.GameWin);
            MetaButton("GameLose", dev.transform, dev.GameLose);

            BuildTutorialScreen();

            // the battle tutorial
            var tm = Build.Obj("TutorialManager").With<TutorialManager>();
            var battle = Build.Add<TutorialProgressItem>("BATTLE_TUTORIAL", tm, t => t.TutorialId = "BATTLE_TUTORIAL", ui: false);
            // The queue holds three set blocks, in this order.
            var queue = Build.Add<TutorialBlockQueueGenerator>("BlockQueue", battle, q => q.CustomQueueData = new List<Vector3Int> { new Vector3Int(1, 1, 0), new Vector3Int(2, 0, 0), new Vector3Int(1, 2, 0) }, ui: false);
            // This step starts on wave 1.
            var wave = Build.Add<TutorialProgressItemInGame>("Wave1", battle, w => w.StartTutorialWaveNumber = 1, ui: false);
            var locker = Build.Add<TutorialContentsLocker>("LockSpecialMove", wave, l => l.LockTargets = new[] { gui.SpecialMoveButton.gameObject }, ui: false);
            var talk = Build.Add<TutorialPointAndTouchListener>("Talk", wave, s =>
            {
                s.UseMiniDialogue = true;
                s.MiniDialogueId = 2;
                s.finishCondition = TutorialItemFinishCondition.DIALOGUE_END;
                // The locker is a function item of the talk step, not a child, so the special-move
                // lock lasts only for that step.
                s.FunctionItems = new BaseTutorialItem[] { locker };
            }, ui: false);
            // The children are wired here because each holder is created before the items that go
            // under it. The tree is battle → [queue, wave] and wave → [talk], with the queue
            // listed before the wave.
            wave.ChildTutorialItems = new BaseTutorialItem[] { talk };
            battle.ChildTutorialItems = new BaseTutorialItem[] { queue, wave };
            tm.TutorialItems = new[] { battle };
        }

        /// <summary>The tutorial overlay: its own camera and canvas, the dim, the buttons, the pointer and the talk box.</summary>
        static void BuildTutorialScreen()
        {
            var screen = Build.Obj("TutorialScreen").With<TutorialScreen>();
            screen.camera = Build.Add<Camera>("Camera", screen, ui: false);
            screen.canvas = Build.Add<Canvas>("Canvas", screen);
            // These go under the canvas's RectTransform, so KidsIn builds them as UI objects.
            screen.KidsIn(screen.canvas.transform, "DimImage", "DelegateButton", "FinishButton", "TargetPointer", "MiniDialogueBox");
            screen.DelegateButton.gameObject.With<Image>();
            screen.FinishButton.gameObject.With<Image>();
            var box = screen.GetMiniDialoguePlayer().Kids("CharacterImage", "NameText", "dialogueText", "DialogueStateIcon");
            box.gameObject.With<Image>();
            box.gameObject.With<Button>().onClick.AddPersistent((UnityAction)box.OnTouchScreen);
            // There are five places the talk box can be put.
            screen.MiniDialogueBoxPosition = Enumerable.Range(0, 5).Select(i => Build.Obj("DialoguePosition" + i, screen.canvas, true).transform).ToArray();
        }
    }
}
