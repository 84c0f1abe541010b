// Stand-in for UnityEngine.Collider2D: no physics is simulated; a plain component that marks an object as
// touchable in the world.
namespace UnityEngine
{
    public class Collider2D : Behaviour { }
}
