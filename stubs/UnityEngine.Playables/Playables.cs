// Stand-in for UnityEngine.Playables: the game only names the namespace; its play state is all that is here.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
}
