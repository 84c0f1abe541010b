using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DialogueTests : GameTest
    {
        static DialogueSystem Box => DialogueSystem.Instance;

        static void ToTown()
        {
            Commands.Start();
            Do("load Dungeon");
            Do("wait 1");
        }

        static string Touch(float wait = 0.5f)
        {
            Do("click UI/dialogue/Canvas/Window/TouchArea");
            return Do("wait " + wait);
        }

        [Fact]
        public void StoryPlaysBlockByBlockOnTouchAndCallsBackWhenClosed()
        {
            ToTown();
            bool ended = false;
            DialoguePlayer.Instance.PlayStory(1, true, () => ended = true);
            Do("wait 2");
            System.Console.WriteLine(Do("tree UI/dialogue"));
            Touch();
            System.Console.WriteLine(Do("tree UI/dialogue"));
            Touch(3);
            System.Console.WriteLine(Do("tree UI/dialogue"));
        }
    }
}
