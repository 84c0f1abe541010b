// Stand-in for UnityEngine.Animator: nothing is animated; it holds the name of the state last played
// (AnimationName), which Rebind clears back to the default state.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string AnimationName { get; private set; }
        public void Play(string stateName) => AnimationName = stateName;
        public void Rebind() => AnimationName = null;
    }
}
