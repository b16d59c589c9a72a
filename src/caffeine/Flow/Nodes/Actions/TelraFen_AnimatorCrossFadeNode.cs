/*
 * Starts an Animator cross-fade to a state by name, where the transition length and start offset
 * are normalized fractions of state length rather than seconds as in the CrossFadeInFixedTime
 * nodes. Main refreshes connected inputs into the fields, resolves the Animator, and calls the
 * four-argument CrossFade overload when one exists.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateName, normalizedTransitionDuration, layer, normalizedTimeOffset)")]
    public class TelraFen_AnimatorCrossFadeNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string stateName;

        /// <summary>
        /// Measured as a fraction of state length, not in seconds.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;

        /// <summary>
        /// Normalized start point in the destination state; for example, 0.5 begins the target
        /// state halfway through.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTimeOffset;

        public override void Main()
        {
            if (GetInputPort("stateName").Connection != null)
            {
                // A connected port that delivers null leaves stateName null, and that null is
                // passed on to CrossFade unchanged.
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

            if (GetInputPort("normalizedTimeOffset").Connection != null)
            {
                normalizedTimeOffset = GetInputValue("normalizedTimeOffset", 0f);
            }

            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue("animator", default(Animator));
            }

            if (animator != null)
            {
                animator.CrossFade(stateName, normalizedTransitionDuration, layer, normalizedTimeOffset);
            }
        }
    }
}
