/*
 * Variant of the look-at weight action that forwards two floats, weight and bodyWeight, to the
 * two-argument SetLookAtWeight overload. Each float comes from its port when that port is linked,
 * or otherwise from the node's inline field, and the Animator must be non-null for anything to
 * happen.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetLookAtWeight (weight, bodyWeight)")]
    public class TelraFen_AnimatorSetLookAtWeightNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float weight;
        /// <summary>
        /// This field sits alongside weight, and its inline value is shown only while the port has
        /// no connection.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float bodyWeight;
        public override void Main()
        {
            // Each port is checked on its own, so one float can be linked while the other uses its
            // typed value.
            if (GetInputPort("weight").Connection != null)
            {
                weight = GetInputValue("weight", 0f);
            }
            if (GetInputPort("bodyWeight").Connection != null)
            {
                bodyWeight = GetInputValue("bodyWeight", 0f);
            }
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                animator.SetLookAtWeight(weight, bodyWeight);
            }
        }
    }
}
