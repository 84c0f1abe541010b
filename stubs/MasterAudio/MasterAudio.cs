// Stand-in for DarkTonic.MasterAudio: the game's files name the namespace only; a sound asked for is logged.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static void PlaySound(string soundGroupName) => Debug.Log("MasterAudio would play " + soundGroupName);
    }
}
