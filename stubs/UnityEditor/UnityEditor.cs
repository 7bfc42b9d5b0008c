// Stand-in for the UnityEditor namespace: the game's editor-attribute files only import it and call nothing from it, so it holds one empty marker type.
namespace UnityEditor
{
    internal static class EditorNamespace
    {
    }
}
