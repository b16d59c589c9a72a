/*
 * Graph action node that calls CopyStereoDeviceProjectionMatrixToNonJittered on a Camera for the
 * chosen eye, taking the camera from its connection or from the stored field.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/Camera/Camera CopyStereoDeviceProjectionMatrixToNonJittered (eye)")]
  public class TelraFen_CameraCopyStereoDeviceProjectionMatrixToNonJitteredNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Camera camera;
    /// <summary>
    /// eye is a plain serialized enum, not an input port, so it can only be set in the node body.
    /// </summary>
    [NodeEnum]
	public Camera.StereoscopicEye eye;
    public override void Main()
    {
      if (GetInputPort("camera").Connection != null)
      {
        camera = GetInputValue("camera", camera);
      }
      if (camera != null)
      {
        camera.CopyStereoDeviceProjectionMatrixToNonJittered(eye);
      }
    }
  }
}
