// The GameScene's common UI parts: the dot-number digits (0 to 10, the data's largest speed) of the status bars' AP, the portrait bars' backgrounds
// (normal, boss), and the pooled status bar's UI_Pin, which SetStatusBar points at its character, as the scene holds them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildGameUi(GameUIManager gui, ObjectPool pool)
        {
            var digits = Enumerable.Range(0, 11).Select(i => new Sprite { name = "DotNumber_" + i }).ToArray();
            var pooled = pool.Prefabs.Select(p => p.Prefab.GetComponent<CharacterStatusBar>()).Where(b => b != null).ToArray();
            foreach (var bar in pooled)
                bar.pin = bar.gameObject.AddComponent<UI_Pin>();
            var bars = pooled.Concat(new CharacterStatusBar[] { gui.PlayerStatusBar, gui.EnemyStatusBar });
            foreach (var bar in bars)
            {
                bar.apNumber.NumberImage = bar.apNumber.gameObject.With<Image>();
                bar.apNumber.DotNumbers = digits;
            }
            foreach (var bar in new[] { gui.PlayerStatusBar, gui.EnemyStatusBar })
                bar.PortraitBGTypes = new[] { new Sprite { name = "PortraitBG_Normal" }, new Sprite { name = "PortraitBG_Boss" } };
        }
    }
}
