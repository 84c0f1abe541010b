// Stand-in for Unity UI Extensions: the files only name its namespace (UI.Extensions), which needs a type to exist.
namespace UI.Extensions
{
    internal static class Placeholder { }
}
