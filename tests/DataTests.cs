using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests : GameTest
    {
        [Fact]
        public void EveryTableLoadsItsRows()
        {
            Engine.BuildDeferred(() =>
            {
                Scenes.BuildSystem();
                new GameObject("Town").AddComponent<DungeonStructureManager>().filePath = "Data/DungeonStructureData";
            });
            var tables = typeof(GameParameter).Assembly.GetTypes().Where(t => !t.IsAbstract && t.BaseType != null
                && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(GameDatabase<,>)).ToList();
            Assert.Equal(23, tables.Count);
            var empty = tables.Where(t => !(Object.FindObjectOfType(t) is MonoBehaviour m)
                || (int)t.GetProperty("Count").GetValue(m) == 0).Select(t => t.Name);
            Assert.Empty(empty);
        }
    }
}
