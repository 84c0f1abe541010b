// The title scene (the player's first scene): TitleManager with its logo, illustration, texts, transition, effects
// and start sound, the back-key dialog, a few decorations, and the persistent GameSystem.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildTitle()
        {
            BuildSystem();
        }
    }
}
