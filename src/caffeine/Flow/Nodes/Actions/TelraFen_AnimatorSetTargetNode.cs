/*
 * Flow-graph action that calls Animator.SetTarget with an avatar target chosen in the node and a
 * normalized time from a port or inline field. It does nothing when no Animator is available.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetTarget (targetIndex, targetNormalizedTime)")]
    public class TelraFen_AnimatorSetTargetNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        /// <summary>
        /// This field has no input port, so it is set only in the node body through the enum drawer
        /// and cannot be driven by the graph.
        /// </summary>
        [NodeEnumAttribute] public AvatarTarget targetIndex;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float targetNormalizedTime;
        public override void Main()
        {
            // Only the time can come from a connection, and when that port is unconnected the
            // inline value is kept.
            if (GetInputPort("targetNormalizedTime").Connection != null)
            {
                targetNormalizedTime = GetInputValue("targetNormalizedTime", 0f);
            }
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                animator.SetTarget(targetIndex, targetNormalizedTime);
            }
        }
    }
}
