// Stand-in for Unity's scene-view joint limit handle (UnityEditor.IMGUI.Controls): keeps its limits, draws nothing.
namespace UnityEditor.IMGUI.Controls
{
    public class JointAngularLimitHandle
    {
        public float xMin, xMax, yMax, zMax;
        public float radius = 1f;
        public void DrawHandle() { }
    }
}
