/*
 * Plays an Animator state by name hash alone and leaves Play's layer argument at its default. Main
 * pulls the hash from a connected port into its field, then the Animator, and skips the call when
 * there is no Animator.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator Play (stateNameHash)")]
    public class TelraFen_AnimatorPlayNode_v5 : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int stateNameHash;

        public override void Main() {
            NodePort inputPort_stateNameHash = GetInputPort("stateNameHash"); if (inputPort_stateNameHash.Connection != null) { stateNameHash = GetInputValue<int>("stateNameHash", stateNameHash); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            // The hash is normally made with Animator.StringToHash, for example
            // StringToHash("Run") for a state named Run.
            if (animator != null) { animator.Play(stateNameHash); }
        }
    }
}
