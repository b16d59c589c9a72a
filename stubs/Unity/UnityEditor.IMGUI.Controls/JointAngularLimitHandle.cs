// Stand-in for Unity's scene-view joint limit handle (UnityEditor.IMGUI.Controls): draws nothing.
namespace UnityEditor.IMGUI.Controls
{
    public class JointAngularLimitHandle
    {
    }
}
