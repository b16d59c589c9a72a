// Stand-in for Unity's scene-view tool selection (UnityEditor.Tools): the current tool is kept.
namespace UnityEditor
{
    public enum Tool { View = 0, Move = 1, Rotate = 2, Scale = 3, Rect = 4, Transform = 5, Custom = 6, None = -1 }
    public static class Tools
    {
        public static Tool current { get; set; } = Tool.Move;
    }
}
