/*
 * Flow-graph action that reads an Animator and a single float from its ports and calls
 * Animator.SetLookAtWeight with that float. The call is skipped when no Animator is set.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetLookAtWeight (weight)")]
    public class TelraFen_AnimatorSetLookAtWeightNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float weight;
        public override void Main()
        {
            // A connected weight overwrites the field, for example a source giving 0.5 leads to
            // SetLookAtWeight(0.5). An unconnected port keeps the inline value.
            if (GetInputPort("weight").Connection != null)
            {
                weight = GetInputValue("weight", 0f);
            }
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                animator.SetLookAtWeight(weight);
            }
        }
    }
}
