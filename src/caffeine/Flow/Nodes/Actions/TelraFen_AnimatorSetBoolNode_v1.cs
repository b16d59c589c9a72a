/*
 * Sets a bool Animator parameter by integer id instead of by name. Main refreshes id and value
 * from connected ports, then the Animator. It skips SetBool when no Animator is available.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetBool (id, value)")]
    public class TelraFen_AnimatorSetBoolNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int id;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public bool value;

        /// <summary>
        /// Each connected port overwrites its field, so an id of 0 typed on the node is replaced by
        /// whatever the port supplies. Once the port is removed, that pulled value stays in the
        /// field.
        /// </summary>
        public override void Main() {
            NodePort inputPort_id = GetInputPort("id"); if (inputPort_id.Connection != null) { id = GetInputValue<int>("id", id); }
            NodePort inputPort_value = GetInputPort("value"); if (inputPort_value.Connection != null) { value = GetInputValue<bool>("value", value); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.SetBool(id, value); }
        }
    }
}
