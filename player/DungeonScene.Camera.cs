// The Dungeon scene's camera pieces: the story map's camera focus, the sanctum menu that changes the lobby's place
// (UI_GameMenu), the old main UI following the camera's height (LobbyMainUI) and menu stack (MenuNavigationBarController),
// the lobby tutorial's start.
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The old main UI's own camera: pan and zoom, no target to follow, so its slide stays where it ends.</summary>
        static void MainUICamera(LobbyMainUI ui)
        {
            var cam = Build.Obj("MainUICamera");
            ui.mainUICamera = cam.With<Camera>(c => c.orthographic = true);
            cam.With<ProCamera2D>();
            ui.panAndZoom = cam.With<ProCamera2DPanAndZoom>();
        }

        static void BuildLobbyCamera(LobbyManager lobby, UI_CanvasCameraPair main, UI_StoryModeSelectManager story)
        {
            // UIController.Start closes every window, and the forge's, gold mine's and portal's close handlers then reset
            // the camera's targets: the focus lives in the main UI, which the scene keeps off until the camera arrives
            var win = main.PairCanvas.transform.GetChild(0);
            story.worldMap.transform.position = new Vector3(0, 40, 0);
            Build.Obj("StoryMapFocus", win, ui: true).With<CameraFocusTarget>(c => { c.pair = story.pair; c.MainCamera = lobby.MainCamera; c.ZoomTarget = story.CameraTarget; });
            main.PairCanvas.gameObject.SetActive(false);

            // the sanctum's main menu: to the dungeon below, to the sanctum above
            var dungeonSpot = Build.Obj("DungeonSpot").transform;
            var sanctumSpot = Build.Obj("SanctumSpot").transform;
            sanctumSpot.position = new Vector3(0, 12, 0);
            var menu = Pair<UI_GameMenu>(lobby.uiController.transform, "main_sanctum");
            Button(menu.window, "ToDungeon", () => menu.script.ToDungeon(dungeonSpot));
            Button(menu.window, "ToSanctum", () => menu.script.ToSanctum(sanctumSpot));
            MenuEntry(lobby.uiController.MenuBar.transform, "Sanctum", menu.pair);

            // the old main UI: the top menu above the slide line, the bottom one below; its buttons slide its camera
            var old = main.GetComponent<LobbyMainUI>();
            old.TopPosition = sanctumSpot;
            old.BottomPosition = dungeonSpot;
            old.SubMenuButtons = new Button[0];
            Click(old.SlideUpButton, old.MoveToTop);
            Click(old.SlideDownButton, old.MoveToBottom);
            FillAll();

            // the mode select's menu stack: the mode list, and the boss page it opens; the bar's back and close buttons
            var nav = Object.FindObjectOfType<UI_GameModeSelect>(true).menuController;
            var modes = nav.GetComponentInChildren<MenuUIItem>(true);
            var boss = Build.Add<MenuUIItem>("BossPage", nav.transform, m => m.menuController = nav);
            Button(modes.transform, "BossPageButton", () => nav.AddUI(boss));
            Click(nav.backButton, nav.Back);
            Click(nav.closeButton, nav.Close);

            // the lobby tutorial (progress 1's): it sets the town to the dungeon, then talks until the finish button
            BuildTutorialScreen();
            var tm = Build.Obj("TutorialManager").With<TutorialManager>();
            var lobbyTutorial = Build.Add<TutorialProgressItem>("LOBBY_TUTORIAL", tm, t => t.TutorialId = "LOBBY_TUTORIAL", ui: false);
            var setting = Build.Add<TutorialStartSettingOnLobby>("StartSetting", lobbyTutorial, s => s.SetDungeon = true, ui: false);
            lobbyTutorial.ChildTutorialItems = new BaseTutorialItem[] { Build.Add<TutorialPointAndTouchListener>("Finish", lobbyTutorial, s =>
            {
                s.finishCondition = TutorialItemFinishCondition.PRESS_FINISH_BUTTON;
                s.UseMiniDialogue = true;
                s.MiniDialogueId = 2;
                s.FunctionItems = new BaseTutorialItem[] { setting };
            }, ui: false) };
            tm.TutorialItems = new[] { lobbyTutorial };
        }
    }
}
