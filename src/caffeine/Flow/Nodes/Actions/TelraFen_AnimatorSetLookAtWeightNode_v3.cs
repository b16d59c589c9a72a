/*
 * Variant of the look-at weight action that forwards four floats (weight, bodyWeight, headWeight,
 * eyesWeight) to the four-argument SetLookAtWeight overload. Main reads each float port in
 * declaration order and keeps the inline value wherever no link exists, then pulls the Animator.
 * The final call happens only when an Animator is set.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetLookAtWeight (weight, bodyWeight, headWeight, eyesWeight)")]
    public class TelraFen_AnimatorSetLookAtWeightNode_v3 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float weight;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float bodyWeight;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float headWeight;
        /// <summary>
        /// This is the fourth weight argument and is read the same way as the others.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float eyesWeight;
        public override void Main()
        {
            // GetInputValue's 0f fallback applies only if a connected port yields no value;
            // unconnected ports never reach this read.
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
            if (GetInputPort("eyesWeight").Connection != null)
            {
                eyesWeight = GetInputValue("eyesWeight", 0f);
            }
            // The Animator is read last, but because the float reads are independent, the order
            // does not change what is passed.
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            // A null Animator skips the whole call, so the weights pulled above are stored but not
            // applied.
            if (animator != null)
            {
                animator.SetLookAtWeight(weight, bodyWeight, headWeight, eyesWeight);
            }
        }
    }
}
