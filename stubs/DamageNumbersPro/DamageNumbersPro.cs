// Stand-in for Damage Numbers Pro: the files only name its namespace, which needs a type to exist.
namespace DamageNumbersPro
{
    internal static class Placeholder { }
}
