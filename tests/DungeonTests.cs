using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DungeonTests : GameTest
    {
        const string Pending = "needs the title's SystemObjects and LoadingScene";

        static void ToTown()
        {
            Commands.Start();
            Do("wait 12");
            Do("click " + Object.FindObjectsOfType<UnityEngine.UI.Button>().First().name);
            Do("wait 8");
        }

        [Fact(Skip = Pending)]
        public void TouchOnTitleBringsTheTownWithItsStructuresByState()
        {
            ToTown();
            Assert.Equal("Dungeon\n", Do("scene").Replace("\r", ""));
            var forge = DungeonStructureManager.Instance.GetStructure("ds_forge");
            Assert.Equal(StructureState.BUILDABLE, forge.stateData.currentState);
            Assert.True(forge.SealObject.activeSelf == false && !forge.Structures.activeSelf);
        }

        [Fact(Skip = Pending)]
        public void TapOnABuiltStructureOpensItsWindowAndEscapeClosesIt()
        {
            ToTown();
            var forge = DungeonStructureManager.Instance.GetStructure("ds_forge");
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            Assert.Equal("forge", UIController.Instance.Peek().PairKey);
            Do("key Escape");
            Do("wait 1");
            Assert.Null(UIController.Instance.Peek());
        }
    }
}
