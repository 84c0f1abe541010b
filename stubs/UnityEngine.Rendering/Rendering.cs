// Stand-in for UnityEngine.Rendering: the game only names the namespace; the shadow-casting mode is all that is here.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
