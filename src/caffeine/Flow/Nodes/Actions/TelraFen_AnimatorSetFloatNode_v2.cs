/*
 * Sets a float Animator parameter by integer id to a value immediately. Main refreshes id and
 * value from connected ports, then the Animator. It skips SetFloat when there is no Animator.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetFloat (id, value)")]
    public class TelraFen_AnimatorSetFloatNode_v2 : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        /// <summary>
        /// Usually the Animator.StringToHash of the parameter name. A connected port replaces the
        /// typed id and leaves its value in this field.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int id;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float value;

        public override void Main() {
            NodePort inputPort_id = GetInputPort("id"); if (inputPort_id.Connection != null) { id = GetInputValue<int>("id", id); }
            NodePort inputPort_value = GetInputPort("value"); if (inputPort_value.Connection != null) { value = GetInputValue<float>("value", value); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.SetFloat(id, value); }
        }
    }
}
