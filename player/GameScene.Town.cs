// The GameScene's pinned UI: each pooled character status bar carries its UI_Pin, which SetStatusBar points at the character.
using System.Linq;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildGameTown(ObjectPool pool)
        {
            foreach (var bar in pool.Prefabs.Select(p => p.Prefab.GetComponent<CharacterStatusBar>()).Where(b => b != null))
                bar.pin = bar.gameObject.AddComponent<UI_Pin>();
        }
    }
}
