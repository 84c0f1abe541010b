using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DungeonTests : GameTest
    {
        [Fact]
        public void TownShows()
        {
            Do("load Dungeon");
            Do("wait 3");
            System.IO.File.WriteAllText("/tmp/dungeon-tree.txt", Do("tree"));
        }
    }
}
