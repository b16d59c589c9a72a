/*
 * Graph node that exposes a Camera's gate-fitted field of view on its Value output. Each read
 * through the delegate from GetDelegate reruns Main, so the value follows the camera's current
 * state.
 */
namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/Camera/Camera GetGateFittedFieldOfView ()")]
  public class TelraFen_CameraGetGateFittedFieldOfViewNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public UnityEngine.Camera camera;
    [Output] public float Value;
    public System.Func<float> OutputValue;
    public override System.Delegate GetDelegate(string fieldName)
    {
      // The delegate is cached on first use, and fieldName is ignored.
      if (OutputValue == null) OutputValue = GetValue;
      return OutputValue;
    }

    public float GetValue()
    {
      Main();
      return Value;
    }
    public override void Main()
    {
      if (GetInputPort("camera").Connection != null)
      {
        camera = GetInputValue("camera", camera);
      }
      if (camera != null)
      {
        Value = camera.GetGateFittedFieldOfView();
      }
      else
      {
        // With no camera, Value is reset to 0.
        Value = default;
      }
    }
  }
}
