/*
 * Sets a float Animator parameter, found by name, to a value immediately. Main refreshes nName and
 * value from their ports when connected, then the Animator. It calls the two-argument SetFloat
 * only when an Animator is present.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetFloat (nName, value)")]
    public class TelraFen_AnimatorSetFloatNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public string nName;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float value;

        /// <summary>
        /// Inputs are pulled before the Animator, so the call uses this run's values. A value port
        /// wired to 2.5 and later removed leaves value at 2.5.
        /// </summary>
        public override void Main() {
            NodePort inputPort_nName = GetInputPort("nName"); if (inputPort_nName.Connection != null) { nName = GetInputValue<string>("nName", nName); }
            NodePort inputPort_value = GetInputPort("value"); if (inputPort_value.Connection != null) { value = GetInputValue<float>("value", value); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.SetFloat(nName, value); }
        }
    }
}
