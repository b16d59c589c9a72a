/*
 * Moves a float Animator parameter toward a target with damping. Main refreshes nName, value,
 * dampTime and deltaTime from any connected ports, then the Animator. It calls the four-argument
 * SetFloat only when an Animator exists.
 */
using UnityEngine;

using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetFloat (name, value, dampTime, deltaTime)")]
    public class TelraFen_AnimatorSetFloatNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public string nName;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float value;

        /// <summary>
        /// The time over which the parameter eases toward value. Each call advances it by only one
        /// deltaTime step, so the node must run repeatedly for the parameter to get close to value.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float dampTime;

        /// <summary>
        /// The step size passed to each SetFloat call, usually the frame's Time.deltaTime when the
        /// node runs once per frame. A typed constant here does not follow the real frame time.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float deltaTime;

        /// <summary>
        /// All four inputs are refreshed before the call. Any unconnected one keeps its typed or
        /// last pulled value.
        /// </summary>
        public override void Main() {
            NodePort inputPort_nName = GetInputPort("nName"); if (inputPort_nName.Connection != null) { nName = GetInputValue<string>("nName", nName); }
            NodePort inputPort_value = GetInputPort("value"); if (inputPort_value.Connection != null) { value = GetInputValue<float>("value", value); }
            NodePort inputPort_dampTime = GetInputPort("dampTime"); if (inputPort_dampTime.Connection != null) { dampTime = GetInputValue<float>("dampTime", dampTime); }
            NodePort inputPort_deltaTime = GetInputPort("deltaTime"); if (inputPort_deltaTime.Connection != null) { deltaTime = GetInputValue<float>("deltaTime", deltaTime); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.SetFloat(nName, value, dampTime, deltaTime); }
        }
    }
}
