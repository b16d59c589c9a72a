/*
 * Cross-fades an Animator to a state identified by an integer hash, with the transition length in
 * seconds, from a flow node. Main copies each connected input into its field and keeps typed
 * values for unconnected ones. It then calls the four-argument CrossFadeInFixedTime overload when
 * an Animator is present.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateHashName, fixedTransitionDuration, layer, fixedTimeOffset)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v4 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;

        /// <summary>
        /// Passed straight to the int overload. An int of this kind is what Animator.StringToHash
        /// produces from a state name, and the default 0 is passed as-is when nothing is set.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTransitionDuration;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTimeOffset;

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
                // This is an offset in seconds into the destination state. Unlike the v3 and v7
                // nodes, no normalizedTransitionTime is passed, so Unity's default for that
                // parameter applies.
                fixedTimeOffset = GetInputValue("fixedTimeOffset", 0f);
            }

            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue("animator", default(Animator));
            }

            if (animator != null)
            {
                animator.CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, fixedTimeOffset);
            }
        }
    }
}
