using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DungeonTests : GameTest
    {
        /// <summary>A returning player (past the first tutorial) with these structures saved, touching the title.</summary>
        static void ToTown(params (string id, StructureState state, int level)[] saved)
        {
            PlayerPrefs.SetInt("TutorialProgress", 2);
            foreach (var (id, state, level) in saved) ES3.Save(id, new DungeonStructureStateData { currentState = state, Level = level });
            Commands.Start();
            Do("load Dungeon");
            Do("wait 2");
        }

        static BaseDungeonStructure Structure(string id) => DungeonStructureManager.Instance.GetStructure(id);

        [Fact]
        public void TouchOnTitleBringsTheTownWithItsStructuresByState()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1), ("ds_goldmine", StructureState.UPGRADABLE, 2));
            Assert.Equal("Dungeon\n", Do("scene").Replace("\r", ""));
            var forge = Structure("ds_forge");
            Assert.True(!forge.SealObject.activeSelf && forge.Structures.activeSelf && forge.NPC.activeSelf);
            Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(i => forge.Structures.transform.GetChild(i).gameObject.activeSelf));
            var mine = (DS_GoldMine)Structure("ds_goldmine");
            Assert.Equal(StructureState.UPGRADE_MAX, mine.stateData.currentState);
            Assert.True(mine.Workers[1].gameObject.activeInHierarchy);
            var shop = Structure("ds_workshop");
            Assert.Equal(StructureState.SEALED, shop.stateData.currentState);
            Assert.True(shop.SealObject.activeSelf && !shop.Structures.activeSelf);
        }

        [Fact]
        public void TapOnABuiltStructureOpensItsWindowAndEscapeClosesIt()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            Assert.Equal("forge", UIController.Instance.Peek().PairKey);
            Do("key Escape");
            Do("wait 1");
            Assert.Null(UIController.Instance.Peek());
        }
    }
}
