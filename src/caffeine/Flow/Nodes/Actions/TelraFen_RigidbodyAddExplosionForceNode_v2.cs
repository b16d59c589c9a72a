/*
 * Applies an explosion force from force, position and radius alone. The overload's defaults leave
 * the upwards modifier at 0 and the mode at ForceMode.Force. Main refreshes connected inputs, then
 * the rigidbody, and returns without effect when there is no body; nothing is output.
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
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddExplosionForce (explosionForce, explosionPosition, explosionRadius)")]
    public class TelraFen_RigidbodyAddExplosionForceNode_v2 : TelraFen_UpdatableNode {
        /// <summary>
        /// No inline field; only a connection supplies the body, which stays stored after the wire
        /// is removed.
        /// </summary>
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Rigidbody rigidbody;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float explosionForce;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Vector3 explosionPosition;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float explosionRadius;
        
		public override void Main() {
			// Connected inputs are pulled into the fields; unconnected ones keep their inline
			// values.
			var explosionForceValue = GetInputPort("explosionForce").Connection;
			if (explosionForceValue != null) {
                this.explosionForce = GetInputValue("explosionForce", 0f);
			}
			var explosionPositionValue = GetInputPort("explosionPosition").Connection;
			if (explosionPositionValue != null) {
                this.explosionPosition = GetInputValue("explosionPosition", default(Vector3));
			}
			var explosionRadiusValue = GetInputPort("explosionRadius").Connection;
			if (explosionRadiusValue != null) {
                this.explosionRadius = GetInputValue("explosionRadius", 0f);
			}

			var rigidbodyValue = GetInputPort("rigidbody").Connection;
			if (rigidbodyValue != null) {
                this.rigidbody = GetInputValue<Rigidbody>("rigidbody", null);
			}
            // A null body skips the call. With explosionRadius 0 the full force is applied
            // whatever the distance.
            if (rigidbody != null) {
                rigidbody.AddExplosionForce(explosionForce, explosionPosition, explosionRadius);
            }
        }
    }
}
