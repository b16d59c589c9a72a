// Stand-in for Unity's scene-view handles (UnityEditor.Handles, HandleUtility): nothing is drawn and nothing
// is dragged, so every handle returns the value it was given and every button reports no click.
using UnityEngine;

namespace UnityEditor
{
    public static class Handles
    {
        public delegate void CapFunction(int controlID, Vector3 position, Quaternion rotation, float size, EventType eventType);
        public static Color color { get; set; } = Color.white;
        public static void CubeHandleCap(int controlID, Vector3 position, Quaternion rotation, float size, EventType eventType) { }
        public static void BeginGUI() { }
        public static void EndGUI() { }
        public static bool Button(Vector3 position, Quaternion direction, float size, float pickSize, CapFunction capFunction) => false;
        public static Vector3 FreeMoveHandle(Vector3 position, float size, Vector3 snap, CapFunction capFunction) => position;
        public static Vector3 PositionHandle(Vector3 position, Quaternion rotation) => position;
        public static Quaternion RotationHandle(Quaternion rotation, Vector3 position) => rotation;
        public static float ScaleSlider(float value, Vector3 position, Vector3 direction, Quaternion rotation, float size, float snap) => value;
        public static void TransformHandle(ref Vector3 position, ref Quaternion rotation, ref Vector3 scale) { }
        public static void DrawLine(Vector3 p1, Vector3 p2) { }
        public static void DrawDottedLine(Vector3 p1, Vector3 p2, float screenSpaceSize) { }
        public static void DrawSolidArc(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius) { }
        public static void DrawSolidDisc(Vector3 center, Vector3 normal, float radius) { }
    }
    public static class HandleUtility
    {
        /// <summary>
        /// Always 1 here; Unity scales it with distance from the scene camera.
        /// </summary>
        public static float GetHandleSize(Vector3 position) => 1f;
        public static Vector2 GUIPointToScreenPixelCoordinate(Vector2 guiPoint) => guiPoint;
    }
}
