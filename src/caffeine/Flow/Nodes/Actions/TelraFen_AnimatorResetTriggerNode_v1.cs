/*
 * Clears an Animator trigger chosen by an integer parameter id rather than a name. Main refreshes
 * the id and then the Animator from connected ports. It resets the trigger only when an Animator
 * is present.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator ResetTrigger (id)")]
    public class TelraFen_AnimatorResetTriggerNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        /// <summary>
        /// Usually the Animator.StringToHash of the trigger name. A connected port overrides the
        /// typed value and leaves the pulled value in this field.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int id;

        public override void Main() {
            NodePort inputPort_id = GetInputPort("id"); if (inputPort_id.Connection != null) { id = GetInputValue<int>("id", id); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.ResetTrigger(id); }
        }
    }
}
