// The scenes and prefabs that the game loads by name, registered as Unity's build settings and Resources list them.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            SceneManager.Register("Title", BuildTitle);
            SceneManager.Register("LoadingScene", BuildLoadingScene);
            SceneManager.Register("Opening", BuildOpening);
            SceneManager.Register("Dungeon", BuildDungeon);
            RegisterGameScene();
            RegisterSkills();
            RegisterPuzzleSkills();
        }

    }
}
