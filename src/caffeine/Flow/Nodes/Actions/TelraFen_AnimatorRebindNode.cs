/*
 * Rebinds an Animator from a flow graph. Main reads the only input, the Animator port, when it is
 * connected and otherwise keeps the last value in the field. It calls Rebind only on a non-null
 * Animator.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator Rebind ()")]
    public class TelraFen_AnimatorRebindNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        public override void Main() {
            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.Rebind(); }
        }
    }
}
