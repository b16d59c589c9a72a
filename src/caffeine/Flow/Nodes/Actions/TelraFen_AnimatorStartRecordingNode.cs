/*
 * Graph action node that starts recording on an Animator: each Main call pulls any connected
 * frameCount and animator inputs into their fields, then calls StartRecording if an animator is
 * set.
 */
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/Animator/Animator StartRecording (frameCount)")]
  public class TelraFen_AnimatorStartRecordingNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
    [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int frameCount;
    public override void Main()
    {
      // Without a connection, the frameCount stored on the node is used unchanged.
      if (GetInputPort("frameCount").Connection != null)
      {
        frameCount = GetInputValue("frameCount", frameCount);
      }
      if (GetInputPort("animator").Connection != null)
      {
        animator = GetInputValue("animator", animator);
      }
      if (animator != null)
      {
        animator.StartRecording(frameCount);
      }
    }
  }
}
