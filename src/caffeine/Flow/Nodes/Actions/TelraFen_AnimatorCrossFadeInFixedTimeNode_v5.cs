/*
 * Cross-fades an Animator to a hashed state on a chosen layer with a transition length in seconds.
 * It uses the three-argument CrossFadeInFixedTime overload, so the time offset and transition time
 * take Unity's defaults. Main refreshes the three value fields from connected ports, resolves the
 * Animator, and skips the call when no Animator is available.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateHashName, fixedTransitionDuration, layer)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v5 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTransitionDuration;

        /// <summary>
        /// Index into the Animator's layers. The field defaults to 0, the base layer, when it is
        /// neither typed nor connected.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;

        public override void Main()
        {
            if (GetInputPort("stateHashName").Connection != null)
            {
                stateHashName = GetInputValue("stateHashName", 0);
            }

            if (GetInputPort("fixedTransitionDuration").Connection != null)
            {
                // The duration is in seconds regardless of clip length; for example, 0.25 blends
                // over a quarter second.
                fixedTransitionDuration = GetInputValue("fixedTransitionDuration", 0f);
            }

            if (GetInputPort("layer").Connection != null)
            {
                layer = GetInputValue("layer", 0);
            }

            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue("animator", default(Animator));
            }

            if (animator != null)
            {
                animator.CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer);
            }
        }
    }
}
