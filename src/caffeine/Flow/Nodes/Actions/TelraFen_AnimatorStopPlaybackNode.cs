/*
 * Graph action node that calls StopPlayback on an Animator, taken from the connected input or,
 * without a connection, from the field already stored on the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/Animator/Animator StopPlayback ()")]
  public class TelraFen_AnimatorStopPlaybackNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public UnityEngine.Animator animator;
    public override void Main()
    {
      if (GetInputPort("animator").Connection != null)
      {
        animator = GetInputValue("animator", animator);
      }
      if (animator != null)
      {
        animator.StopPlayback();
      }
    }
  }
}
