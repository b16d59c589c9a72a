/*
 * Plays an Animator state picked by its name hash on a given layer, as a flow graph action node.
 * Main first refreshes the hash and the layer from any connected ports, then takes the Animator
 * from its port. It calls Play only when an Animator is present and otherwise does nothing.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator Play (stateNameHash, layer)")]
    public class TelraFen_AnimatorPlayNode_v4 : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int stateNameHash;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int layer;

        /// <summary>
        /// Each connected input is copied into its field, so the field keeps the last pulled value.
        /// Play uses that value after the port is disconnected, and the typed value only if the
        /// port was never connected.
        /// </summary>
        public override void Main() {
            NodePort inputPort_stateNameHash = GetInputPort("stateNameHash"); if (inputPort_stateNameHash.Connection != null) { stateNameHash = GetInputValue<int>("stateNameHash", stateNameHash); }
            NodePort inputPort_layer = GetInputPort("layer"); if (inputPort_layer.Connection != null) { layer = GetInputValue<int>("layer", layer); }

            NodePort inputPort_animator = GetInputPort("animator");
            if (inputPort_animator.Connection != null) { animator = GetInputValue<Animator>("animator", animator); }

            if (animator != null) { animator.Play(stateNameHash, layer); }
        }
    }
}
