// Stand-in for DarkTonic.MasterAudio: the game's files import the namespace and call nothing in it.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
    }
}
