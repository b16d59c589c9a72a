/*
 * Graph action node that manually advances an Animator by deltaTime each time Main runs, pulling
 * both inputs from their connections when they exist.
 */
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/Animator/Animator Update (deltaTime)")]
  public class TelraFen_AnimatorUpdateNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
    [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float deltaTime;
    public override void Main()
    {
      if (GetInputPort("deltaTime").Connection != null)
      {
        // Without a connection, the serialized value is used, and a new node starts at 0.
        deltaTime = GetInputValue("deltaTime", deltaTime);
      }
      if (GetInputPort("animator").Connection != null)
      {
        animator = GetInputValue("animator", animator);
      }
      if (animator != null)
      {
        animator.Update(deltaTime);
      }
    }
  }
}
