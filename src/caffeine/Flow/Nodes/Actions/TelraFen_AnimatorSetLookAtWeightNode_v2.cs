/*
 * Variant of the look-at weight action that forwards three floats (weight, bodyWeight, headWeight)
 * to the matching SetLookAtWeight overload. Main refreshes every linked float port into its field,
 * then refreshes the Animator. It acts only when an Animator is present; otherwise nothing changes
 * on the character.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetLookAtWeight (weight, bodyWeight, headWeight)")]
    public class TelraFen_AnimatorSetLookAtWeightNode_v2 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float weight;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float bodyWeight;
        /// <summary>
        /// Like the other weight fields, this value is saved with the node and edited inline only
        /// while the port is unconnected.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float headWeight;
        public override void Main()
        {
            // Pulling a value writes it into the serialized field, so the last linked value
            // remains after the link is removed.
            if (GetInputPort("weight").Connection != null)
            {
                weight = GetInputValue("weight", 0f);
            }
            if (GetInputPort("bodyWeight").Connection != null)
            {
                bodyWeight = GetInputValue("bodyWeight", 0f);
            }
            if (GetInputPort("headWeight").Connection != null)
            {
                headWeight = GetInputValue("headWeight", 0f);
            }
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            // All three fields are passed even when unlinked, so an untouched field contributes
            // its stored value, 0 on a fresh node.
            if (animator != null)
            {
                animator.SetLookAtWeight(weight, bodyWeight, headWeight);
            }
        }
    }
}
