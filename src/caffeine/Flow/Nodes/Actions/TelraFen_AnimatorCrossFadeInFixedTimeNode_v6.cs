/*
 * Cross-fades an Animator to a hashed state over a fixed number of seconds using the smallest
 * CrossFadeInFixedTime overload, so layer and offsets take Unity's defaults. Main copies connected
 * port values into the two fields and the Animator, then makes the call only when an Animator is
 * set.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateHashName, fixedTransitionDuration)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v6 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTransitionDuration;

        /// <summary>
        /// Each field is read from its port only while that port is connected; otherwise the value
        /// typed on the node is used. For example, a typed duration of 0.5 with no connection gives
        /// a half-second blend.
        /// </summary>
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

            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue("animator", default(Animator));
            }

            if (animator != null)
            {
                animator.CrossFadeInFixedTime(stateHashName, fixedTransitionDuration);
            }
        }
    }
}
