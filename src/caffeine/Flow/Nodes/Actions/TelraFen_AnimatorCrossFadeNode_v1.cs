/*
 * Cross-fades an Animator to a named state on a given layer with a normalized transition length,
 * using the three-argument CrossFade overload so the time offset takes Unity's default. Main
 * copies any connected port values into stateName, normalizedTransitionDuration, layer and the
 * Animator, then calls CrossFade only if an Animator is set.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateName, normalizedTransitionDuration, layer)")]
    public class TelraFen_AnimatorCrossFadeNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;

        /// <summary>
        /// The target state's name is forwarded unchanged, so it must match a state Unity can find
        /// on the chosen layer.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string stateName;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;

        public override void Main()
        {
            if (GetInputPort("stateName").Connection != null)
            {
                stateName = GetInputValue("stateName", default(string));
            }

            if (GetInputPort("normalizedTransitionDuration").Connection != null)
            {
                normalizedTransitionDuration = GetInputValue("normalizedTransitionDuration", 0f);
            }

            if (GetInputPort("layer").Connection != null)
            {
                layer = GetInputValue("layer", 0);
            }

            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue("animator", default(Animator));
            }

            // This uses Unity's overloaded operator, so a destroyed Animator also skips the call.
            if (animator != null)
            {
                animator.CrossFade(stateName, normalizedTransitionDuration, layer);
            }
        }
    }
}
