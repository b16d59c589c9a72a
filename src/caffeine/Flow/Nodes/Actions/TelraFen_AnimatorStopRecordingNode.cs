/*
 * Graph action node that calls StopRecording on an Animator each time Main runs.
 */
namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/Animator/Animator StopRecording ()")]
  public class TelraFen_AnimatorStopRecordingNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public UnityEngine.Animator animator;
    public override void Main()
    {
      if (GetInputPort("animator").Connection != null)
      {
        // A connected value is written into the field, so it stays there after the link is
        // removed.
        animator = GetInputValue("animator", animator);
      }
      if (animator != null)
      {
        animator.StopRecording();
      }
    }
  }
}
