/*
 * Performs the full five-argument hashed-state form of Animator.CrossFadeInFixedTime from a flow
 * node. The arguments are the target state hash, the transition length in seconds, the layer, an
 * offset in seconds into the destination state, and a normalized position within the transition.
 * Main refreshes each value field from its port when connected, then the Animator, and makes the
 * call only when an Animator is present. It matches the v3 node, except that the state is named by
 * an int hash rather than a string.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateHashName, fixedTransitionDuration, layer, fixedTimeOffset, normalizedTransitionTime)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v7 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTransitionDuration;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTimeOffset;

        /// <summary>
        /// Sets where in the transition to start, as a fraction: 0 starts the blend from its
        /// beginning and 0.5 starts it halfway through.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionTime;

        public override void Main()
        {
            if (GetInputPort("stateHashName").Connection != null)
            {
                stateHashName = GetInputValue("stateHashName", 0);
            }

            if (GetInputPort("fixedTransitionDuration").Connection != null)
            {
                fixedTransitionDuration = GetInputValue("fixedTransitionDuration", 0f);
            }

            if (GetInputPort("layer").Connection != null)
            {
                layer = GetInputValue("layer", 0);
            }

            if (GetInputPort("fixedTimeOffset").Connection != null)
            {
                fixedTimeOffset = GetInputValue("fixedTimeOffset", 0f);
            }

            if (GetInputPort("normalizedTransitionTime").Connection != null)
            {
                normalizedTransitionTime = GetInputValue("normalizedTransitionTime", 0f);
            }

            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue("animator", default(Animator));
            }

            // Pulled values stay stored in the fields after this call, so the next Main reuses
            // them for any port that has since been disconnected.
            if (animator != null)
            {
                animator.CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, fixedTimeOffset, normalizedTransitionTime);
            }
        }
    }
}
