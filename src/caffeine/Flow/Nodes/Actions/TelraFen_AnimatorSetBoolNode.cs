/*
 * Sets a bool Animator parameter, found by name, from a flow graph. Main pulls nName and value
 * from their ports when connected, then the Animator. It calls SetBool only when an Animator is
 * present.
 */
using UnityEngine;

using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetBool (nName, value)")]
    public class TelraFen_AnimatorSetBoolNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public string nName;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public bool value;

        /// <summary>
        /// Unconnected inputs keep their typed or last pulled values. For example, if the value
        /// port was wired to true and then removed, value stays true.
        /// </summary>
        public override void Main() {
            NodePort inputPort_nName = GetInputPort("nName"); if (inputPort_nName.Connection != null) { nName = GetInputValue<string>("nName", nName); }
            NodePort inputPort_value = GetInputPort("value"); if (inputPort_value.Connection != null) { value = GetInputValue<bool>("value", value); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.SetBool(nName, value); }
        }
    }
}
