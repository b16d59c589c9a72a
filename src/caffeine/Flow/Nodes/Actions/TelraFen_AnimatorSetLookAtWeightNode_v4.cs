/*
 * Variant of the look-at weight action with five floats (weight, bodyWeight, headWeight,
 * eyesWeight, clampWeight) passed to the full SetLookAtWeight overload. Each float is taken from
 * its port when linked, otherwise from the value stored on the node. After the floats, the
 * Animator is refreshed from its port, and the call is made only if it is non-null.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetLookAtWeight (weight, bodyWeight, headWeight, eyesWeight, clampWeight)")]
    public class TelraFen_AnimatorSetLookAtWeightNode_v4 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float weight;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float bodyWeight;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float headWeight;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float eyesWeight;
        /// <summary>
        /// This is the last and fifth float argument of the call and is handled exactly like the
        /// other weights.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float clampWeight;
        public override void Main()
        {
            // The if-read pattern repeats for each float, and each port is independent of the
            // rest.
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
            if (GetInputPort("clampWeight").Connection != null)
            {
                clampWeight = GetInputValue("clampWeight", 0f);
            }
            // An unconnected animator port leaves whatever Animator the field already holds, which
            // may be one pulled on an earlier run.
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                // Argument order follows the field declarations, so reordering the fields here
                // would pass values to the wrong parameters.
                animator.SetLookAtWeight(weight, bodyWeight, headWeight, eyesWeight, clampWeight);
            }
        }
    }
}
