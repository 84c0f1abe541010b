/*
 * Drives the title, loading and opening scenes and the audio manager, then checks status text,
 * image alphas, scene names and which sources are playing at set times. Each test starts with
 * Commands.Start and advances time with Do waits or Engine.Step, so every assertion depends on the
 * fade, intro and loading durations. Get and Alpha look up components by hierarchy path. The
 * restart test unloads the engine and reloads PlayerPrefs before starting again, so the mixer
 * levels it reads come from stored settings rather than from the old AudioManager.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TitleTests : GameTest
    {
        /// <summary>
        /// GameObject.Find returns null for an inactive or missing object, so Get throws in that
        /// case; tests that expect an object to be absent call Find with Assert.Null instead.
        /// </summary>
        static T Get<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();
        static float Alpha(string name) => Get<Image>("Canvas/" + name).color.a;

        [Fact]
        public void TitleConnectsFadesInAndATouchSkipsTheIntro()
        {
            Commands.Start();
            // A single step after start shows the connecting status. After one second the status
            // has become the touch prompt and the title BGM is playing.
            Engine.Step();
            Assert.Equal("Connecting...", Get<TextMeshProUGUI>("Canvas/StatusText").text);
            Do("wait 1");
            Assert.Equal("TOUCH TO ENTER", Get<TextMeshProUGUI>("Canvas/StatusText").text);
            Assert.True(AudioManager.Instance.IsCurrentPlayingBGM(BGM.TITLE));
            // At about nine seconds the background has fully faded in, the characters are partway
            // in, the logo has not started and the touch prompt does not exist yet.
            Do("wait 8");
            Assert.Equal(1f, Alpha("TitleIllustBG"));
            Assert.InRange(Alpha("TitleIllustCharacters"), 0.01f, 0.99f);
            Assert.Equal(0f, Alpha("TitleLogo"));
            Assert.Null(GameObject.Find("Canvas/TouchToStartBG"));

            Do("click Canvas/TitleIllustBG");
            Do("wait 0.1");
            Assert.Equal(1f, Alpha("TitleIllustCharacters"));
            Assert.Equal(1f, Alpha("TitleLogo"));
            Assert.Equal(0.25f, Alpha("TouchToStartBG"));
            Assert.NotNull(GameObject.Find("Canvas/CopyRights"));
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TouchAfterTheIntroGoesThroughTheLoadingSceneToTheDungeon()
        {
            Commands.Start();
            // Fifteen seconds lets the intro finish on its own, so the touch background exists to
            // be clicked.
            Do("wait 15");
            var sfx = Get<AudioSource>("Main Camera/GameStartSFX");
            Do("click Canvas/TouchToStartBG");
            // The start sound and the removal of the touch background happen at the click.
            // BattleTutorial turns true only after the 0.6 s wait, together with the switch to
            // LoadingScene, and Dungeon follows about three seconds later.
            Assert.True(sfx.isPlaying);
            Assert.Null(GameObject.Find("Canvas/TouchToStartBG"));
            Assert.False(GameParameter.Instance.BattleTutorial);
            Do("wait 0.6");
            Assert.True(GameParameter.Instance.BattleTutorial);
            Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
            Do("wait 3");
            Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("GameSystem"));
        }

        [Fact]
        public void BackKeyAsksToQuitOrClosesTheOpenWindow()
        {
            Commands.Start();
            Do("wait 1");
            var ui = UIController.Instance;
            // The first Escape opens the quit dialog as the only active window, and a second
            // Escape closes it. Escape followed by Cancel also closes it, and 0.3 s covers the
            // close. Neither path requests a quit.
            Do("key Escape");
            Assert.Equal(1, ui.GetActiveUICount());
            Assert.Equal("게임종료", Get<TextMeshProUGUI>("ModalDialog/Canvas/Window/Title").text);
            Do("key Escape");
            Assert.Equal(0, ui.GetActiveUICount());
            Assert.Null(GameObject.Find("ModalDialog/Canvas"));

            Do("key Escape");
            Do("click ModalDialog/Canvas/Window/CancelButton");
            Do("wait 0.3");
            Assert.Equal(0, ui.GetActiveUICount());
            Assert.Null(GameObject.Find("ModalDialog/Canvas"));
            Assert.False(Application.QuitRequested);
        }

        [Fact]
        public void LoadingSceneShowsATipAndARunningMonsterThenOpensTheNextScene()
        {
            Commands.Start();
            Do("wait 1");
            // Loading a scene goes through LoadingScene first, and every BGM source is stopped
            // there.
            LoadingSceneManager.LoadScene("Opening");
            Do("wait 0.1");
            Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(AudioManager.Instance.BGM_Source, s => s.isPlaying);
            // Substring(4) skips a four-character prefix on TipNumber. The shown number is
            // one-based and the tip keys are zero-based, so a shown 3 maps to TEXT_TIP_02.
            int tip = int.Parse(Get<TextMeshProUGUI>("Canvas/TipNumber").text.Substring(4));
            Assert.Equal(TranslateTextDataManager.Instance.GetNonParamText("TEXT_TIP_0" + (tip - 1)), Get<TextMeshProUGUI>("Canvas/Tip").text);
            var spine = Get<SkeletonGraphic>("Canvas/Spine");
            Assert.Equal("run", spine.AnimationName);
            // The running monster's skeleton asset name is one of the ids returned by
            // GetAllMonsterIDList(true).
            Assert.Contains(spine.skeletonDataAsset.name, BlockMonsterDataManager.Instance.GetAllMonsterIDList(true));
            var bar = Get<Image>("Canvas/ProgressBar");
            float before = bar.fillAmount;
            Do("wait 0.2");
            // The progress bar's fill grows within 0.2 s. Three seconds later the requested
            // Opening scene is active.
            Assert.True(bar.fillAmount > before);
            Do("wait 3");
            Assert.Equal("Opening", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BgmSwitchesSourcesAndVolumesComeBackAfterARestart()
        {
            Commands.Start();
            var audio = AudioManager.Instance;
            // BGM_Source is indexed by the BGM enum's int value, one source per track.
            AudioSource Src(BGM b) => audio.BGM_Source[(int)b];
            audio.PlayBGM(BGM.WIN);
            Assert.True(Src(BGM.WIN).isPlaying);
            // ChangeBGM stops the WIN source and starts LOSE, which is then reported as the
            // current BGM.
            audio.ChangeBGM(BGM.LOSE);
            Assert.False(Src(BGM.WIN).isPlaying);
            Assert.True(Src(BGM.LOSE).isPlaying && audio.IsCurrentPlayingBGM(BGM.LOSE));
            audio.StopAllBGM();
            Assert.DoesNotContain(audio.BGM_Source, s => s.isPlaying);
            audio.mixer.SetBGMLevel(-12f);
            audio.mixer.SetSFXLevel(-5f);

            // Unload and PlayerPrefs.Reload come before the fresh start, so the new AudioManager
            // instance has to read -12 and -5 back from stored settings.
            Engine.Unload(true);
            PlayerPrefs.Reload();
            Commands.Start();
            Assert.NotSame(audio, AudioManager.Instance);
            Assert.Equal(-12f, AudioManager.Instance.mixer.GetBGMLevel());
            Assert.Equal(-5f, AudioManager.Instance.mixer.GetSFXLevel());
        }

        [Fact]
        public void OpeningShowsTheCharactersAfterThreeAndAHalfSecondsAndPlaysTheTimeline()
        {
            Commands.Start();
            Do("load Opening");
            var kerberos = Get<SkeletonAnimation>("Main Camera/Kerberos");
            var novice = Get<SkeletonAnimation>("Main Camera/Novice");
            // At 3.4 s Kerberos is still at zero scale, and by 3.6 s Novice shows at scale 2.
            // Kerberos changes from idle to attack by 5.1 s, and Novice starts running by 6.6 s.
            Do("wait 3.4");
            Assert.Equal(Vector3.zero, kerberos.transform.localScale);
            Do("wait 0.2");
            Assert.Equal(Vector3.one * 2f, novice.transform.localScale);
            Assert.Equal("idle", kerberos.AnimationName);
            Do("wait 1.5");
            Assert.Equal("attack", kerberos.AnimationName);
            Assert.Equal("idle", novice.AnimationName);
            Do("wait 1.5");
            Assert.Equal("run", novice.AnimationName);
        }

        [Fact]
        public void TitleDecorationsMoveAndTurnOverGameTime()
        {
            Commands.Start();
            var orb = GameObject.Find("RandomMover/Orb0").transform;
            var turn = GameObject.Find("RotateTest").transform;
            var path = new List<Vector3>();
            float maxY = 0f;
            // This runs 13 * 30 = 390 steps, recording the orb's position each step and keeping
            // the largest y angle of the turning object.
            for (int i = 0; i < 13 * 30; i++)
            {
                Engine.Step();
                path.Add(orb.position);
                maxY = Mathf.Max(maxY, turn.eulerAngles.y);
            }
            var end = path.Last();
            Assert.NotEqual(Vector3.zero, end);
            // far is the first step at which the orb is more than half its final distance from the
            // origin. A later point closer than a quarter of that distance shows the orb came back
            // toward the origin instead of only moving outward. The turning object peaks near 90
            // degrees and ends near 0, each to one decimal place.
            int far = path.FindIndex(p => p.magnitude > end.magnitude / 2f);
            Assert.Contains(path.Skip(far), p => p.magnitude < end.magnitude / 4f);
            Assert.Equal(90f, maxY, 1);
            Assert.Equal(0f, turn.eulerAngles.y, 1);
        }
    }
}
