// Stand-in builders for the Dungeon and GameScene scenes until their own builders land (to be deleted then).
namespace Player
{
    public static partial class Scenes
    {
        static void BuildDungeon() { }
        static void BuildGameScene() { }
    }
}
