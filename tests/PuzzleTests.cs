using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class PuzzleTests : GameTest
    {
        static void ToStage()
        {
            Commands.Start();
            Do("wait 1");
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 2).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            if (!SceneManager.IsRegistered("LoadingScene")) SceneManager.LoadScene("GameScene");
        }

        [Fact]
        public void Scratch()
        {
            ToStage();
            for (int i = 0; i < 20; i++)
            {
                Do("wait 0.5");
                System.Console.WriteLine($"t={Time.time} scene={SceneManager.GetActiveScene().name} state={PlayManager.Instance?.currentState}");
            }
            System.IO.File.WriteAllText("/tmp/pz/tree.txt", Do("tree"));
            var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
            {
                var list = (System.Collections.IList)typeof(MonoBehaviour).GetField("m_Coroutines", bf).GetValue(mb);
                foreach (var c in list)
                {
                    var r = c.GetType().GetField("m_Routine", bf).GetValue(c);
                    var st = r.GetType().GetField("<>1__state", bf)?.GetValue(r);
                    System.Console.WriteLine($"CO {mb.name} {r.GetType().Name} state={st}");
                }
            }
        }
    }
}
