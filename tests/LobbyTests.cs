/*
 * Checks the town lobby's camera and menus through player commands: the story map's camera focus,
 * the sanctum menu's moves between the two lobby places, the old main UI's slide buttons, the
 * mode-select page stack, and the lobby tutorial. Each test loads the town with LoadTown from
 * GameTest, clicks UI paths or presses keys through Do, waits, and then reads the main camera,
 * LobbyManager, UIController and AudioManager. Camera heights are compared as y positions: 0 for
 * the dungeon, 12 for the sanctum and the slid-up view, and 40 for the story map.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LobbyTests : GameTest
    {
        /// <summary>
        /// This is the main camera's position as read at each call, so every check sees where the
        /// camera has moved by then.
        /// </summary>
        static Vector3 CameraAt => Camera.main.transform.position;

        [Fact]
        public void StoryMapFocusesTheCameraOnItsEpisodeAndItsCloseBringsItBack()
        {
            LoadTown();
            Do("click UI/main/Canvas/Window/MenuBar/StoryMap");
            Do("wait 2");
            Assert.Equal("story_mode", UIController.Instance.Peek().PairKey);
            // The story map raises the camera to y 40, compared to two decimals, at a
            // pixel-perfect zoom of 2.
            Assert.Equal(40f, CameraAt.y, 2);
            Assert.Equal(2f, Camera.main.GetComponent<ProCamera2DPixelPerfect>().Zoom);
            Do("key Escape");
            Do("wait 1");
            // Escape closes the story map, leaving the UI stack empty, and the camera returns to y
            // 0.
            Assert.Null(UIController.Instance.Peek());
            Assert.Equal(0f, CameraAt.y, 2);
        }

        /// <summary>Opens the sanctum menu from the menu bar and takes one of its places.</summary>
        static void GoTo(string place)
        {
            Do("click UI/main/Canvas/Window/MenuBar/Sanctum");
            Do("wait 2");
            Do("click UI/main_sanctum/Canvas/Window/" + place);
            // Three seconds give the camera time to finish moving to the chosen place.
            Do("wait 3");
        }

        /// <summary>
        /// True when c is its parent's last child. In Unity UI the last sibling is drawn on top, so
        /// this tells which slide button is in front.
        /// </summary>
        static bool Last(Component c) => c.transform.GetSiblingIndex() == c.transform.parent.childCount - 1;

        [Fact]
        public void SanctumMenuMovesTheLobbyBetweenDungeonAndSanctum()
        {
            LoadTown();
            GoTo("ToSanctum");
            // In the sanctum the camera stands at y 12 and the sanctum menu has closed.
            Assert.Equal((LobbyManager.LobbyPlace.SANCTUM, 12f), (LobbyManager.Instance.CurrentLobbyPlace, CameraAt.y));
            Assert.Null(UIController.Instance.Peek());
            GoTo("ToSanctum");   // already there: the menu stays
            Assert.Equal("main_sanctum", UIController.Instance.Peek().PairKey);
            Do("click UI/main_sanctum/Canvas/Window/ToDungeon");
            Do("wait 3");
            Assert.Equal((LobbyManager.LobbyPlace.DUNGEON, 0f), (LobbyManager.Instance.CurrentLobbyPlace, CameraAt.y));
        }

        [Fact]
        public void OldMainUiSlideButtonsMoveItsCameraAndSwitchItsMenusAndMusic()
        {
            LoadTown();
            var ui = LobbyMainUI.Instance;
            Do("click UI/main/Canvas/Window/SlideUpButton");
            Do("wait 2");
            // Sliding up brings the slide-down button to the front, turns on pan-and-zoom and
            // switches to the village music.
            Assert.True(Last(ui.SlideDownButton) && ui.panAndZoom.enabled && AudioManager.Instance.IsCurrentPlayingBGM(BGM.DUNGEON_VILLAGE));
            // The main UI camera rises to 12 while the main camera stays at 0.
            Assert.Equal((12f, 0f), (ui.mainUICamera.transform.position.y, CameraAt.y));
            Do("click UI/main/Canvas/Window/SlideDownButton");
            // Five seconds are given for the slide back down.
            Do("wait 5");
            Assert.True(Last(ui.SlideUpButton) && ui.panAndZoom.enabled && AudioManager.Instance.IsCurrentPlayingBGM(BGM.DUNGEON_UNDERGROUND));
            Assert.Equal(0f, ui.mainUICamera.transform.position.y);
        }

        [Fact]
        public void ModeSelectMenuStackOpensAPageAndBackKeyPopsItThenClosesTheWindow()
        {
            LoadTown();
            Do("click UI/main/Canvas/Window/MenuBar/Sortie");
            Do("wait 1");
            var nav = Object.FindObjectOfType<UI_GameModeSelect>().menuController;
            var (modes, boss) = (nav.transform.Find("Modes").gameObject, nav.transform.Find("BossPage").gameObject);
            Do("click UI/mode_select/Canvas/Window/menuController/Modes/BossPageButton");
            // Opening the boss page pushes a second page onto the stack, hides the mode list and
            // shows the back button.
            Assert.Equal((2, false, true, true), (nav.Count(), modes.activeSelf, boss.activeSelf, nav.backButton.gameObject.activeSelf));
            Do("key Escape");
            Do("wait 1");
            // The first Escape pops back to the single mode page and hides the back button; the
            // second one closes the whole window.
            Assert.Equal((1, true, false, false), (nav.Count(), modes.activeSelf, boss.activeSelf, nav.backButton.gameObject.activeSelf));
            Do("key Escape");
            Do("wait 1");
            Assert.Null(UIController.Instance.Peek());
        }

        [Fact]
        public void LobbyTutorialSetsTheTownToTheDungeonAndItsEndStartsTheTown()
        {
            Commands.Start();
            // Tutorial progress 1 together with the battle-tutorial flag is the state in which
            // loading the town starts the lobby tutorial.
            GameProgressManager.Instance.SetTutorialProgress(1);
            GameParameter.Instance.BattleTutorial = true;
            Do("load Dungeon");
            Do("wait 2");
            Assert.True(TutorialManager.Instance.IsRunning());
            // The tutorial holds the lobby at the dungeon with an orthographic size of 5.
            Assert.Equal((LobbyManager.LobbyPlace.DUNGEON, 5f), (LobbyManager.Instance.CurrentLobbyPlace, Camera.main.orthographicSize));
            // The main UI is shown while the game-progress start has not yet run.
            Assert.True(UIController.Instance.MainGameUI.activeSelf && !LobbyManager.Instance.InitGameProgress);
            Assert.Contains("Drag blocks to merge them.", Do("tree TutorialScreen/Canvas/MiniDialogueBox"));
            Do("click TutorialScreen/Canvas/FinishButton");
            Do("wait 1");
            // The finish button raises the tutorial progress to 2 and sets InitGameProgress.
            Assert.Equal(2, DataController.Instance.TutorialProgress);
            Assert.True(LobbyManager.Instance.InitGameProgress);
        }
    }
}
