// Stand-in for Unity UI Extensions: the files only name its namespace (UI.Extensions).
namespace UI.Extensions { }
