/*
 * Each time Main runs, the node pulls the animator, target and weight from any connected ports and
 * then, if an Animator is available, sets its look-at position and weight. The animator has no
 * editable field, so it comes from a connection or from its serialized value.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/SetLookAtPosition Full")]

    public class TelraFen_AnimatorFullSetLookAtPositionNode : TelraFen_UpdatableNode
    {
        [Input (backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public Animator animator;
        
        [Input (backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public Vector3 target;
        
        [Input (backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public float weight;

        public override void Main()
        {
            // Update if connection
            NodePort port = GetInputPort("animator");
            // Only connected ports overwrite a field, so an unconnected target or weight keeps the
            // value edited in the node body.
            if (port.Connection != null)
            {
                animator = GetInputValue<Animator>("animator");
            }
            port = GetInputPort("target");
            if (port.Connection != null)
            {
                target = GetInputValue<Vector3>("target");
            }
            port = GetInputPort("weight");
            if (port.Connection != null)
            {
                weight = GetInputValue<float>("weight");
            }
            
            // Without an animator the node does nothing.
            if(animator != null)
            {
                animator.SetLookAtPosition(target);
                animator.SetLookAtWeight(weight);
            }
        }
    }
}
