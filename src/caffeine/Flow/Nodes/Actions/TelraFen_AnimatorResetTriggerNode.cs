/*
 * Clears an Animator trigger chosen by parameter name. Main refreshes nName from its port when one
 * is connected, then reads the Animator. It calls ResetTrigger only when an Animator is found and
 * otherwise does nothing.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator ResetTrigger (name)")]
    public class TelraFen_AnimatorResetTriggerNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        /// <summary>
        /// The trigger name, either typed on the node or last pulled from the port. It is shown
        /// inline only while the port is unconnected.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public string nName;

        public override void Main() {
            NodePort inputPort_nName = GetInputPort("nName"); if (inputPort_nName.Connection != null) { nName = GetInputValue<string>("nName", nName); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.ResetTrigger(nName); }
        }
    }
}
