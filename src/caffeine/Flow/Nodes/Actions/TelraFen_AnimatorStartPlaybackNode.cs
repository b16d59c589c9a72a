/*
 * Flow-graph action that calls Animator.StartPlayback on the Animator from its port, doing nothing
 * when none is available.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator StartPlayback ()")]
    public class TelraFen_AnimatorStartPlaybackNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        public override void Main()
        {
            // This node has no other inputs, so the Animator link is its only data.
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                animator.StartPlayback();
            }
        }
    }
}
