/*
 * Sets the local rotation of one humanoid bone on an Animator. The rotation and the Animator
 * arrive through ports and are pulled into their fields when connected. The bone is chosen on the
 * node itself and never comes from the graph.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetBoneLocalRotation (humanBoneId, rotation)")]
    public class TelraFen_AnimatorSetBoneLocalRotationNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        /// <summary>
        /// This field has no Input attribute, so it has no port. NodeEnum draws it as an enum
        /// picker on the node.
        /// </summary>
        [NodeEnum]
        public HumanBodyBones humanBoneId;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Quaternion rotation;

        public override void Main() {
            NodePort inputPort_rotation = GetInputPort("rotation"); if (inputPort_rotation.Connection != null) { rotation = GetInputValue<Quaternion>("rotation", rotation); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.SetBoneLocalRotation(humanBoneId, rotation); }
        }
    }
}
