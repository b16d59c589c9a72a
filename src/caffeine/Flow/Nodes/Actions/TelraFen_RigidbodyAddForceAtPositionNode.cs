/*
 * Pushes a rigidbody with force applied at the world point nPosition, in the inline mode, each
 * time Main runs. Main pulls connected force and position inputs, then the rigidbody, and calls
 * AddForceAtPosition only when a body is present. Nothing is output.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;
using Caffeine.Flow.Nodes;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;
using Sirenix.Utilities;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddForceAtPosition (force, nPosition, mode)")]
    public class TelraFen_RigidbodyAddForceAtPositionNode : TelraFen_UpdatableNode {
        /// <summary>
        /// No inline field; the body comes from a connection and persists after disconnection.
        /// </summary>
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Rigidbody rigidbody;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Vector3 force;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Vector3 nPosition;
        /// <summary>
        /// Has no port; the mode is set only on the node.
        /// </summary>
        [NodeEnum] public ForceMode mode;
        
		public override void Main() {
			var forceValue = GetInputPort("force").Connection;
			if (forceValue != null) {
                this.force = GetInputValue("force", default(Vector3));
			}
			var nPositionValue = GetInputPort("nPosition").Connection;
			if (nPositionValue != null) {
                this.nPosition = GetInputValue("nPosition", default(Vector3));
			}

			var rigidbodyValue = GetInputPort("rigidbody").Connection;
			if (rigidbodyValue != null) {
                this.rigidbody = GetInputValue<Rigidbody>("rigidbody", null);
			}
            // A point off the centre of mass also produces torque, so the body spins as well as
            // moves.
            if (rigidbody != null) {
                rigidbody.AddForceAtPosition(force, nPosition, mode);
            }
        }
    }
}
